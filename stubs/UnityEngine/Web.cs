// Stand-in for Unity's engine API (UnityEngine): WWW and WWWForm. A real HTTP request, made in the constructor and
// finished when it returns; when WWW_SERVER (e.g. http://127.0.0.1:8085) is set, that server gets it, with the
// URL's own path and query.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine;

public class WWWForm
{
    // In order, duplicates kept.
    public List<KeyValuePair<string, string>> fields = new();

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
}

public class WWW
{
    static HttpClient s_Web, s_Local;

    public string text = "";
    // null on a 2xx answer, otherwise the status or the failure.
    public string error;
    // The request is over when the constructor returns.
    public bool isDone = true;

    public WWW(string url) : this(url, null) { }
    // A POST of the form's fields, form-urlencoded.
    public WWW(string url, WWWForm form)
    {
        string status;
        try
        {
            Uri uri = new Uri(url);
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (!string.IsNullOrEmpty(server)) uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            using (HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri))
            {
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = Client(uri.IsLoopback).Send(request))
                using (MemoryStream body = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(body);
                    text = Encoding.UTF8.GetString(body.ToArray());
                    int code = (int)response.StatusCode;
                    status = code.ToString(CultureInfo.InvariantCulture);
                    error = code >= 200 && code < 300 ? null : code + " " + response.ReasonPhrase;
                }
            }
        }
        catch (Exception e)
        {
            error = e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : e.Message;
            status = "failed: " + error;
        }
        Host.Print("[http] " + (form == null ? "GET " : "POST ") + url + " -> " + status);
    }

    // The request holds nothing once the constructor returns: nothing to release.
    public void Dispose() { }

    static HttpClient Client(bool loopback) => loopback
        ? s_Local ?? (s_Local = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(15) })
        : s_Web ?? (s_Web = new HttpClient { Timeout = TimeSpan.FromSeconds(15) });
}
