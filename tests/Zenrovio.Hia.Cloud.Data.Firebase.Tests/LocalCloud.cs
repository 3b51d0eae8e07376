using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;
using Zenrovio.Hia.Cloud.Data.Firebase;

namespace Zenrovio.Hia.Cloud.Data.Firebase.Tests
{
    /// <summary>
    /// A cloud endpoint on this machine (127.0.0.1): each path answers with the status and body a
    /// test gives it, and the last body posted to each path is kept.
    /// </summary>
    public sealed class LocalCloud : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly ConcurrentDictionary<string, Tuple<int, string>> Replies = new ConcurrentDictionary<string, Tuple<int, string>>();
        public readonly ConcurrentDictionary<string, string> Posted = new ConcurrentDictionary<string, string>();
        public string Root { get; }

        public LocalCloud()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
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

        public void Dispose() => _listener.Close();
    }

    /// <summary>The auth-service provider with its endpoints pointed at a LocalCloud.</summary>
    public class LocalProvider : GoogleZenrovioAuthServiceProvider
    {
        [ThreadStatic] private static string _root;

        private LocalProvider() : base(LogManager.GetLogger(typeof(LocalProvider)), DatabaseEnvironment.QA) { }

        public static LocalProvider For(LocalCloud cloud)
        {
            _root = cloud.Root;
            return new LocalProvider();
        }

        protected override void Initialize(DatabaseEnvironment database)
        {
            base.Initialize(database);
            _cloudAuthenticationLoginRoot = _root + "signin";
            _cloudAuthenticationRefreshRoot = _root + "refresh";
            _cloudAuthenticationChangePasswordRoot = _root + "password";
            _cloudSendPasswordResetRoot = _root + "reset";
            _cloudCoreApiGetHearingAidDataForPatientEndpoint = _root + "aids";
            _cloudCoreApiGetRemoteProgrammingRequestEndpoint = _root + "request";
            _cloudCoreApiProcessRemoteProgrammingRequestUpdateEndpoint = _root + "update";
        }
    }
}
