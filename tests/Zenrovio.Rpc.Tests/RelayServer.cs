/*
 * Hosts the relay's MessageDispatcher in a separate ASP.NET application domain and feeds it
 * requests from an HttpListener, so tests can call it over HTTP. RelayServer picks a free port,
 * copies web.config and the output assemblies into a temporary site folder, then creates and
 * starts RelayHost in that folder's domain. RelayHost accepts each request on a background thread
 * and passes it to the thread pool, where it is wrapped in a ListenerWorkerRequest and an
 * HttpContext for DispatchMessage. When the dispatcher completes the AsyncWebResult, the buffered
 * response is written to the listener in one piece.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Zenrovio.Rpc.Server;

namespace Zenrovio.Rpc.Tests
{
    /// <summary>
    /// Runs the relay's MessageDispatcher as the web application it is written for (its own
    /// application domain, rpcSettings read from web.config) and serves it on a free 127.0.0.1
    /// port: each HTTP request becomes an HttpContext that DispatchMessage answers, now or later.
    /// </summary>
    public sealed class RelayServer : IDisposable
    {
        private readonly RelayHost _host;
        private readonly string _site;

        public RelayServer()
        {
            // Binding to port 0 lets the system choose a free port, and the probe is stopped at
            // once so that the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/rpc/";
            // laid out as the relay is deployed: web.config beside bin/ with the assemblies
            _site = Path.Combine(Path.GetTempPath(), "rpc-relay-" + port);
            string bin = Path.Combine(_site, "bin");
            Directory.CreateDirectory(bin);
            string output = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(output, "web.config"), Path.Combine(_site, "web.config"), true);
            foreach (string dll in Directory.GetFiles(output, "*.dll"))
                File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)), true);
            // CreateApplicationHost builds a new application domain rooted at the site folder and
            // returns a proxy to a RelayHost created there, so Start and Stop cross into that
            // domain.
            _host = (RelayHost)ApplicationHost.CreateApplicationHost(typeof(RelayHost), "/", _site);
            _host.Start(Address);
        }

        public string Address { get; private set; }

        public void Dispose()
        {
            _host.Stop();
            // IO and access errors from the delete are ignored, so Dispose does not throw.
            try { Directory.Delete(_site, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>
    /// Lives in the web application's domain: the listener, and the server's own "Sum" operation.
    /// </summary>
    public sealed class RelayHost : MarshalByRefObject
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the proxy held by RelayServer
        /// stays valid however long a test stays idle.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public void Start(string address)
        {
            MessageDispatcher.Instance.MessageReceived += (s, e) =>
            {
                // For "2+3" the data splits into 2 and 3 and the reply is "5"; this handler gives
                // no answer to other operations.
                if (e.Operation == "Sum")
                    e.Respond(e.StringData.Split('+').Sum(int.Parse).ToString());
            };
            _listener.Prefixes.Add(address);
            _listener.Start();
            // A background thread does not keep the process alive after the tests end.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Accept()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext listenerContext;
                // GetContext blocks until a request arrives; once Stop closes the listener it
                // throws, which ends the loop.
                try { listenerContext = _listener.GetContext(); }
                catch (Exception) { return; }
                // Each request runs on the thread pool, so a request that the dispatcher answers
                // later does not hold up accepting the next one.
                ThreadPool.QueueUserWorkItem(_ => Dispatch(listenerContext));
            }
        }

        private static void Dispatch(HttpListenerContext listenerContext)
        {
            var worker = new ListenerWorkerRequest(listenerContext);
            var context = new HttpContext(worker);
            // The callback runs when the dispatcher completes the result: EndAsync finishes the
            // request, Flush moves the buffered response into the worker, and Complete sends it;
            // an HttpException along the way becomes a 500 reply.
            var result = new AsyncWebResult(r =>
            {
                try
                {
                    ((AsyncWebResult)r).EndAsync();
                    context.Response.Flush();
                    worker.Complete(null);
                }
                catch (HttpException ex)
                {
                    worker.Complete(ex);
                }
            }, null);
            MessageDispatcher.Instance.DispatchMessage(context, result);
        }

        private sealed class ListenerWorkerRequest : HttpWorkerRequest
        {
            private readonly HttpListenerContext _context;
            /// <summary>
            /// Collects the body written by HttpResponse, so Complete can send it with an exact
            /// Content-Length.
            /// </summary>
            private readonly MemoryStream _body = new MemoryStream();
            /// <summary>
            /// Stays 200 unless HttpResponse reports another status through SendStatus.
            /// </summary>
            private int _status = 200;

            public ListenerWorkerRequest(HttpListenerContext context) { _context = context; }

            public void Complete(Exception error)
            {
                var response = _context.Response;
                try
                {
                    byte[] bytes = error == null ? _body.ToArray() : Encoding.UTF8.GetBytes(error.Message);
                    // An error sends its message as the body with status 500 instead of the
                    // buffered body.
                    response.StatusCode = error == null ? _status : 500;
                    response.ContentType = "text/plain";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                }
                catch (Exception)
                {
                    // the caller went away (an aborted or timed-out channel request)
                }
            }

            public override string GetUriPath() { return _context.Request.Url.AbsolutePath; }
            /// <summary>
            /// Uri.Query keeps its leading '?', which the query string given to ASP.NET leaves out.
            /// </summary>
            public override string GetQueryString() { return _context.Request.Url.Query.TrimStart('?'); }
            public override string GetRawUrl() { return _context.Request.RawUrl; }
            public override string GetHttpVerbName() { return _context.Request.HttpMethod; }
            // HTTP/1.0 keeps the body unchunked, as the listener frames it itself
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetRemoteAddress() { return _context.Request.RemoteEndPoint.Address.ToString(); }
            public override int GetRemotePort() { return _context.Request.RemoteEndPoint.Port; }
            public override string GetLocalAddress() { return _context.Request.LocalEndPoint.Address.ToString(); }
            public override int GetLocalPort() { return _context.Request.LocalEndPoint.Port; }

            public override string GetKnownRequestHeader(int index)
            {
                return _context.Request.Headers[GetKnownRequestHeaderName(index)];
            }

            public override string GetUnknownRequestHeader(string name)
            {
                return _context.Request.Headers[name];
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                var headers = _context.Request.Headers;
                // Unknown headers are the ones whose name has no known-header index.
                return headers.AllKeys
                    .Where(name => GetKnownRequestHeaderIndex(name) < 0)
                    .Select(name => new[] { name, headers[name] })
                    .ToArray();
            }

            public override void SendStatus(int statusCode, string statusDescription) { _status = statusCode; }
            /// <summary>
            /// Response headers set by ASP.NET are dropped, and Complete sets only the status,
            /// content type and length.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromMemory(byte[] data, int length) { _body.Write(data, 0, length); }
            public override void SendResponseFromFile(string filename, long offset, long length) { throw new NotSupportedException(); }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { throw new NotSupportedException(); }
            /// <summary>
            /// Nothing goes out before Complete, so a flush only leaves the data in the buffer.
            /// </summary>
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
