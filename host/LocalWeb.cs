using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// The outside web servers the game asks (online check, country look-up, store version page,
/// promo page) answered on this machine: static files from the host's web folder, over loopback.
/// </summary>
public static class LocalWeb {
    static HttpListener listener;
    static string root;

    public static void Start(string webRoot, string prefix) {
        root = webRoot;
        if (listener != null) return;
        try {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        } catch (Exception e) {
            Console.Error.WriteLine("local web not started: " + e.Message);
            listener = null;
        }
    }

    public static void Stop() {
        if (listener == null) return;
        try { listener.Stop(); } catch (Exception) { }
        listener = null;
    }

    static void Serve() {
        var l = listener;
        while (l != null && l.IsListening) {
            HttpListenerContext ctx;
            try { ctx = l.GetContext(); } catch (Exception) { return; }
            var file = Path.Combine(root, ctx.Request.Url.AbsolutePath.TrimStart('/'));
            byte[] body;
            if (File.Exists(file)) { body = File.ReadAllBytes(file); ctx.Response.StatusCode = 200; }
            else { body = new byte[0]; ctx.Response.StatusCode = 404; }
            try { ctx.Response.OutputStream.Write(body, 0, body.Length); ctx.Response.Close(); } catch (Exception) { }
        }
    }
}
