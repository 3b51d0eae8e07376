/*
 * Checks RPCManager's frames against a peer played by the test: the manager sends through one
 * offline transport, and the test reads and writes raw protobuf bytes on the linked one. The
 * frames are built by hand, with 0x08 for field 1 as a varint and 0x1A, 0x2A and 0x32 for fields
 * 3, 5 and 6 as length-prefixed values. They are compared only up to the creation time, whose
 * value varies. Every wait is bounded by Wait, so a frame or completion that never comes fails the
 * test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Telriria.Programmer;
using Telriria.Programmer.Core;
using Telriria.Programmer.Core.RPC;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.TransportLayer.TransportLayers;
using Xunit;

namespace Telriria.Programmer.Tests
{
    // One class, so the tests run one after another (one of them changes the local RPC deadline).
    public class RpcFramingTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        // An RPC manager on one offline transport; the test plays the peer on the linked transport.
        private sealed class Peer
        {
            public readonly RPCManager Manager;
            public readonly OfflineTransportLayer Wire;
            public readonly BlockingCollection<byte[]> Received = new BlockingCollection<byte[]>();

            public Peer(bool connect = true)
            {
                var stats = new StatsCollector();
                var local = new OfflineTransportLayer(stats);
                Wire = new OfflineTransportLayer(stats);
                // Each transport delivers to the other, so what the manager sends arrives on Wire,
                // and what the test sends on Wire reaches the manager.
                local.SetReceiver(Wire);
                Wire.SetReceiver(local);
                Wire.OnReceiveDataEvent += (s, e) => Received.Add(e.Data);
                Manager = new RPCManager(local, stats);
                if (connect)
                    Manager.ConnectWithPeerID("peer").Wait();
            }

            public byte[] NextFrame()
            {
                // TryTake waits up to Wait for the next frame the manager sent.
                Assert.True(Received.TryTake(out byte[] frame, Wait), "no frame sent");
                return frame;
            }
        }

        /// <summary>
        /// Strings become their UTF-8 bytes and every other part becomes one byte through
        /// Convert.ToByte, so numbers must fit 0 to 255.
        /// </summary>
        private static byte[] Bytes(params object[] parts) =>
            parts.SelectMany(p => p is string s ? Encoding.UTF8.GetBytes(s) : new[] { Convert.ToByte(p) }).ToArray();

        private static T Completed<T>(Task<T> task)
        {
            Assert.True(task.Wait(Wait), "call did not complete");
            return task.Result;
        }

        [Fact]
        public void Request_is_framed_with_id_name_and_payload_and_a_peer_response_completes_it()
        {
            var peer = new Peer();
            var request = new DiscoverServicesRequest { PeripheralUUID = new Core.RPC.Model.UUID { Uuid = "p" } };
            request.ServicesUUID.Add(new Core.RPC.Model.UUID { Uuid = "180d" });

            Task<RpcResponseStatus> call = peer.Manager.CallRpcAsync("DiscoverServices", request);

            // id 1, name (field 3), payload (field 5: peripheral UUID "p", service UUID "180d"), then
            // the creation time (field 6); type RpcRequest and status 0 are proto3 defaults and absent.
            byte[] payload = Bytes(0x0A, 3, 0x0A, 1, "p", 0x12, 6, 0x0A, 4, "180d");
            // DiscoverServices has 16 characters and the payload is 3 + 2 + 6 = 11 bytes. The
            // expected bytes end at the 0x32 tag because the creation time that follows varies.
            byte[] expected = Bytes(0x08, 1, 0x1A, 16, "DiscoverServices", 0x2A, payload.Length).Concat(payload).Concat(Bytes(0x32)).ToArray();
            byte[] frame = peer.NextFrame();
            Assert.Equal(expected, frame.Take(expected.Length));
            Assert.False(call.IsCompleted);

            // Response to id 1 carrying a server version "1.2.3", compatible, created at second 1.
            peer.Wire.SendData(Bytes(0x08, 1, 0x10, 1, 0x2A, 9, 0x0A, 5, "1.2.3", 0x10, 1, 0x32, 2, 0x08, 1));

            // The response's id 1 matches the pending request. Its 9-byte payload (7 for the
            // version string field, 2 for the flag) decodes as ServerVersion.
            RpcResponseStatus status = Completed(call);
            Assert.True(status.IsOk);
            ServerVersion version = status.GetData<ServerVersion>();
            Assert.Equal("1.2.3", version.Version);
            Assert.True(version.IsCompatible);
        }

        [Fact]
        public void Peer_requests_are_answered_with_their_status_and_fast_ones_not_at_all()
        {
            var peer = new Peer();
            byte[] fastPayload = null;
            peer.Manager.RegisterRpc("Echo", data =>
            {
                var uuid = Core.RPC.Model.UUID.Parser.ParseFrom(data);
                return RpcResponseStatus.Success(new Core.RPC.Model.UUID { Uuid = uuid.Uuid + "b" });
            });
            peer.Manager.RegisterRpc("Boom", data => throw new InvalidOperationException());
            peer.Manager.RegisterRpc("Fast", data => { fastPayload = data; return RpcResponseStatus.Success(); });

            // Registered: the handler's message comes back as the response payload.
            peer.Wire.SendData(Bytes(0x08, 10, 0x1A, 4, "Echo", 0x2A, 3, 0x0A, 1, "a"));
            // The handler parsed UUID a and answered ab: id 10, type 1, a 4-byte payload, then the
            // creation time tag.
            byte[] echo = Bytes(0x08, 10, 0x10, 1, 0x2A, 4, 0x0A, 2, "ab", 0x32);
            Assert.Equal(echo, peer.NextFrame().Take(echo.Length));

            // Unknown name: UnhandledRPC (4), no payload.
            peer.Wire.SendData(Bytes(0x08, 7, 0x1A, 3, "Nop"));
            // Take(7) stops at the 0x32 tag, skipping the creation time.
            Assert.Equal(Bytes(0x08, 7, 0x10, 1, 0x20, 4, 0x32), peer.NextFrame().Take(7));

            // Throwing handler: RemoteHandlerThrowed (5).
            peer.Wire.SendData(Bytes(0x08, 8, 0x1A, 4, "Boom"));
            Assert.Equal(Bytes(0x08, 8, 0x10, 1, 0x20, 5, 0x32), peer.NextFrame().Take(7));

            // RpcRequestNoResponse (2): the handler runs, nothing is sent back.
            peer.Wire.SendData(Bytes(0x08, 9, 0x10, 2, 0x1A, 4, "Fast", 0x2A, 2, 1, 2));
            // The payload bytes reach the handler as sent.
            Assert.Equal(new byte[] { 1, 2 }, fastPayload);
            Assert.False(peer.Received.TryTake(out _, TimeSpan.FromMilliseconds(200)));
        }

        [Fact]
        public void Stray_frames_are_dropped_and_an_application_error_maps_to_its_bluetooth_error()
        {
            var offline = new Peer(connect: false);
            RpcResponseStatus notSent = Completed(offline.Manager.CallRpcAsync("StopScanning"));
            // An unconnected manager completes the call within Wait with
            // InvalidTransportConnection and sends nothing.
            Assert.Equal(RpcStatusCode.InvalidTransportConnection, notSent.StatusCode);
            Assert.Equal(0, offline.Received.Count);

            var peer = new Peer();
            Task<RpcResponseStatus> call = peer.Manager.CallRpcAsync("ReadCharacteristic");
            peer.NextFrame();

            peer.Wire.SendData(Bytes(0xFF, 0xFF, 0xFF));          // not a frame
            peer.Wire.SendData(Bytes(0x08, 99, 0x10, 1, 0x32, 2, 0x08, 1));     // response to no pending request
            // Neither the garbage nor the response to id 99 completes the pending call for id 1.
            Assert.False(call.Wait(200));

            // SpecificApplicationError (8) with an ErrorMessage: characteristicUnavailable (6), "gone".
            peer.Wire.SendData(Bytes(0x08, 1, 0x10, 1, 0x20, 8, 0x2A, 8, 0x08, 6, 0x12, 4, "gone", 0x32, 2, 0x08, 1));
            RpcResponseStatus status = Completed(call);
            Assert.False(status.IsOk);
            var error = new TelririaProgrammerBluetoothException(status.GetErrorMessage());
            // The ErrorMessage's code 6 maps to InvalidCharacteristic, and its text becomes
            // InternalErrorMessage.
            Assert.Equal(BLEErrorType.InvalidCharacteristic, error.Error);
            Assert.Equal("gone", error.InternalErrorMessage);
        }

        [Fact]
        public void Unanswered_request_expires_after_the_deadline_and_a_late_response_is_dropped()
        {
            TimeSpan deadline = Constants.RPCResponseDeadlineTimeoutLocalTransport;
            // The deadline is static, so it is shortened to 300 ms to make expiry come well within
            // Wait, and restored in finally for the other tests.
            Constants.RPCResponseDeadlineTimeoutLocalTransport = TimeSpan.FromMilliseconds(300);
            try
            {
                var peer = new Peer();
                var answers = new BlockingCollection<RpcResponseStatus>();
                // The outcome arrives through the callback, which adds it to answers.
                peer.Manager.CallRpc("ReadPeripheralRSSI", null, answers.Add).Wait();
                peer.NextFrame();

                Assert.True(answers.TryTake(out RpcResponseStatus status, Wait), "request did not expire");
                Assert.Equal(RpcStatusCode.ExpiredRPC, status.StatusCode);
                Assert.Empty(status.Bytes);

                peer.Wire.SendData(Bytes(0x08, 1, 0x10, 1, 0x32, 2, 0x08, 1));      // too late for id 1
                // A response after expiry finds no pending id 1, so the callback is not called a
                // second time.
                Assert.False(answers.TryTake(out _, TimeSpan.FromMilliseconds(200)));
            }
            finally
            {
                Constants.RPCResponseDeadlineTimeoutLocalTransport = deadline;
            }
        }
    }
}
