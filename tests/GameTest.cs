using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world with the example's scenes, drives it with the example's commands and reads
/// what was printed. The server stand-in runs on a free loopback port, serving a content folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string content = Path.Combine(Path.GetTempPath(), "salon-tests-" + Environment.ProcessId);
    static readonly string notificationFile = Path.Combine(content, "android", "ad", "notification", "com.kauf.salon.txt");
    static readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(notificationFile));
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = AdServer.Program.Start(port);
        new Thread(() => AdServer.Program.Serve(listener, content)) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
        Scenes.Register();
    }

    protected GameTest()
    {
        Host.Reset();
        File.Delete(notificationFile);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Host.Reset();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    protected string Output { get { return output.ToString(); } }

    protected static GameObject Find(string name)
    {
        return Commands.Find(name);
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    /// <summary>The notification content that the server hands out for the example's build id, one line a block,
    /// the last with no newline after it.</summary>
    protected static void Content(params string[] blocks)
    {
        File.WriteAllText(notificationFile, string.Join("\n", blocks));
    }

    /// <summary>The Java calls made to a method, in order.</summary>
    protected static JavaCall[] Java(string method)
    {
        return AndroidJavaObject.calls.Where(c => c.method == method).ToArray();
    }
}
