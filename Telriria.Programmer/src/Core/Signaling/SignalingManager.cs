/*
 * Wraps a Socket.IO client that speaks the OtohubRTC signaling protocol in the programmer role.
 * When the socket connects, the manager authenticates, passes the returned ICE server
 * configuration to onReceiveICEServers and starts a repeating timer that sends stillAlive packets.
 * SendRoomJoin then records the room name and the programmer and patient peer IDs. SendLocalOffer,
 * UpdateICECandidate and SendHangup use those IDs as sender and target. Incoming otohubrtcCmd and
 * otohubrtcMsg events both reach OnSocketMessage, which dispatches on msgType to the public events
 * and updates the stored peer IDs. A requested disconnect and a socket drop both clear the room
 * name, stop the timer and raise onSignalingManagerDisconnected.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.Signaling.Model;
using SocketIOClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Auth = Telriria.Programmer.Core.Signaling.Model.Auth;

namespace Telriria.Programmer.Core.Signaling
{
    internal class SignalingManager : ISignalingManager
    {
        /// <summary>
        /// Lets only one stillAlive emit wait for its ack at a time; a timer tick that arrives
        /// while an earlier ack is pending waits here instead of sending in parallel.
        /// </summary>
        private readonly SemaphoreSlim _keepaliveSemaphoreLock = new SemaphoreSlim(1);

        private SocketIO client;
        /// <summary>
        /// Created disabled with a 2000 ms placeholder period; it is started only from the
        /// authentication response, which also sets the real period.
        /// </summary>
        private System.Timers.Timer _stillAliveTimer;

        public event EventHandler<AuthResponse.IceConfig> onReceiveICEServers;
        public event EventHandler<Candidate> onReceiveICECandidates;
        public event EventHandler<string> onReceiveRemoteAnswer;
        public event EventHandler<CallState> onPatientStatusChanged;
        public event EventHandler onReceiveRemoteHangup;
        public event EventHandler<IList<RoomPeer>> onRoomPeersUpdated;
        public event EventHandler onSignalingManagerDisconnected;
        /// <summary>
        /// Raised with the raw msgData element of each incoming "a1p-msg" message.
        /// </summary>
        public event EventHandler<JsonElement> OnA1PMessageReceived;

        // OtohubRTC Identifiers
        public string WebAppRtcID { get; private set; }
        /// <summary>
        /// Set from the patient peer in a room join or roomData update, and from callStatus
        /// messages; used as the target of offers, candidates and hangups. SendMessage targets
        /// WebAppRtcID instead, and only callStatus messages set that ID.
        /// </summary>
        public string MobileAppRtcID { get; private set; }
        public string ProgrammerRtcID { get; private set; }


        /// <summary>
        /// Key used to find this room inside the roomData object, both in join responses and in
        /// later roomData updates; OnDisconnection clears it back to empty.
        /// </summary>
        private string _roomName = string.Empty;

        internal SignalingManager(string socketURL)
        {
            try
            {
                LogManager.InternalLogger.DebugFormat("Constructing Signaling Manager with remote endpoint: {0}.", socketURL);

                // Initialize keepalive timer
                _stillAliveTimer = new System.Timers.Timer()
                {
                    Interval = 2000,
                    AutoReset = true,
                    Enabled = false
                };
                _stillAliveTimer.Elapsed += OnKeepaliveDeadlineExceeded;

                // With automatic reconnection off, a dropped socket is not reopened by the
                // library; OnSocketDisconnect runs the cleanup and the owner decides whether to
                // connect again.
                client = new SocketIO(socketURL, new SocketIOOptions
                {
                    Reconnection = false,
                    ConnectionTimeout = Constants.SocketTimeout,
                    EIO = 4
                });

                // Initialize event handlers
                client.OnDisconnected += OnSocketDisconnect;
                // Both channels share one handler, which dispatches on the msgType inside the
                // message rather than on the channel name.
                client.On("otohubrtcCmd", OnSocketMessage);
                client.On("otohubrtcMsg", OnSocketMessage);
                // Authentication runs on every connect, so each new connection starts a session
                // with a fresh random username.
                client.OnConnected += (sender, e) =>
                {
                    LogManager.InternalLogger.Debug("Server connected, sending authentication.");
                    // As soon as the websocket is connected, send authentication
                    // packet that yields a still alive message.
                    SendAuthentication();
                };
                client.OnError += (object sender, string e) =>
                {
                    LogManager.InternalLogger.Error("SignalingManager: error thrown from internal socket " + e);
                };
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception constructing SignalingManager: ", ex);
                // The error is logged and then rethrown, so a failed construction still reaches
                // the caller.
                throw;
            }
        }

        /// <summary>
        /// Attempts to establish a connection to the signaling server.
        /// </summary>
        /// <returns></returns>
        public async Task TryConnect()
        {
            try
            {
                LogManager.InternalLogger.Debug("Connecting to remote server.");
                // Completion only means the socket is open; authentication starts from the
                // OnConnected handler and finishes in a callback, so ICE servers and the keepalive
                // timer may not be ready yet.
                await client.ConnectAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception during connection: ", ex);
                throw;
            }
        }

        /// <summary>
        /// Destroys manager, by disconnecting and disposing of all resources.
        /// It's safe to call this multiple times.
        /// </summary>
        public async Task<bool> Destroy()
        {
            try
            {
                LogManager.InternalLogger.Debug("Destroying Signaling manager.");
                var task = new TaskCompletionSource<bool>();

                // The timer is stopped and disposed before the socket goes away so no tick tries
                // to send during teardown; setting it to null makes a repeated Destroy skip this
                // block.
                if (_stillAliveTimer != null)
                {
                    StopStillAliveTimer();
                    _stillAliveTimer.Dispose();
                    _stillAliveTimer = null;
                }

                // When the client is already gone, for example after an earlier Destroy, the call
                // returns true without disconnecting again.
                if (client == null) return true;
                await Disconnect().ConfigureAwait(false);

                // With client null, SendKeepalivePacket returns immediately on any later call.
                client = null;

                // The completion source is completed right here, so awaiting it returns true at
                // once.
                task.SetResult(true);
                await task.Task.ConfigureAwait(false);
                return task.Task.Result;
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception while destroying Signaling Manager: ", ex);
                // Failures are reported as false instead of being thrown.
                return false;
            }
        }

        private void SendAuthentication()
        {
            try
            {
                // A new random username is generated for each authentication.
                var username = UUID.NewUUID().ToString();
                LogManager.InternalLogger.DebugFormat("Sending authentication message with username {0}", username);

                var messageToSend = new SignalingMessage<Auth>("authenticate", new Auth
                {
                    apiVersion = "1.0",
                    applicationName = "OtoRemoteAPP",
                    username = username,
                    authRole = "programmer",
                });

                using var ct = new CancellationTokenSource(Constants.SocketMaximumEmitDuration);

                // The emit is started without awaiting it, so the catch below covers only building
                // and starting the emit; the response is handled later in the callback.
                client.EmitAsync("otohubrtcAuth", ct.Token, (response) =>
                {
                    // The payload is first read as AuthResponse to check msgType. Only on "error"
                    // is the same response read again as a SignalingError payload, because one
                    // reply can carry either shape.
                    SignalingMessage<AuthResponse> resp = response.GetValue<SignalingMessage<AuthResponse>>();


                    if (!resp.IsOK())
                    {
                        var err = response.GetValue<SignalingMessage<SignalingError>>();
                        LogManager.InternalLogger.Error("Error returned from Authentication: " + err.msgData.errorCode + ": " + err.msgData.errorText);
                        // If authentication fails, just throw an exception; there's nothing we can *really* do at this point.
                        throw new ApplicationException("Failed authentication: " + err.msgData.errorCode);
                    }

                    // As soon as we receive the ICE Servers, call the dedicated handler
                    // if we have one alraedy seth.
                    if (onReceiveICEServers != null)
                        onReceiveICEServers(this, resp.msgData.iceConfig);
                    else
                        LogManager.InternalLogger.Error("No handler for ICE Servers update message");

                    // After authenticating, also set up the keepalive timer with the period provided.
                    StartStillAliveTimer(resp.msgData.stillAliveInterval);

                }, messageToSend);
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception while authenticating: ", ex);
            }
        }

        private void StartStillAliveTimer(double interval)
        {
            // Timer.Interval rejects values of zero or below with an ArgumentException, which
            // would be raised inside the authentication callback.
            _stillAliveTimer.Interval = interval;
            _stillAliveTimer.Start();
        }

        private void StopStillAliveTimer()
        {
            if (_stillAliveTimer != null)
            {
                _stillAliveTimer.Stop();
            }
        }

        /// <summary>
        /// An async void signature fits the Elapsed event. With AutoReset each tick starts a new
        /// send, and the semaphore queues any that overlap.
        /// </summary>
        private async void OnKeepaliveDeadlineExceeded(Object sender, EventArgs e)
        {
            await SendKeepalivePacket();            
        }

        internal async Task SendKeepalivePacket()
        {

            if (client == null) return;

            // Completed by the ack callback, or cancelled when the emit-duration token fires, so
            // the await below ends on whichever happens first. A cancellation surfaces as
            // TaskCanceledException and is logged as a warning.
            var tcs = new TaskCompletionSource<bool>();
            // The lock is released after the using block rather than in a finally, which works
            // because the try/catch inside logs every emit or ack failure.
            await _keepaliveSemaphoreLock.WaitAsync();

            using (var ct = new CancellationTokenSource(Constants.SocketMaximumEmitDuration))
            {
                ct.Token.Register(() => tcs.TrySetCanceled());
                // The stillAlive command carries an empty object as its payload.
                var messageToSend = new SignalingMessage<Object>("stillAlive", new Object());
                try
                {
                    LogManager.InternalLogger.Trace("Signaling: Emitting StillAlive packet.");
                    await client.EmitAsync("otohubrtcCmd", ct.Token, (_) =>
                    {
                        tcs.SetResult(true);
                    }, messageToSend);
                    await tcs.Task.ConfigureAwait(false);

                    LogManager.InternalLogger.Trace("Signaling: StillAlive packet sent correctly.");
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Warn("Unexpected exception while sending still alive: ", ex);
                }
            }

            _keepaliveSemaphoreLock.Release();
        }

        /// <summary>
        /// Sends a Room Join packet with the given room name.
        /// Awaiting this task ensures that a successful room join happened.
        /// </summary>
        /// <param name="roomName"></param>
        /// <returns></returns>
        public async Task SendRoomJoin(string roomName)
        {
            // The name is stored before the emit because ParseRoomJoin and later roomData updates
            // look the room up by it.
            _roomName = roomName; // Save room name to use when decoding a1p data messages

            LogManager.InternalLogger.DebugFormat("Sending Room Join packet with room name {0}", roomName);
            // The join object is built with the literal key temporaryUsername, then serialized,
            // text-replaced with the room name and parsed back. For room "r42" the payload becomes
            // {"roomJoin":{"r42":{"roomName":"r42"}}}. Every occurrence of that text in the JSON
            // is replaced.
            var messageToSend = new SignalingMessage<object>("roomJoin", new MainRoomJoin()
            {
                roomJoin = new MainRoomJoin.RoomJoin
                {
                    temporaryUsername = new MainRoomJoin.Testuser
                    {
                        roomName = roomName
                    }
                }
            });

            // Use the room name as the key of the room join object
            messageToSend = SignalingMessage<object>.ToObject(messageToSend.Serialize().Replace("temporaryUsername", roomName));

            // Error replies and a missing programmer peer are only logged in the callback; neither
            // raises an exception for the caller.
            await client.EmitAsync("otohubrtcCmd", (response) =>
            {
                SignalingMessage<JsonElement> content = response.GetValue<SignalingMessage<JsonElement>>();
                if (!content.IsOK())
                {
                    SignalingMessage<SignalingError> err = response.GetValue<SignalingMessage<SignalingError>>();
                    LogManager.InternalLogger.Error("Error returned from Room Join: " + err.msgData.errorCode + ": " + err.msgData.errorText);
                }
                else
                {
                    var roomPeers = ParseRoomJoin(content.msgData);
                    // The programmer peer is required and its RTCID becomes ProgrammerRtcID. If
                    // ParseRoomJoin returned null, selectedPeer is also null and the join is
                    // logged as failed.
                    RoomPeer selectedPeer = roomPeers?.FirstOrDefault(c => c.Role == "programmer");

                    if (selectedPeer == null)
                    {
                        LogManager.InternalLogger.Error("Cannot find programmer peer in joined room.");
                        return;
                    }
                    else
                    {
                        // The patient peer is optional here; when it is absent, MobileAppRtcID
                        // keeps its current value until a callStatus or roomData message supplies
                        // one.
                        var mobilePeer = roomPeers?.FirstOrDefault(c => c.Role == "patient");
                        if (mobilePeer != null)
                        {
                            this.MobileAppRtcID = mobilePeer.RTCID;
                            LogManager.InternalLogger.DebugFormat("App found between connected peers, its OtohubRTC ID is {0}.", this.MobileAppRtcID);
                        }
                        this.ProgrammerRtcID = selectedPeer.RTCID;
                        LogManager.InternalLogger.DebugFormat("Room join completed, current OtohubRTC ID is {0}.", this.ProgrammerRtcID);
                        onRoomPeersUpdated?.Invoke(this, roomPeers);
                    }
                }
            }, messageToSend).ConfigureAwait(false);
        }

        /// <summary>
        /// Expects msgData.roomData.&lt;room name&gt;.clientList to be an object whose values are
        /// peer objects; the keys are ignored. A missing property makes GetProperty throw, which is
        /// caught below and turned into a null result.
        /// </summary>
        private IList<RoomPeer> ParseRoomJoin(JsonElement messageData)
        {
            try
            {
                List<RoomPeer> roomPeers = new List<RoomPeer>();
                JsonElement prop = messageData.GetProperty("roomData");
                prop = prop.GetProperty(_roomName);
                // At this point, we have an object map with a random numeric key, "clientList", and random extra junk.

                var clientListItem = prop.GetProperty("clientList");

                // Populate output list
                foreach (var item in clientListItem.EnumerateObject())
                {
                    // Each peer object is deserialized with default serializer options.
                    var roomPeer = JsonSerializer.Deserialize<RoomPeer>(item.Value);
                    roomPeers.Add(roomPeer);
                }

                return roomPeers;
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Cannot deserialize Room Join dictionary: " + ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Sends a local offer message to the web app. Wait to receive confirmation of the message.
        /// </summary>
        /// <param name="sdp"></param>
        /// <returns></returns>
        public async Task SendLocalOffer(string sdp, CancellationToken ct = default)
        {
            if (this.MobileAppRtcID == string.Empty) throw new TelririaProgrammerException("No mobile app ID");
            try
            {
                LogManager.InternalLogger.DebugFormat("Sending offer to target OtohubRTC ID {0}", MobileAppRtcID);
                LogManager.InternalLogger.TraceFormat("Offer sent to {0} is: {1}", this.MobileAppRtcID, sdp);
                var messageToSend = new SignalingMessage<SendLocalOfferAnswer>("offer",
                    new SendLocalOfferAnswer
                    {
                        sdp = sdp,
                        type = "offer"
                    })
                { targetOtohubrtcid = this.MobileAppRtcID, senderOtohubrtcid = this.ProgrammerRtcID };

                // The ack callback ignores the response, so a server-side rejection of the offer
                // goes unnoticed here; only failures of the emit itself are wrapped in
                // TelririaProgrammerException.
                await client.EmitAsync("otohubrtcCmd", ct, (resp) =>
                {
                    // Nothing to handle yet

                }, messageToSend).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception while sending local offer: " + ex.Message, ex);
                throw new TelririaProgrammerException("Unexpected exception while sending local offer: " + ex.Message, ex);
            }
        }

        public async Task<bool> UpdateICECandidate(Candidate candidate)
        {
            // The result is true for an ack without error, false for an error ack or a failed
            // emit, and cancelled once the emit duration passes. A cancelled source makes the
            // final await throw TaskCanceledException to the caller.
            var tcs = new TaskCompletionSource<bool>();
            using (var ct = new CancellationTokenSource(Constants.SocketMaximumEmitDuration))
            {
                ct.Token.Register(() => tcs.TrySetCanceled());

                try
                {
                    LogManager.InternalLogger.DebugFormat("Sending ICE Candidate to {0}: {1}", this.MobileAppRtcID, candidate.ToString());
                    var messageToSend = new SignalingMessage<Candidate>("candidate", candidate)
                    {
                        targetOtohubrtcid = this.MobileAppRtcID,
                        senderOtohubrtcid = ProgrammerRtcID
                    };

                    Action<SocketIOResponse> outcome = (response) =>
                    {
                        try
                        {
                            // The ack is read as an error envelope; its payload matters only when
                            // msgType is "error".
                            var ack = response.GetValue<SignalingMessage<SignalingError>>();
                            if (!ack.IsOK())
                                throw new ApplicationException("Cannot send ICE Candidate to " + MobileAppRtcID + ": " + ack.msgData.errorText + " (" + ack.msgData.errorCode + ")");
                            LogManager.InternalLogger.DebugFormat("ICE Candidate sent to {0}.", this.MobileAppRtcID);
                            tcs.TrySetResult(true);
                        }
                        catch (Exception e)
                        {
                            LogManager.InternalLogger.Error("Exception: " + e.Message, e);
                            tcs.TrySetResult(false);
                        }
                    };


                    await client.EmitAsync("otohubrtcCmd", ct.Token, outcome, messageToSend).ConfigureAwait(false);
                    // Task.WhenAny over a single task waits for it without throwing, so a
                    // cancellation is not caught here and surfaces at the final await.
                    await Task.WhenAny(tcs.Task).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("Unexpected exception while sending ICE Candidate to remote peer: " + ex.Message, ex);
                    tcs.TrySetResult(false);
                }
            }

            return await tcs.Task.ConfigureAwait(false);
        }

        public async Task<bool> SendHangup()
        {
            var tcs = new TaskCompletionSource<bool>();
            try
            {

                LogManager.InternalLogger.DebugFormat("Sending Hangup to Peer with ID {0}", MobileAppRtcID);
                // The hangup is sent as a bare Hangup object rather than an envelope, and it
                // carries no sender ID.
                var messageToSend = new Hangup
                {
                    msgType = "hangup",
                    targetOtohubrtcid = MobileAppRtcID
                };

                using var ct = new CancellationTokenSource(Constants.SocketMaximumEmitDuration);
                ct.Token.Register(() => tcs.TrySetCanceled());
                // Wait for ack
                await client.EmitAsync("otohubrtcCmd", ct.Token, (response) =>
                {
                    try
                    {

                        var ack = response.GetValue<SignalingMessage<SignalingError>>();
                        if (!ack.IsOK())
                            throw new ApplicationException("Cannot send hangup to " + MobileAppRtcID + ": " + ack.msgData.errorText + " (" + ack.msgData.errorCode + ")");
                        LogManager.InternalLogger.Debug("Hangup sent correctly.");
                        tcs.SetResult(true);

                    }
                    catch (Exception e)
                    {
                        LogManager.InternalLogger.Error("Exception: " + e.Message, e);
                        tcs.SetResult(false);
                    }
                }, messageToSend).ConfigureAwait(false);
                // As in UpdateICECandidate, a timeout cancels the source, and the final await then
                // throws to the caller instead of returning false.
                await Task.WhenAny(tcs.Task).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                tcs.SetResult(false);
                LogManager.InternalLogger.Error("Unexpected exception while hanging up: " + ex.Message, ex);
            }

            return await tcs.Task.ConfigureAwait(false);
        }

        public async Task Disconnect()
        {
            try
            {
                // Just disconnect from server, "OnDisconnection()" will handle the rest.
                LogManager.InternalLogger.Debug("Disconnecting Signaling Manager.");
                // OnDisconnection is called directly after DisconnectAsync; if the socket also
                // raises OnDisconnected, the cleanup and the disconnection event run for both.
                await client.DisconnectAsync().ConfigureAwait(false);
                LogManager.InternalLogger.Debug("Correctly disconnected Signaling Manager, dispatching disconnection event.");
                OnDisconnection();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so Destroy still goes on to clear the client.
                LogManager.InternalLogger.Error("Unexpected exception while disconnecting signaling manager ", ex);
            }
        }

        /// <summary>
        /// Shared by requested disconnects and socket drops. The peer IDs are kept and the timer is
        /// only stopped, not disposed, so a later authentication can start it again.
        /// </summary>
        private void OnDisconnection()
        {
            _roomName = string.Empty;

            StopStillAliveTimer();

            onSignalingManagerDisconnected?.Invoke(this, null);
        }

        public async Task<bool> SendMessage(JsonElement content)
        {
            // Unlike the other senders, a timeout here completes the source with false rather than
            // cancelling it, so the method returns false instead of throwing.
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                // The message goes to WebAppRtcID on the otohubrtcMsg channel, and that ID is set
                // only by callStatus messages.
                LogManager.InternalLogger.DebugFormat("Sending generic message to peer with ID {0}", WebAppRtcID);
                var messageToSend = new SignalingMessage<JsonElement>("a1p-msg", content)
                {
                    targetOtohubrtcid = WebAppRtcID,
                    senderOtohubrtcid = ProgrammerRtcID
                };

                using var ct = new CancellationTokenSource(Constants.SocketMaximumEmitDuration);
                ct.Token.Register(() => tcs.TrySetResult(false));
                // Wait for ack
                await client.EmitAsync("otohubrtcMsg", ct.Token, (response) =>
                {
                    try
                    {
                        // Ack doesn't contain data
                        LogManager.InternalLogger.Debug("Message correctly sent to remote peer.");
                        // Any ack counts as success, because its content is never inspected.
                        tcs.TrySetResult(true);
                    }
                    catch (Exception e)
                    {
                        LogManager.InternalLogger.Error("Exception sending custom message: ", e);
                        tcs.TrySetResult(false);
                    }
                }, messageToSend).ConfigureAwait(false);
                await tcs.Task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                tcs.TrySetResult(false);
                LogManager.InternalLogger.Error("Unexpected exception while sending generic message: ", ex);
            }

            return await tcs.Task.ConfigureAwait(false);
        }

        private void OnSocketDisconnect(object sender, string e)
        {
            LogManager.InternalLogger.Debug("Socket disconnected, firing disconnection event.");
            OnDisconnection();
        }

        private void OnSocketMessage(SocketIOResponse response)
        {
            // Declared outside the try so that the roomData case can fill it through
            // TryGetProperty.
            JsonElement peerOutputObj = default;
            try
            {
                var message = response.GetValue<JsonElement>();
                // A message without msgType, or missing a field that a case reads with
                // GetProperty, throws. The catch below logs it and drops the message.
                JsonElement typeelem = message.GetProperty("msgType");

                switch (typeelem.GetString())
                {
                    case "callStatus":
                        var msg = message.GetProperty("msgData").ToObject<CallStateUpdate>();
                        LogManager.InternalLogger.DebugFormat("Call status updated to {0}, patient OID is {1}, doctor OID is {2}", msg.State, msg.PatientOtohubrtcid, msg.DoctorOtohubrtcid);
                        // An empty patient ID leaves the previous MobileAppRtcID in place, while
                        // the doctor ID always overwrites WebAppRtcID, even when it is empty.
                        if (msg.PatientOtohubrtcid != string.Empty)
                            MobileAppRtcID = msg.PatientOtohubrtcid;
                        WebAppRtcID = msg.DoctorOtohubrtcid;
                        onPatientStatusChanged?.Invoke(this, msg.State);
                        break;
                    case "candidate":
                        // Candidates are read as a whole envelope, while the other cases read the
                        // msgData element directly.
                        var candidateMessage = message.ToObject<SignalingMessage<Candidate>>();
                        LogManager.InternalLogger.DebugFormat("Received new ICE Candidate from remote peer: {0}",candidateMessage.msgData);
                        onReceiveICECandidates?.Invoke(this, candidateMessage.msgData);
                        break;
                    case "answer":

                        var answerMessage = message.GetProperty("msgData").ToObject<Answer>();
                        LogManager.InternalLogger.DebugFormat("Received remote answer with sdp: {0}", answerMessage.sdp);
                        onReceiveRemoteAnswer?.Invoke(this, answerMessage.sdp);
                        break;
                    case "hangup":
                        LogManager.InternalLogger.Debug("Received remote hangup event.");
                        onReceiveRemoteHangup?.Invoke(this, null);
                        break;
                    case "a1p-msg":
                        LogManager.InternalLogger.Debug("Just received A1P-type message. Propagating event.");
                        OnA1PMessageReceived?.Invoke(this, message.GetProperty("msgData"));
                        break;
                    case "roomData":
                        // The && stops the lookup early, so peerOutputObj is filled only when
                        // roomData exists and contains _roomName. Updates for another room, or
                        // arriving after a disconnect has cleared the name, are ignored without
                        // logging.
                        bool hasTempUserField = message.GetProperty("msgData").TryGetProperty("roomData", out JsonElement roomData) && roomData.TryGetProperty(_roomName, out peerOutputObj);
                        {
                            if (hasTempUserField)
                            {
                                // roomData has the format:
                                // "roomData": { "<roomName>" { "clientListDelta": { "updateClient": { "<n>": { /*peer object*/ } } }, /* junk data*/ }
                                // There may be other elements after roomData but we're not interested in them.
                                if (peerOutputObj.TryGetProperty("clientListDelta", out JsonElement clientListDelta) &&
                                    clientListDelta.TryGetProperty("updateClient", out JsonElement updateClient))
                                {
                                    // Only the peers in this delta are reported, not the whole
                                    // room. For example, an updateClient holding one patient entry
                                    // yields a one-item list and sets MobileAppRtcID to that
                                    // patient's RTCID.
                                    var currentPeers = new List<RoomPeer>();
                                    foreach (var clientItem in updateClient.EnumerateObject())
                                    {
                                        var cItem = JsonSerializer.Deserialize<RoomPeer>(clientItem.Value);
                                        if (cItem.Role == "patient")
                                            this.MobileAppRtcID = cItem.RTCID;
                                        currentPeers.Add(cItem);
                                    }
                                    onRoomPeersUpdated?.Invoke(this, currentPeers);
                                }
                                else if (peerOutputObj.TryGetProperty("clientListDelta", out JsonElement clientListDeltaRemove) &&
                                    clientListDeltaRemove.TryGetProperty("removeClient", out JsonElement removeClient))
                                {
                                    // Removed peers are only logged; no event fires and
                                    // MobileAppRtcID is not cleared.
                                    foreach (var removedClient in removeClient.EnumerateObject())
                                    {
                                        LogManager.InternalLogger.Debug(string.Format("A client has just been removed: {0}", removedClient.Value.GetProperty("otohubrtcid")));
                                    }
                                }
                                else
                                {
                                    LogManager.InternalLogger.Debug(string.Format("Just received A1P-type unhandled room data update: {0}", peerOutputObj));
                                }
                            }
                        }
                        break;
                    default:
                        // Unknown message types are logged with their raw JSON and otherwise
                        // ignored.
                        LogManager.InternalLogger.Warn(string.Format("Unexpected message type received: {0}. Data is: {1}", typeelem, message.GetRawText()));
                        break;
                }

            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unexpected exception while parsing socket message: ", ex);
            }
        }
    }


}
