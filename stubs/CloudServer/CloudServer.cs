// Stand-in for the cloud-drive service's HTTP API (not the real service): a small in-memory
// replacement on System.Net.HttpListener, bound to 127.0.0.1, written from the client's callers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CloudServer
{
    /// <summary>One request as the handlers see it.</summary>
    public class Ctx
    {
        public HttpListenerRequest Request;
        public HttpListenerResponse Response;
        /// <summary>Path after the base prefix, e.g. "/login" for http://host/wp/login.</summary>
        public string Path;
        /// <summary>Query and form body fields merged (body wins).</summary>
        public NameValueCollection Form = new NameValueCollection();
        public byte[] Body = new byte[0];
        /// <summary>Set by a handler to write a long body after the lock is released (e.g. a download).</summary>
        public Action Deferred;
        public string this[string name] { get { return Form[name]; } }
    }

    public partial class CloudServer
    {
        private HttpListener listener;
        private Thread thread;
        public readonly object Sync = new object();
        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>Route table: base prefix ("/wp", "/box", ...) to its handler. A handler returns the
        /// JSON text to send, or null when it wrote the response itself.</summary>
        private readonly Dictionary<string, Func<Ctx, string>> prefixes = new Dictionary<string, Func<Ctx, string>>();

        public void Start()
        {
            Register();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch { }
        }

        partial void RegisterSocial();

        private void Register()
        {
            RegisterDrive();
            RegisterSocial();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext hc;
                try { hc = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(hc));
            }
        }

        private void Serve(HttpListenerContext hc)
        {
            var c = new Ctx { Request = hc.Request, Response = hc.Response };
            try
            {
                string path = Uri.UnescapeDataString(hc.Request.Url.AbsolutePath);
                foreach (string k in hc.Request.QueryString.AllKeys)
                    if (k != null) c.Form[k] = hc.Request.QueryString[k];
                using (var ms = new MemoryStream()) { hc.Request.InputStream.CopyTo(ms); c.Body = ms.ToArray(); }
                string ct = hc.Request.ContentType ?? "";
                if (c.Body.Length > 0 && !ct.StartsWith("multipart"))
                {
                    var body = System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(c.Body));
                    foreach (string k in body.AllKeys)
                        if (k != null) c.Form[k] = body[k];
                }
                string best = null;
                foreach (var p in prefixes.Keys)
                    if ((path == p || path.StartsWith(p.TrimEnd('/') + "/")) && (best == null || p.Length > best.Length)) best = p;
                string json;
                if (best == null) { hc.Response.StatusCode = 404; json = ""; }
                else
                {
                    c.Path = path.Substring(best.TrimEnd('/').Length);
                    if (c.Path == "") c.Path = "/";
                    lock (Sync) json = prefixes[best](c);
                    if (c.Deferred != null) c.Deferred();
                }
                if (json != null)
                {
                    byte[] b = Encoding.UTF8.GetBytes(json);
                    hc.Response.ContentType = "application/json; charset=utf-8";
                    hc.Response.ContentLength64 = b.Length;
                    hc.Response.OutputStream.Write(b, 0, b.Length);
                }
            }
            catch (Exception ex)
            {
                try { hc.Response.StatusCode = 500; byte[] b = Encoding.UTF8.GetBytes(ex.ToString()); hc.Response.OutputStream.Write(b, 0, b.Length); } catch { }
            }
            finally { try { hc.Response.Close(); } catch { } }
        }
    }
}
