using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.Signaling;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.Signaling.Model;
using Telriria.Programmer.Core.WebRTC;
using TelririaProgrammerCoreNative;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;
using System.Threading;
using System.Collections.Generic;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers
{
	/// <summary>
	/// Transport layer over a direct peer data channel, set up through a signalling room. Data
	/// travels on the data channel, JSON messages go through signalling.
	/// </summary>
	internal class WebRTCTransportLayer : ITransportLayer, IDisposable
	{
		private TelririaProgrammerCore ProgrammerCore = null;
		private ISignalingManager SignalingManager = null;
		private WebRTCSessionState WebRTCState = null;
		private SignalingSessionState SignalingState = null;
		private string SignalingServerURL;
		private bool disposedValue;

		public override TransportLayerType Type { get; protected set; }
		public override event EventHandler<TLDataEvent> OnReceiveDataEvent;
		public override event EventHandler<JsonElement> OnReceiveMessageEvent;
		public override event EventHandler OnDisconnectionEvent;

		public override bool IsConnected { get; set; }
		public override bool Initialized { get; set; }

		/// <summary>
		/// True from the start of ConnectWithPeerID until it succeeds. While set, hangup, call-end
		/// and ICE-drop callbacks are ignored so a half-built session is not torn down. It is not
		/// cleared on failure.
		/// </summary>
		bool IsConnecting = false;

		public WebRTCTransportLayer(TransportLayerType type, StatsCollector statsCollector) : base(statsCollector)
		{
			// Set WTL Type and base URL
			Type = type;
			// The signalling URL is fixed per transport layer type at construction and reused
			// every time the signalling manager is recreated.
			SignalingServerURL = TransportLayerUtilities.GetBaseURL(type);
			LogManager.InternalLogger.DebugFormat("WTL: Constructing TransportLayer with Signaling on {0}", SignalingServerURL);

			// Builds the state containers at once, so callbacks that check them find them present
			// even before the first connect.
			ResetStateContainers();

			_statSource = statsCollector.CreateSource<RtcStatisticsSource>();
			// Polling asks the core for statistics. Results come back asynchronously through
			// OnStatisticsAvailableDelegate. Before the core exists, or after it is destroyed, the
			// poll does nothing.
			_statSource.OnPollStatistics += (_, __) => ProgrammerCore?.RequestStatistics();
		}

		// FUNCTIONS CALLED AT APPLICATION STARTUP
		private void InitializeManagers()
		{
			LogManager.InternalLogger.Debug("WTL: Initializing managers");

			// Instantiate Signaling Manager
			if (SignalingManager is null)
			{
                // Delegates are attached only when the manager is created. A manager that already
                // exists keeps its existing handlers, so they are never attached twice.
                try
                {
					LogManager.InternalLogger.Debug("WTL: Initializing Signaling Manager");

					SignalingManager = new SignalingManager(SignalingServerURL);

					// Attach delegates
					SignalingManager.onReceiveICEServers += OnReceiveICEServers;
					SignalingManager.onPatientStatusChanged += OnCallStateReceived;
					SignalingManager.onReceiveICECandidates += OnReceiveRemoteICECandidates;
					SignalingManager.onReceiveRemoteAnswer += OnReceiveRemoteAnswer;
					SignalingManager.onReceiveRemoteHangup += OnReceiveRemoteHangup;
					SignalingManager.onRoomPeersUpdated += OnRoomPeersUpdated;
					SignalingManager.onSignalingManagerDisconnected += OnSignalingManagerDisconnection;
					SignalingManager.OnA1PMessageReceived += OnReceiveSignalingMessage;
				}
                catch (Exception ex)
                {
					LogManager.InternalLogger.Error("WTL: Unhandled exception while initializing SignalingManager", ex);
					throw new TelririaProgrammerException("Unhandled exception while initializing SignalingManager", ex);
				}
			}


			// Instantiate TelririaProgrammerCore
			if (ProgrammerCore is null)
			{
				try
				{
					LogManager.InternalLogger.Debug("WTL: Initializing Telriria Programmer Core");
					
					// Created after signalling. If this fails, the signalling manager is destroyed
					// so the two managers are never left half-initialised.
					ProgrammerCore = new TelririaProgrammerCore();

					// Fetch and log core version
					string ident = ProgrammerCore.GetVersion();
					LogManager.InternalLogger.DebugFormat("WTL: Ident: {0}", ident);
                    LogManager.PublicLogger.DebugFormat("AP Core Ident: {0}", ident);

					// Attach delegates
					ProgrammerCore.SetOnLocalOfferReadyDelegate(OnLocalOfferReadyDelegate);
					ProgrammerCore.SetOnLocalCandidatesGeneratedDelegate(OnLocalCandidatesGeneratedDelegate);
					ProgrammerCore.SetOnDataChannelStateChangeDelegate(OnDataChannelStateChangeDelegate);
					ProgrammerCore.SetOnDataChannelMessageDelegate(OnDataChannelMessageDelegate);
					ProgrammerCore.SetOnPeerConnectionStateChangeDelegate(OnPeerConnectionStateChangeDelegate);
					ProgrammerCore.SetOnStatisticsAvailableDelegate(OnStatisticsAvailableDelegate);
					
					// If trace logging is enabled, then set the appropriate callback level
					if (LogManager.InternalLogger.IsTraceEnabled)
						ProgrammerCore.SetLoggingCallbackDelegate(LoggingLevel.Trace, message => LogManager.InternalLogger.Trace("APCore: " + message));
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("WTL: Unhandled exception while initializing TelririaProgrammerCore", ex);
					// Blocks synchronously because this method is not async. The original
					// exception is still wrapped and rethrown afterwards.
					DestroySignalingManager().GetAwaiter().GetResult();
					throw new TelririaProgrammerException("Unhandled exception while initializing TelririaProgrammerCore", ex);
				}
			}
		}

		/// <summary>
		/// The core goes first and signalling second. Each step returns early if its manager is
		/// already null, so calling this again is harmless.
		/// </summary>
		private async Task DestroyManagers()
		{
			DestroyProgrammerCore();
			await DestroySignalingManager().ConfigureAwait(false);
		}

		/// <summary>
		/// Reuses existing instances rather than replacing them, so references captured by the
		/// native callbacks stay valid across sessions.
		/// </summary>
		private void ResetStateContainers()
		{
			// Initialize container for WebRTC state
			if (WebRTCState != null)
				WebRTCState.Reset();	// Reset is mandatory to have resettable shared_ptr for the state objects
			else
				WebRTCState = new WebRTCSessionState();
			
			// Initialize container for Signaling state
			if (SignalingState != null)
				SignalingState.Reset();	// Reset is mandatory because it's a value class with no resettable members
			else
				SignalingState = new SignalingSessionState();			
        }

		readonly RtcStatisticsSource _statSource;

		//
		//  PUBLIC APIS
		//
		public override void InitializeTransportLayer()
		{
			try
			{
				// Any failure here, including Initialize returning false, destroys both managers.
				// A later retry then recreates them from scratch.
				InitializeManagers();

				Initialized = ProgrammerCore.Initialize();

				if (!Initialized)
				{
					throw new TelririaProgrammerException("AP Core Initialization method returned false");
				}
			}
			catch (Exception ex)
			{
				LogManager.InternalLogger.Error("WTL: Initialization failed, destroying internal managers.");
				DestroyManagers().Wait();
				throw new TelririaProgrammerException("Telriria Programmer Core initialization failed", ex);
			}
		}

		/// <summary>
		/// The steps run in strict order, and each wait depends on the state left by the one
		/// before. Timeouts and cancellation close signalling and surface as
		/// TelririaProgrammerException. Other exceptions are rethrown as they are.
		/// </summary>
		public override async Task ConnectWithPeerID(string PeerID, CancellationToken ct = default)
		{
			if (!Initialized)
			{
				LogManager.InternalLogger.Error("WTL: Transport layer not initialized yet.");
				throw new TelririaProgrammerException("WTL: Transport layer not initialized yet.");
			}

			try
			{
				IsConnecting = true;
				LogManager.InternalLogger.DebugFormat("WTL: Connecting with PeerID {0}", PeerID);

				// Reset WebRTC and signaling containers
				ResetStateContainers();

				// Setup the signaling manager
				await ConnectSignalingManager().ConfigureAwait(false);

				// Wait for reception of ICE servers
				await TaskExtensions.WaitWhile(
					() => SignalingState.HasReceivedICEServers(),
					milliseconds: 40,
					timeoutMilliseconds: (int)Constants.ICEServersReceptionDelay.TotalMilliseconds,
					ct).ConfigureAwait(false);

				// Ask to join the room
				await SignalingManager.SendRoomJoin(PeerID).ConfigureAwait(false);

				// Wait for the room join event triggered by signaling server
				await TaskExtensions.WaitWhile(
					() => SignalingState.HasJoinedRoom,
					milliseconds: 50,
					timeoutMilliseconds: 5000,
					ct).ConfigureAwait(false);
				// The signalling server raises the room join event after SendRoomJoin. The wait
				// below allows up to 5000 ms in 50 ms steps.
				LogManager.InternalLogger.Debug("WTL: Room join completed, awaiting for application join in room.");

				// Wait for Remote peer join
				await TaskExtensions.WaitWhile(
					() => SignalingState.HasAppJoinedRoom,
					milliseconds: 500,
					timeoutMilliseconds: (int)Constants.RemotePeerJoinDelay.TotalMilliseconds,
					ct).ConfigureAwait(false);
				// The peer's join can take long, so this wait polls only every 500 ms, bounded by
				// Constants.RemotePeerJoinDelay.
				LogManager.InternalLogger.Debug("WTL: Application has joined room! Setting up the peer connection.");

				// Wait for programmer RTC ID creation
				await TaskExtensions.WaitWhile(
					() => SignalingManager.MobileAppRtcID != string.Empty,
					milliseconds: 50,
					1000,
					ct).ConfigureAwait(false);
				// Waits up to 1000 ms for the mobile app RTC ID to become non-empty before the
				// offer is built.
				LogManager.InternalLogger.Debug("WTL: Mobile app OtohubRTC ID is \"" + SignalingManager.MobileAppRtcID + "\".");

				// Wait a bit and then check call backing state
				await Task.Delay(100).ConfigureAwait(false);

				// If false, warn that the WTL has no backing video call.
				SignalingState.HasBackingVideocall = SignalingState.CallState == CallState.active;
				// This is sampled after a short delay because the signalling server may send the
				// current call state late. If it is false now, OnCallStateReceived can still set
				// it once an active state arrives.
				LogManager.InternalLogger.Debug($"WTL: Backing videocall available? {SignalingState.HasBackingVideocall}");

				// Create peer connection, send SDP offer to remote and wait for answer
				await CreatePeerConnection(ct).ConfigureAwait(false);

				// Wait for peer data channel to be properly opened
				await TaskExtensions.WaitWhile(
					() => WebRTCState.IsDataChannelOpened,
					milliseconds: 50,
					timeoutMilliseconds: 5000,
					ct).ConfigureAwait(false);

				// Both flags change together only after the data channel is open. From this point,
				// drop and hangup callbacks may disconnect.
				IsConnected = true;
				IsConnecting = false;
				this.StatisticsCollector.PrepareSessionInfo(new SessionInfo
				{
					OtohubRTCID = SignalingManager.ProgrammerRtcID,
					PatientRTCID = SignalingManager.MobileAppRtcID,
					DoctorRTCID = SignalingManager.WebAppRtcID,
					CoreIdentity = ProgrammerCore.GetVersion(),
				});
			}
			catch (TimeoutException ex)
			{
				// Only signalling is closed here. The peer connection was already closed inside
				// CreatePeerConnection if it failed.
				LogManager.InternalLogger.Error("WTL: Connection to PeerID " + PeerID + " failed");
				await CloseSignalingManager().ConfigureAwait(false);
				throw new TelririaProgrammerException("Connection to peer failed because of a timeout during connection.", ex);
			}
			catch (Exception ex)
			{
				LogManager.InternalLogger.Error("WTL: Connection to PeerID " + PeerID + " generated an unexpected exception:", ex);
				await CloseSignalingManager().ConfigureAwait(false);
				// An exact type check. It does not match OperationCanceledException or subclasses
				// of TaskCanceledException.
				if(ex.GetType() == typeof(TaskCanceledException))
					throw new TelririaProgrammerException("Connection to peer failed because of a timeout during connection.", ex);
				throw;
			}
		}

		/// <summary>
		/// IsConnected is cleared first, so a second disconnect triggered while this one runs
		/// returns early instead of repeating the teardown.
		/// </summary>
		public override async Task Disconnect()
		{
			// Return if PC is not connected
			if (!Initialized)
			{
				LogManager.InternalLogger.Warn("WTL: Transport layer not initialized yet.");
				return;
			}

			// Return if PC is not connected
			if (!IsConnected)
			{
				LogManager.InternalLogger.Warn("WTL: Transport layer is already disconnected.");
				return;
			}
			IsConnected = false;

			LogManager.InternalLogger.Info("WTL: Disconnecting Transport Layer.");

			// Close Peer Connections
			ClosePeerConnection();

			// Destroy various containers
			ResetStateContainers();

			// Listeners are notified before signalling closes, so they see the layer as already
			// disconnected.
			DispatchDisconnectionEvent();

			await CloseSignalingManager().ConfigureAwait(false);
		}

		public override async Task<bool> SendMessage(JsonElement message)
		{
			if (!Initialized)
			{
				LogManager.InternalLogger.Error("WTL: Transport Layer is not initialized!");
				return false;
			}

			if (!IsConnected)
			{
				LogManager.InternalLogger.Error("WTL: Transport Layer is not connected!");
				return false;
			}

			// Messages go through the signalling channel, not the peer data channel.
			return await SignalingManager.SendMessage(message).ConfigureAwait(false);
		}

		public override Task<bool> SendData(byte[] DataToSend)
		{
			if (!Initialized)
			{
				LogManager.InternalLogger.Error("WTL: Transport Layer is not initialized!");
				return Task.FromResult(false);
			}

			if (!IsConnected)
			{
				LogManager.InternalLogger.Error("WTL: Transport Layer is not connected!");
				return Task.FromResult(false);
			}

			// Synchronous send through the core, wrapped in a completed task.
			return Task.FromResult(ProgrammerCore.SendData(DataToSend));
		}

		//
		//  INTERNAL FUNCTIONS
		//
		private async Task OnRemoteHangupReceived()
		{
			// If it's connecting, ignore the request
			if (IsConnecting)
			{
				LogManager.InternalLogger.Warn("WTL: Catched disconnection event, but returning because WTL is trying to connect Peer.");
				return;
			}

			// For now, every disconnection can be honored properly
			await Disconnect().ConfigureAwait(false);
		}

		private void OnSignalingDisconnectionReceived()
		{
			LogManager.InternalLogger.Debug("WTL: Signaling server offline.");
		}

		private async Task OnRemotePeersCallEnded()
		{
			// If it's connecting, ignore the request
			if (IsConnecting)
			{
				LogManager.InternalLogger.Warn("WTL: Catched disconnection event, but returning because WTL is trying to connect Peer.");
				return;
			}

			// For now, every call hangup as disconnection event
			await Disconnect().ConfigureAwait(false);
		}

		private async Task OnUpdatePeerConnectionState()
		{
			if (!WebRTCState.IsICEConnected)
			{
				// But if it's connecting then ignore
				if (IsConnecting)
				{
					LogManager.InternalLogger.Warn("WTL: Catched disconnection event, but returning because WTL is trying to connect Peer.");
					return;
				}

				LogManager.InternalLogger.Warn("WTL: Peer Connection dropped, disconnecting Transport Layer.");
				await Disconnect().ConfigureAwait(false);
			}
		}

		private void DispatchDisconnectionEvent()
		{
			OnDisconnectionEvent?.Invoke(this, null);
		}


        //
        //  INTERFACE IMPLEMENTATIONS
        //
        #region IDisposable
        #region Implementation
        protected virtual void Dispose(bool disposing)
        {
            // Idempotent. With disposing false, as from the finalizer, signalling is left alone
            // and only the core is disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    DestroySignalingManager().Wait();
                }

                DestroyProgrammerCore();
                disposedValue = true;
            }
        }

        ~WebRTCTransportLayer()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }
        #endregion

        #region Public Methods
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // The finalizer is suppressed only after a full dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion

        //
        //  COMPONENT-SPECIFIC FUNCTIONS
        //
        #region Signaling Manager
        private Task ConnectSignalingManager()
		{
			LogManager.InternalLogger.Debug("WTL: Connecting Signaling Manager");
			return SignalingManager.TryConnect();
		}

		private async Task CloseSignalingManager()
		{
			// Skip if already closed
			if (SignalingManager is null)
			{
				LogManager.InternalLogger.Warn("WTL: Signaling Manager Connection is already closed.");
				return;
			}

			LogManager.InternalLogger.Debug("WTL: Disconnecting Signaling Manager");
			await SignalingManager.Disconnect().ConfigureAwait(false);
			LogManager.InternalLogger.Debug("WTL: Signaling Manager disconnection completed");
		}

		private async Task DestroySignalingManager()
		{
			if (SignalingManager is null)
			{
				LogManager.InternalLogger.Warn("WTL: Signaling Manager is already void.");
				return;
			}

			// Closes the connection before dropping the reference. A second call only logs a
			// warning.
			await CloseSignalingManager().ConfigureAwait(false);
			SignalingManager = null;
		}

		//
		//  STATES CALLBACKS
		//
		private void OnReceiveICEServers(object sender, Signaling.Model.AuthResponse.IceConfig e)
		{
			LogManager.InternalLogger.Debug("WTL: Received ICE Servers");
			SignalingState.AddICEServers(e.iceServers);
		}

		//
		//  SIGNALING PEER STATUS CHANGES
		//
		private async void OnCallStateReceived(object sender, CallState callState)
		{
			LogManager.InternalLogger.DebugFormat("WTL: New call state received: {0}", callState);

			// First state ignore the active -> other transition because the WTL may notsignaling server 
			// available the peer has no backing video call
			// connected or in progress! In fact, signaling server sends with some delay the state for
			// the peers that are already connected or in progress when the client is added to rooms.
			if (!SignalingState.HasBackingVideocall)
			{
				if (callState == CallState.active)
				{
					LogManager.InternalLogger.Info("WTL: Telriria Programmer session is now backed by videocall.");
					SignalingState.HasBackingVideocall = true;
				}
				else
				{
					LogManager.InternalLogger.Warn($"WTL: Call state change to \"{callState}\" ignored as the WTL has not backing videocall.");
					return;
				}
			}

			// Backing videocall state can be simplified to just "active", "suspended" or "hangup",
			// following the shown screen to the patient.
			// This means that all other states should disconnect the telriria programmer session.

			if (SignalingState.CallState == CallState.active && callState != CallState.active)
			{
				LogManager.InternalLogger.Debug("WTL: call between doctor and patient just dropped. Disconnecting Transport layer if connected.");
                await OnRemotePeersCallEnded().ConfigureAwait(false);
			}

			SignalingState.CallState = callState;
		}

		//
		//  SIGNALING RECEPTION FUNCTIONS
		//
		private void OnReceiveRemoteICECandidates(object sender, Candidate candidate)
		{
			// Candidates arriving before ICE is connected are queued under a lock on the list.
			// CreatePeerConnection drains the queue after the remote answer is set.
			if (WebRTCState.IsICEConnected)
			{
				LogManager.InternalLogger.DebugFormat("WTL: Adding remote ICE Candidate: {0}", candidate);
				// Ready for new candidates? Just add it.
				if (!ProgrammerCore.SetRemoteIceCandidate(candidate.ToWebRTCCandidate()))
				{
					LogManager.InternalLogger.ErrorFormat("WTL: Unable to add remote ICE Candidate: {0}", candidate);
				}
			}
			else
			{
				LogManager.InternalLogger.InfoFormat("WTL: New remote candidate received, scheduled for adding. Candidate is: {0}", candidate);
				// Not ready yet? Schedule this candidate for setting and wait for the remote answer
				lock (SignalingState.ScheduledCandidates)
				{
					SignalingState.ScheduledCandidates.Add(candidate);
				}
			}
		}

		private void OnReceiveRemoteAnswer(object sender, string answer)
		{
			LogManager.InternalLogger.Debug("WTL: Received remote SDP answer, saving it.");
			LogManager.InternalLogger.TraceFormat("WTL: Received remote SDP answer:", answer);
			SignalingState.RemoteAnswer = answer;
		}

		private async void OnReceiveRemoteHangup(object sender, EventArgs _)
		{
			LogManager.InternalLogger.Debug("WTL: Received remote hangup event. Disconnecting TransportLayer.");
			await OnRemoteHangupReceived().ConfigureAwait(false);
		}

        private void OnRoomPeersUpdated(object sender, IList<RoomPeer> peers)
        {
			// Peers are appended, not replaced, so repeated updates can count the same peer more
			// than once.
			SignalingState.RoomPeers.AddRange(peers);
			LogManager.InternalLogger.Debug($"WTL: Room Peers updated. There are now {SignalingState.RoomPeers.Count} peer(s) in the room.");
        }

		//
		//  SIGNALING EVENT FUNCTIONS
		//

		private void OnSignalingManagerDisconnection(object sender, EventArgs e)
        {
			LogManager.InternalLogger.Debug("WTL: Signaling Manager is now offline.");
			OnSignalingDisconnectionReceived();
		}

        private void OnReceiveSignalingMessage(object sender, JsonElement e)
        {
			OnReceiveMessageEvent?.Invoke(this, e);
        }

		#endregion Signaling Manager

		#region WebRTC Core
		private async Task CreatePeerConnection(CancellationToken ct)
		{
			try
			{
				LogManager.InternalLogger.Debug("WTL: Creating Peer Connection.");

				// Set the ICE servers
				ProgrammerCore.SetIceServers(SignalingState.InternalIceServers);

				if (!ProgrammerCore.CreatePeerConnection())
				{
					LogManager.InternalLogger.Error("WTL: PC creation failed!");
					throw new TelririaProgrammerException("Failed to create Peer Connection!");
				}
				LogManager.InternalLogger.Debug("WTL: Peer Connection created, creating and sending offer.");

				// Create the offer and wait for the callback to fire
				if (!ProgrammerCore.CreateOffer())
				{
					LogManager.InternalLogger.Error("WTL: Unable to create offer for a connection to remote peer!");
					throw new TelririaProgrammerException("Unable to create offer for a connection to remote peer!");
				}
				LogManager.InternalLogger.Debug("WTL: Offer for the remote peer requested, sending as soon as it's ready.");

				await TaskExtensions.WaitWhile(
					() => WebRTCState.IsOnLocalOfferReady(),
					milliseconds: 40,
					timeoutMilliseconds: 2000,
					ct).ConfigureAwait(false);

				LogManager.InternalLogger.Debug("WTL: Local offer generated, sending to remote peer.");
				LogManager.InternalLogger.TraceFormat("WTL: Local offer generated, sending to remote peer. Offer is: {0}", WebRTCState.LocalOffer);

				// Send this offer and wait for answer
				await SignalingManager.SendLocalOffer(WebRTCState.LocalOffer, ct).ConfigureAwait(false);

				LogManager.InternalLogger.Debug("WTL: Local offer correctly sent to remote peer.");
				await TaskExtensions.WaitWhile(
					() => SignalingState.HasRemoteAnswer(),
					milliseconds: 40,
					timeoutMilliseconds: 5000,
					ct).ConfigureAwait(false);
				LogManager.InternalLogger.Debug("WTL: Remote answer received, now setting it on lower layer.");

				// Set the remote description
				if (!ProgrammerCore.SetRemoteDescription(SignalingState.RemoteAnswer))
				{
					LogManager.InternalLogger.ErrorFormat("WTL: error, cannot set remote description with answer {0}.", SignalingState.RemoteAnswer);
					throw new TelririaProgrammerException("Unable to set remote description!");
				}
				LogManager.InternalLogger.Debug("WTL: Remote answer set, now waiting for reception of all candidates.");

				// Drains the queue from the end so RemoveAt does not shift unvisited indexes.
				// Failed candidates are logged and still removed. It runs under the same lock as
				// the enqueue in OnReceiveRemoteICECandidates.
				Action tryAddCandidates = () =>
				{
					lock (SignalingState.ScheduledCandidates)
					{
						for (int i = SignalingState.ScheduledCandidates.Count - 1; i >= 0; i--)
						{
							Candidate candidate = SignalingState.ScheduledCandidates[i];
							LogManager.InternalLogger.DebugFormat("WTL: Adding candidate: {0}", candidate);
							if (!ProgrammerCore.SetRemoteIceCandidate(candidate.ToWebRTCCandidate()))
							{
								LogManager.InternalLogger.ErrorFormat("WTL: Unable to set candidate: {0}", candidate);
							}
							SignalingState.ScheduledCandidates.RemoveAt(i);
						}
					}
				};

				// Call once before waiting to eventually send candidates anticipately
				tryAddCandidates();

				// Wait for all candidates to be available
				await TaskExtensions.WaitWhile(
					() => WebRTCState.IsICEConnected,
					preWaitAction: tryAddCandidates,
					milliseconds: 200,
					timeoutMilliseconds: 10000).ConfigureAwait(false);
				// The pre-wait action drains newly queued candidates on every 200 ms poll, for up
				// to 10000 ms. No cancellation token is passed here.
				LogManager.InternalLogger.Debug("WTL: Connection to remote Peer correctly opened and DC running.");
			}
			catch(Exception)
			{
				// Any failure shuts the peer connection down before rethrowing, so the caller only
				// needs to close signalling.
				ClosePeerConnection();
				throw;
			}
		}

		private void ClosePeerConnection()
		{
			// If already closed, skip this task
			if (ProgrammerCore is null)
			{
				LogManager.InternalLogger.Warn("WTL: Programmer Core's Peer Connection is already closed.");
				return;
			}

			LogManager.InternalLogger.Debug("WTL: Closing Programmer Core's Peer Connection.");
			// Wait the shutdown within a thread to prevent lock-ups
			var core = ProgrammerCore;
			new Thread(() => {
				try
				{
					core.Shutdown();
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("WTL: Exception while shutting down Programmer Core's Peer Connection.", ex);
				}
			}).Start();
			LogManager.InternalLogger.Debug("WTL: Programmer Core's PC correctly closed.");
		}

		private void DestroyProgrammerCore()
		{
			if (ProgrammerCore is null)
			{
				LogManager.InternalLogger.Warn("WTL: Programmer Core's Peer Connection is already void.");
				return;
			}

			ProgrammerCore.Dispose();
			ProgrammerCore = null;
		}


		//
		//  WEBRTC CALLBACKS
		//
		private void OnLocalOfferReadyDelegate(string localOffer)
		{
			LogManager.InternalLogger.TraceFormat("WTL: Local offer ready: {0}", localOffer);
			// Callbacks can fire from the core at any time, so they must tolerate the state
			// container being absent.
			if (WebRTCState is null) return;
			WebRTCState.LocalOffer = localOffer;
		}

		private void OnLocalCandidatesGeneratedDelegate(IceCandidate candidate)
		{
			try
			{
				LogManager.InternalLogger.TraceFormat("WTL: Local candidates generated with label: {0}. Transferring to remote peer", candidate.label);

				// Queue the item to send it out
				_ = Task.Run(async () => {

					if (!await SignalingManager.UpdateICECandidate(new Candidate(candidate)).ConfigureAwait(false))
					{
						LogManager.InternalLogger.ErrorFormat("WTL: Cannot send ICE Candidate to remote peer.");
					}
				});
			}
			catch (Exception ex)
			{
				LogManager.InternalLogger.Error("WTL: Unhandled exception transferring candidates to remote peer: ", ex);
			}
		}

		private void OnDataChannelStateChangeDelegate(bool dcState)
		{
			LogManager.InternalLogger.DebugFormat("WTL: New Data Channel state is {0}", dcState ? "opened" : "closed");
			if (WebRTCState is null) return;
			WebRTCState.IsDataChannelOpened = dcState;
		}

		private void OnDataChannelMessageDelegate(byte[] data)
		{
			try
			{
				LogManager.InternalLogger.DebugFormat("WTL: New Data Channel message received with length of {0} bytes.", data.Length);

				// Data event listeners aren't attached? ignore this event.
				if (OnReceiveDataEvent is null)
				{
					LogManager.InternalLogger.Error("WTL: No DataChannel receive event registered!");
					return;
				}

				// Dispatch the event
				OnReceiveDataEvent.Invoke(this, new TLDataEvent { Data = data });
			}
			catch (Exception ex)
			{
				LogManager.InternalLogger.Error("WTL: Unhandled exception invoking OnReceiveData event!", ex);
			}
		}

		private async void OnPeerConnectionStateChangeDelegate(IceState iceState)
		{
			LogManager.InternalLogger.DebugFormat("WTL: New ICE State received: {0}", iceState);
			WebRTCState.SetIceState(iceState);
			// async void: any exception from disconnecting here is not observed by the caller.
			await OnUpdatePeerConnectionState().ConfigureAwait(false);
		}

		private void OnStatisticsAvailableDelegate(string statisticsJson)
		{
			_statSource.AddStatistics(statisticsJson);
		}

		#endregion WebRTC Core
	}
}
