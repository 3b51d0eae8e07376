/*
 * Checks the RPC channels against one relay server: client calls the server answers itself, calls
 * relayed to a named host and back, how host errors and unknown operations reach the client, async
 * wait handles, and stopping a host. IClassFixture creates the RelayServer once for the class.
 * Each test opens its own client and host channels to the server's address and disposes them
 * before it ends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Xunit;

namespace Zenrovio.Rpc.Tests
{
    public class RpcTests : IClassFixture<RelayServer>
    {
        /// <summary>
        /// The shared server's address; each test opens its channels to it.
        /// </summary>
        private readonly string _address;

        /// <summary>
        /// xUnit passes the same RelayServer instance to every test instance of this class.
        /// </summary>
        public RpcTests(RelayServer server)
        {
            _address = server.Address;
        }

        [Fact]
        public void ClientCallIsAnsweredByServer()
        {
            // "Sum" is answered by the server application's MessageReceived handler (RelayHost)
            using (var client = new ClientChannel(_address, "Client1"))
            {
                // The server computes the sum itself, so no host is needed: "40+2" comes back as
                // "42".
                Assert.Equal("42", client.SendToServer("Sum", "40+2"));
            }
        }

        [Fact]
        public void ClientCallIsRelayedToHostAndBack()
        {
            using (var host = new HostChannel(_address, "EchoHost"))
            using (var client = new ClientChannel(_address, "EchoHost"))
            {
                // The handler is attached before Start, so it is in place for the first relayed
                // call.
                host.MessageReceived += (s, e) => e.Respond(e.StringData.ToUpperInvariant());
                host.Start();
                // Waits until the server sees the host, since a call to an absent host fails with
                // HostNotConnectedException.
                client.WaitForHost(30, true);

                Assert.True(client.IsHostConnected("EchoHost"));
                Assert.Equal("HELLO", client.SendToHost("Echo", "hello"));
                // A second call shows that the channel keeps serving after the first reply.
                Assert.Equal("AGAIN", client.SendToHost("Echo", "again"));
            }
        }

        [Fact]
        public void HostErrorsReachClientAsExceptions()
        {
            using (var host = new HostChannel(_address, "FailingHost"))
            using (var client = new ClientChannel(_address, "FailingHost"))
            {
                host.MessageReceived += (s, e) =>
                {
                    // Three outcomes: a known exception type arrives as the same type with its
                    // message. HiddenException arrives as UnknownException. An operation left
                    // without a Respond arrives as NotSupportedException.
                    if (e.Operation == "Known")
                        e.Respond(new InvalidOperationException("no aid on the channel"), false);
                    else if (e.Operation == "Hidden")
                        e.Respond(new HiddenException("hidden type"), false);
                };
                host.Start();
                client.WaitForHost(30, true);

                var known = Assert.Throws<InvalidOperationException>(() => client.SendToHost("Known", "x"));
                Assert.Equal("no aid on the channel", known.Message);
                var hidden = Assert.Throws<UnknownException>(() => client.SendToHost("Hidden", "x"));
                Assert.Equal("hidden type", hidden.Message);
                var unhandled = Assert.Throws<NotSupportedException>(() => client.SendToHost("Nothing", "x"));
                Assert.Contains("'Nothing'", unhandled.Message);
            }
        }

        [Fact]
        public void ServerRefusesUnknownOperationAndAbsentHost()
        {
            using (var client = new ClientChannel(_address, "NoSuchHost"))
            {
                // The server has no handler for "Unknown" and no host named NoSuchHost, so both
                // sends throw and WaitForHost returns false.
                var unknown = Assert.Throws<OperationNotSupportedException>(() => client.SendToServer("Unknown", "x"));
                Assert.Contains("'Unknown'", unknown.Message);
                Assert.Throws<HostNotConnectedException>(() => client.SendToHost("Echo", "x"));
                Assert.False(client.WaitForHost(1, false));
            }
        }

        [Fact]
        public void AWaitHandleTakenBeforeTheReplyStaysUsableAfterIt()
        {
            using (var client = new ClientChannel(_address, "Client1"))
            {
                IAsyncResult result = client.BeginSendToServer("Sum", Encoding.UTF8.GetBytes("40+2"), null, null);
                // The handle is taken before the reply arrives; the asserts below show it is
                // signalled afterwards and that EndSendToServer still returns the bytes.
                WaitHandle handle = result.AsyncWaitHandle;
                Assert.True(SpinWait.SpinUntil(() => result.IsCompleted, 10000));

                Assert.True(handle.WaitOne(5000));
                Assert.Equal("42", Encoding.UTF8.GetString(client.EndSendToServer(result)));
            }
        }

        [Fact]
        public void StoppingAListeningHostReturnsAndTellsSubscribers()
        {
            // Not in a using block, because it is disposed only after Stop has been seen to
            // return.
            var host = new HostChannel(_address, "StoppingHost");
            using (var client = new ClientChannel(_address, "StoppingHost"))
            {
                var states = new List<OperationState>();
                // States are recorded in order, so the check below needs exactly Started and then
                // Stopped.
                host.StateChanged += (s, e) => states.Add(e.State);
                host.MessageReceived += (s, e) => e.Respond(e.StringData);
                host.Start();
                client.WaitForHost(30, true);

                // Stop runs on its own thread so that a hang fails the test instead of the run.
                var stopper = new Thread(host.Stop) { IsBackground = true };
                stopper.Start();
                Assert.True(stopper.Join(20000), "Stop did not return.");

                Assert.Equal(new[] { OperationState.Started, OperationState.Stopped }, states.ToArray());
                host.Dispose();
            }
        }

        /// <summary>
        /// An exception type known only to this test; the client gets it as UnknownException with
        /// its message kept.
        /// </summary>
        private class HiddenException : Exception
        {
            public HiddenException(string message) : base(message) { }
        }
    }
}
