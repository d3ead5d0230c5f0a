// Stand-in for the maker's ad and notification server: serves the files of a content folder and answers the
// game's log posts (m.pl, age_gate.pl) with OK, printing every request. Loopback only.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace AdServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string folder = args.Length > 1 ? args[1] : "content";
            Console.WriteLine("AdServer on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath(folder));
            Serve(Start(port), folder);
        }

        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            return listener;
        }

        /// <summary>Answers requests until the listener is stopped.</summary>
        public static void Serve(HttpListener listener, string folder)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Answer(context, folder);
            }
        }

        static void Answer(HttpListenerContext context, string folder)
        {
            HttpListenerRequest request = context.Request;
            string fields = string.Empty;
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
                {
                    fields = WebUtility.UrlDecode(reader.ReadToEnd());
                }
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + (fields.Length > 0 ? " " + fields : string.Empty));
            Console.Out.Flush();

            string root = Path.GetFullPath(folder);
            string file = Path.GetFullPath(Path.Combine(root, request.Url.AbsolutePath.TrimStart('/')));
            int status = 200;
            byte[] body;
            if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else if (request.HttpMethod == "POST")
            {
                body = Encoding.UTF8.GetBytes("OK");
            }
            else
            {
                status = 404;
                body = Encoding.UTF8.GetBytes("Not found");
            }
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
