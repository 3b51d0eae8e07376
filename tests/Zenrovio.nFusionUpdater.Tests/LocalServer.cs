/*
 * Provides a single-use loopback HTTP server for the updater tests. It picks a free port, listens
 * there and answers exactly one request on a background task with the configured status code and
 * JSON body. The path and body of that request are kept in properties, and Dispose waits for the
 * task before closing the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Zenrovio.nFusionUpdater.Tests
{
    /// <summary>
    /// Answers one request on 127.0.0.1 with the given status and body, and keeps the request.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Task serving;

        public LocalServer(int status, string body)
        {
            // Asking for port 0 makes the OS assign an unused port, which is read back and
            // released for HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            serving = Task.Run(() =>
            {
                // This call blocks until the first request arrives; any later request gets no
                // answer.
                var context = listener.GetContext();
                // Both values are set before the response is sent, so they are ready once the
                // client has its reply.
                RequestPath = context.Request.Url.AbsolutePath;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    RequestBody = reader.ReadToEnd();
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
        }

        public string Url { get; }

        public string RequestPath { get; private set; }

        public string RequestBody { get; private set; }

        public void Dispose()
        {
            // The task gets 5 seconds; if it is still waiting for a request, closing the listener
            // stops GetContext.
            serving.Wait(5000);
            listener.Close();
        }
    }
}
