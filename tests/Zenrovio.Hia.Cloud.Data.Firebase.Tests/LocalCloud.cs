using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Cloud.Data.Firebase.Tests
{
    /// <summary>
    /// A cloud endpoint on this machine (127.0.0.1): each path answers with the status and body a
    /// test gives it, and the last body posted to each path is kept. One serves the process: the
    /// settings file that points the program's cloud-core and auth-service addresses at it is read
    /// once.
    /// </summary>
    public sealed class LocalCloud
    {
        private static readonly Lazy<LocalCloud> Shared = new Lazy<LocalCloud>(() => new LocalCloud());

        public static LocalCloud Instance => Shared.Value;

        private readonly HttpListener _listener = new HttpListener();
        public readonly ConcurrentDictionary<string, Tuple<int, string>> Replies = new ConcurrentDictionary<string, Tuple<int, string>>();
        public readonly ConcurrentDictionary<string, string> Posted = new ConcurrentDictionary<string, string>();
        public string Root { get; }

        private LocalCloud()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            string settings = Path.Combine(Path.GetTempPath(), "LocalCloud_" + port + ".config");
            File.WriteAllText(settings, "<configuration><appSettings>" +
                "<add key=\"CloudCoreApiUrl\" value=\"" + Root + "\"/>" +
                "<add key=\"CloudAuthenticationServiceUrl\" value=\"" + Root + "\"/>" +
                "</appSettings></configuration>");
            SDKAppSettings.AddExternalSettingFile(settings);
        }

        /// <summary>Forgets the replies and posts of the last test.</summary>
        public void Clear()
        {
            Replies.Clear();
            Posted.Clear();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch { return; }
                string path = context.Request.Url.AbsolutePath.Trim('/');
                using (var reader = new StreamReader(context.Request.InputStream))
                    Posted[path] = reader.ReadToEnd();
                var reply = Replies.TryGetValue(path, out var r) ? r : Tuple.Create(404, "");
                byte[] body = Encoding.UTF8.GetBytes(reply.Item2);
                context.Response.StatusCode = reply.Item1;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
