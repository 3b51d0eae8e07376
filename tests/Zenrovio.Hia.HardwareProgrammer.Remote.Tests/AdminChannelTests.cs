/*
 * Tests the remote programmer client against a relay server that the class fixture shares across
 * tests. Tests that need a programming server start a HostChannel under their own location code
 * and reach it through an AdminChannel on the same relay address. The host's handler answers
 * GetProgrammers, DetectProgrammer and InitiateProgrammingSession with protocol-buffer messages.
 * Other tests need no server: they cover the wireless commands of a configured RemoteProgrammer,
 * cancelling an initiation held by the manager singleton, and how ExceptionMapper turns failures
 * into remote programmer errors.
 */
using System;
using System.Net;
using System.Reflection;
using Google.ProtocolBuffers;
using Xunit;
using Zenrovio.RemoteProgrammer.Protocol.Messages;
using Zenrovio.Rpc;
using Zenrovio.Rpc.Tests;

namespace Zenrovio.Hia.HardwareProgrammer.Remote.Tests
{
    public class AdminChannelTests : IClassFixture<RelayServer>
    {
        /// <summary>
        /// The single programmer ID that every started server lists, and the only ID its detection
        /// answers true for.
        /// </summary>
        private static readonly Guid Programmer = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
        private readonly string _address;

        public AdminChannelTests(RelayServer server)
        {
            _address = server.Address;
        }

        /// <summary>
        /// A programming server for one location, reached through the relay as the host of that
        /// location's name.
        /// </summary>
        private HostChannel StartServer(string location, params ResponseType[] sessionAnswers)
        {
            // Index into sessionAnswers, advanced on each session request, so successive requests
            // get the answers in the order they were given.
            int session = 0;
            var host = new HostChannel(_address, location);
            host.MessageReceived += (s, e) =>
            {
                switch (e.Operation)
                {
                    case "GetProgrammers":
                        // The request is parsed only to check that it decodes; a null body is
                        // treated as empty bytes.
                        GetProgrammersRequest.ParseFrom(e.Data ?? new byte[0]);
                        var info = ProgrammerInfo.CreateBuilder()
                            .SetProgrammerId(ByteString.CopyFrom(Programmer.ToByteArray()))
                            .SetCustomName("Front desk").SetLocationCode(location).SetLocationName("Clinic")
                            .SetProgrammerType("USBWirelessProgrammer").SetSerialNumber("SN-7")
                            .SetProtocolVersion("2.1").SetIsInUse(true).SetIsIWirelessProgrammer(true).Build();
                        e.Respond(GetProgrammersResponse.CreateBuilder().AddProgrammerInfos(info).Build().ToByteArray());
                        break;
                    case "DetectProgrammer":
                        var detect = DetectRequest.ParseFrom(e.Data);
                        // Detection compares the requested ID with Programmer, so any other GUID
                        // is answered false.
                        e.Respond(DetectResponse.CreateBuilder().SetIsDetected(detect.ProgrammerId.ToGuid() == Programmer).Build().ToByteArray());
                        break;
                    case "InitiateProgrammingSession":
                        var request = InitiateProgrammingSessionRequest.ParseFrom(e.Data);
                        var answer = InitiateProgrammingSessionResponse.CreateBuilder().SetResponse(sessionAnswers[session++]);
                        // The channel name echoes the client's machine name: a request from PC1
                        // gets PC1-session, which the test reads back as HostName.
                        answer.SetProgrammingSessionChannelName(request.MachineName + "-session");
                        e.Respond(answer.Build().ToByteArray());
                        break;
                }
            };
            host.Start();
            // A throwaway client waits until the host can be seen through the relay, so a test's
            // first call does not reach the relay before the host is there.
            using (var probe = new ClientChannel(_address, location))
            {
                probe.WaitForHost(30, true);
            }
            return host;
        }

        [Fact]
        public void ClientListsAndDetectsTheServersProgrammersOverTheRelay()
        {
            // Each test uses its own location code, so hosts of different tests on the shared
            // relay never answer each other's calls.
            using (StartServer("LOC1"))
            using (var channel = new AdminChannel(_address, "LOC1"))
            {
                var programmers = channel.GetProgrammers();
                // The handle is built from the single listed info; its IsInUse flag of true is
                // read as the InUse status.
                var handle = new RemoteProgrammerHandle(programmers[0]);

                Assert.Single(programmers);
                Assert.Equal(Programmer, handle.ProgrammerId);
                Assert.Equal(RemoteProgrammerStatus.InUse, handle.Status);
                Assert.Equal("Front desk", handle.CustomName);
                Assert.True(channel.Detect(Programmer));
                Assert.False(channel.Detect(Guid.NewGuid()));
            }
        }

        [Fact]
        public void SessionRequestIsRepeatedWhilePendingAndEndsWithTheServersAnswer()
        {
            // Trace: the first state's request is answered Pending, the channel sends it again and
            // receives Approved. The second state's request then takes the third answer,
            // BadPassword.
            using (StartServer("LOC2", ResponseType.Pending, ResponseType.Approved, ResponseType.BadPassword))
            using (var channel = new AdminChannel(_address, "LOC2"))
            {
                var approved = new InitiateProgrammingSessionState { MachineName = "PC1", ProgrammerId = Programmer, SessionId = Guid.NewGuid(), Password = "pw" };
                channel.InitiateProgrammingSession(approved);
                approved.Wait();
                Assert.Null(approved.Error);
                Assert.Equal("PC1-session", approved.HostName);

                // The refusal is not thrown from InitiateProgrammingSession: it arrives in the
                // state's Error once Wait returns.
                var refused = new InitiateProgrammingSessionState { MachineName = "PC1", ProgrammerId = Programmer, SessionId = Guid.NewGuid() };
                channel.InitiateProgrammingSession(refused);
                refused.Wait();
                var error = Assert.IsType<RemoteProgrammerException>(refused.Error);
                Assert.Equal(RemoteProgrammerError.BadPassword, error.RemoteProgrammerError);
            }
        }

        [Fact]
        public void TheTemporaryFrequencyBandFailsAsTheProgrammingServersError()
        {
            // A wireless programmer as the server lists it; discovery asks its wireless commands for the band.
            var info = ProgrammerInfo.CreateBuilder()
                .SetProgrammerId(ByteString.CopyFrom(Programmer.ToByteArray())).SetCustomName("Front desk").SetLocationCode("LOC3")
                .SetLocationName("Clinic").SetProgrammerType("USBWirelessProgrammer").SetSerialNumber("SN-7")
                .SetProtocolVersion("2.1").SetIsInUse(false).SetIsIWirelessProgrammer(true).Build();
            // Configured from the listing alone, with no host started for LOC3. Both band calls
            // fail as an RpcError that is attributed to the programming server.
            var programmer = new RemoteProgrammer();
            programmer.Configure(new RemoteProgrammerHandle(info));
            IWirelessProgrammer wireless = programmer.GetWirelessCommands();

            var get = Assert.Throws<RemoteProgrammerException>(() => wireless.GetTemporaryFrequencyBand());
            var set = Assert.Throws<RemoteProgrammerException>(() => wireless.SetTemporaryFrequencyBand(1));
            Assert.Equal(RemoteProgrammerServerType.ProgrammingServer, get.ServerType);
            Assert.Equal(RemoteProgrammerError.RpcError, get.RemoteProgrammerError);
            Assert.Equal(RemoteProgrammerError.RpcError, set.RemoteProgrammerError);
        }

        [Fact]
        public void CancelBeforeTheAdminChannelIsOpenWakesTheInitiatorWithTheCancellation()
        {
            // An initiation still resolving its server: the state is taken, no admin channel yet.
            var manager = RemoteProgrammerManager.Instance;
            var state = new InitiateProgrammingSessionState();
            // Reflection puts a state into the singleton's private _state, as an initiation still
            // resolving its server would hold. The finally block clears it again, so the shared
            // instance does not carry the state into other tests.
            FieldInfo field = typeof(RemoteProgrammerManager).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(manager, state);
            try
            {
                manager.CancelProgrammingSession();
                // Wait returns only because the cancel wakes the state, setting Cancel and an
                // InitiateProgrammingSessionCancelled error.
                state.Wait();
                Assert.True(state.Cancel);
                Assert.Equal(RemoteProgrammerError.InitiateProgrammingSessionCancelled, Assert.IsType<RemoteProgrammerException>(state.Error).RemoteProgrammerError);
            }
            finally
            {
                field.SetValue(manager, null);
            }
        }

        [Fact]
        public void FailuresAreMappedToRemoteProgrammerErrors()
        {
            var programmerError = new ProgrammerException("kept");
            // A ProgrammerException passes through as the same object and is not wrapped.
            Assert.Same(programmerError, ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, programmerError));

            var connect = (RemoteProgrammerException)ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer,
                new WebException("down", WebExceptionStatus.ConnectFailure));
            // A connection failure becomes ServerTimeout and keeps the server type that was passed
            // in.
            Assert.Equal(RemoteProgrammerError.ServerTimeout, connect.RemoteProgrammerError);
            Assert.Equal(RemoteProgrammerServerType.RegistrationServer, connect.ServerType);

            // An HTTP protocol error and an unparsable protocol buffer both become RpcError; an
            // exception of any other kind becomes Unknown.
            Assert.Equal(RemoteProgrammerError.RpcError, ((RemoteProgrammerException)ExceptionMapper.MapException(
                RemoteProgrammerServerType.ProgrammingServer, new WebException("denied", WebExceptionStatus.ProtocolError))).RemoteProgrammerError);
            Assert.Equal(RemoteProgrammerError.RpcError, ((RemoteProgrammerException)ExceptionMapper.MapException(
                RemoteProgrammerServerType.ProgrammingServer, new InvalidProtocolBufferException("bad"))).RemoteProgrammerError);
            Assert.Equal(RemoteProgrammerError.Unknown, ((RemoteProgrammerException)ExceptionMapper.MapException(
                RemoteProgrammerServerType.ProgrammingServer, new InvalidOperationException("other"))).RemoteProgrammerError);
        }
    }
}
