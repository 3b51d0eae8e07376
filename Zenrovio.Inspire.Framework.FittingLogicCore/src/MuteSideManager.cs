/*
 * Tracks, for one side, whether muting is allowed and whether the instrument is muted, and sends
 * mute changes to the instrument or, during synchronous cloud fitting, to the cloud server.
 * BindToInstrument swaps in a new instrument, takes its last known mute state when live, hooks
 * each memory's environment events, recomputes status and then applies the user's automatic-mute
 * preference. UpdateMuteStatus runs on memory index changes, memory environment changes and
 * same-instrument reconnection. While the current memory is in progress it forces a mute and
 * disables user control; otherwise it enables control and lifts any mute the user did not ask for.
 * _InstrumentMuted follows the device, changing only when a send succeeds, while _MuteActive
 * follows the user's request.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class MuteSideManager
	{
		private readonly FittingInstrument _FittingInstrument;
		private            IAudiologyInstrument _Instrument;
		private bool _InstrumentMuted;

        public MuteSideManager(FittingInstrument fittingInstrument)
		{
			_FittingInstrument = fittingInstrument;
			_FittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
		}

		private ISideConnectionStatusServices ConnectionStatus
		{
			get { return _FittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>(); }
		}

		private IFittingInstrumentMuteServices FittingInstrumentMuteServices
		{
			get { return _FittingInstrument.SideCommServices.TryGetInterface<IFittingInstrumentMuteServices>(); }
		}

        private ISideConnectionServices SideConnectionServices
        {
            get { return _FittingInstrument.SideCommServices.GetInterface<ISideConnectionServices>(); }
        }

		internal void Dispose()
		{
		}
		
        public void BindToInstrument(IAudiologyInstrument instrument)
        {
			// Must run before _Instrument is replaced, because the unsubscribe walks the memories
			// of the instrument currently held.
			UnBindFromInstrument();

			_Instrument = instrument;
            _CurrentMemoryIndex = 0;
			if (_FittingInstrument.Source == FittingInstrumentSource.Live && FittingInstrumentMuteServices != null)
			{
				// Only a live source with mute services refreshes this flag; otherwise the value
				// from the previous binding is kept.
				_InstrumentMuted = FittingInstrumentMuteServices.LastKnownMuteState;
			}
			// Seeding the request from the device state stops UpdateMuteStatus from unmuting an
			// instrument that is already muted: with both flags true, the unmute branch is
			// skipped.
			_MuteActive = _InstrumentMuted;
			BindToInstrumentEvents(instrument);

			UpdateMuteStatus();

			// Set mute status to match the user preference
			this.SetMuteState(new GeneralAccessUserPreferencesFacade().MuteDevicesAutomatically);
		}

		public void BindToInstrumentEvents(IAudiologyInstrument instrument)
		{
			// Subscribes on the memories of the instrument already stored in _Instrument, not on
			// the argument.
			if (_Instrument != null)
			{
				foreach (IMemory memory in _Instrument.Memories)
				{
					memory.MemoryEnvironmentChanging += Memory_MemoryEnvironmentChanging;
					memory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
				}
			}
		}

		public void UnBindFromInstrument()
		{
			UnBindFromInstrumentEvents();
		}

		public void UnBindFromInstrumentEvents()
		{
			if (_Instrument != null)
			{
				foreach (IMemory memory in _Instrument.Memories)
				{
					memory.MemoryEnvironmentChanging -= Memory_MemoryEnvironmentChanging;
					memory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
				}
			}
		}

        #region Mute Enabled
        private WeakMulticastDelegate<EventHandler> _MuteEnabledChanged;
        [WeakEvent("_MuteEnabledChanged")]
        public event EventHandler MuteEnabledChanged
        {
            add    { WeakMulticastDelegate<EventHandler>.Add( ref _MuteEnabledChanged, value ); }
            remove { WeakMulticastDelegate<EventHandler>.Remove( ref _MuteEnabledChanged, value ); }
        }

		private bool _MuteEnabled;
		public bool MuteEnabled
		{
			get { return _MuteEnabled; }
			set
			{
				var muteEnabled = value;
				// While an override is active, the stored override state wins over whatever value
				// is assigned.
				if (_doExternalOverride)
				{
					// If an external control of the enabled state has been set - use that
					muteEnabled = _externalOverrideEnabledState;
				}


				// Listeners are notified only on a real change, so repeated assignments of the
				// same value stay silent.
				if (muteEnabled != _MuteEnabled)
				{
					_MuteEnabled = muteEnabled;

					if (_MuteEnabledChanged != null)
						_MuteEnabledChanged.Invoke(this, EventArgs.Empty);
				}
			}
		}

		private bool _doExternalOverride = false;
		private bool _externalOverrideEnabledState = false;

		/// <summary>
		/// Set a hard mute enabled state (usually from the fitting Ui controls).
		/// </summary>
		/// <param name="externalOverrideEnabledState">True to enable the hard mute controls, false to disable</param>
		/// <param name="doExternalOverride">True to use the given enabled state regardless of the memory environment</param>
		public void SetExternalMuteEnabledOverride(bool externalOverrideEnabledState, bool doExternalOverride)
		{
			_doExternalOverride = doExternalOverride;
			_externalOverrideEnabledState = externalOverrideEnabledState;

			// The override is stored regardless of connection; when not live it takes effect at
			// the next MuteEnabled assignment, such as the next UpdateMuteStatus.
			if (IsLive() || IsSynchronousCloudFitting())
			{
				// Only call to set new status when we are fitting live (this method won't really work for pushing to instrument if the instrument is not connected.)
				MuteEnabled = externalOverrideEnabledState;
			}
		}
		#endregion

		#region Active State

		private WeakMulticastDelegate<EventHandler> _MuteActiveChanged;
        [WeakEvent("_MuteActiveChanged")]
        public event EventHandler MuteActiveChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add( ref _MuteActiveChanged, value ); }
            remove { WeakMulticastDelegate<EventHandler>.Remove( ref _MuteActiveChanged, value ); }
        }

		private bool _MuteActive;
		public bool MuteActive
		{
			get { return _MuteActive; }
		}

		private int _CurrentMemoryIndex;
		public int CurrentMemoryIndex
		{
			set { _CurrentMemoryIndex = value; UpdateMuteStatus(); }
		}

		private bool IsLiveAndConnected()
		{
			return IsLive() && ConnectionStatus.LastInstrumentConnectionStatus;
		}

		private bool IsLive()
		{
			return _FittingInstrument.CanCommunicateWithLiveInstrument;
		}

		private bool IsSynchronousCloudFitting()
		{
			return _FittingInstrument.CloudInformation?.IsSynchronousRemoteFitting ?? false;
		}

		internal void UpdateMuteStatus()
		{
            if (IsLiveAndConnected() || IsSynchronousCloudFitting())
			{
				// memories in progress stay muted and overwrite the mute enabled flag.
				if (_Instrument?.GetMemory(_CurrentMemoryIndex)?.MemoryEnvironment != MemoryEnvironment.InProgress)
				{
					MuteEnabled = true;
					// For example, on leaving an in-progress memory with _MuteActive false and the
					// device muted, the device is unmuted; if the send fails the flag stays true
					// and the next update retries.
					if (!_MuteActive && _InstrumentMuted)
					{
						if (SetMuteForEveryone(false))
						{
							_InstrumentMuted = false;
						}
					}
				} else
				{
					MuteEnabled = false;
					if (!_InstrumentMuted)
					{
						if (SetMuteForEveryone(true))
						{
							_InstrumentMuted = true;
						}
					}
				}
			}
			else
			{
				// Without a live connection or synchronous cloud fitting the mute controls are
				// disabled, but the mute flags are left unchanged.
				MuteEnabled = false;
			}
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			UpdateMuteStatus();
		}

		private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
		{
			// Leaving an in-progress memory is treated like entering Transparo, so both trigger
			// the flush.
			bool isTransparoMemoryChanged = newEnvironment == MemoryEnvironment.Transparo ||
										 oldEnvironment == MemoryEnvironment.InProgress;

			if (isTransparoMemoryChanged)
			{
				//after failure of any program, instrument switched back to base memory
                //We need to flush pending write transaction to make sure reliable status reporting.
                SideConnectionServices.FlushPendingWriteTransactionAsync();
            }

			UpdateMuteStatus();
		}

		private void Memory_MemoryEnvironmentChanging(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
		{
			// Fires before the environment switch into or out of Transparo; it mutes ahead of the
			// change, and only when the changing memory is the current one.
			if (newEnvironment == MemoryEnvironment.Transparo || oldEnvironment == MemoryEnvironment.Transparo)
			{
				if (IsLiveAndConnected() || IsSynchronousCloudFitting())
				{
					if (_CurrentMemoryIndex == memory.MemoryIndex)
					{
						MuteEnabled = false;
						if (!_InstrumentMuted)
						{
							if (SetMuteForEveryone(true))
							{
								_InstrumentMuted = true;
							}
						}
					}
				}
			}
		}

		public void SetMuteState(bool mute)
		{
			SetMuteState(mute, false);
		}

		public bool InstrumentMuted
		{
			get
			{
				return _InstrumentMuted;
			}
		}

		/// <summary>
		/// Sets the mute state.
		/// </summary>
		/// <param name="mute">if set to <c>true</c> to mute audio output.</param>
		/// <param name="forceSet">if set to <c>true</c> to force the action specified by mute despite the current state.</param>
		public void  SetMuteState(bool mute, bool forceSet)
		{
			if (IsLive() || IsSynchronousCloudFitting())
			{				
				// Captured so MuteActiveChanged fires only when the requested state really
				// changes.
				bool initialMuteActive = MuteActive;

				if (!forceSet && !MuteEnabled)
					BasicLogManager.GetLogger(GetType()).Info("No Mute Operation will occur because forceSet and MuteEnabled are both false");

				if( forceSet || MuteEnabled )
				{
					if (SetMuteForEveryone(mute))
					{
						_InstrumentMuted = mute;
					}
					// The request is recorded even if the send fails, while _InstrumentMuted
					// changes only on success, so the two flags can differ after a failure.
					_MuteActive = mute;
				}

				if (initialMuteActive != MuteActive && _MuteActiveChanged != null)
				{
					_MuteActiveChanged.Invoke(this, EventArgs.Empty);
				}
			}
		}

        private bool SetMuteForEveryone(bool mute)
        {
			// Requesting the state the device already has sends nothing and counts as success.
			if (mute == _InstrumentMuted)
			{
				return true;
			}
            if (IsSynchronousCloudFitting())
            {
                // The cloud path reports success as soon as the request is raised, without a
                // device confirmation.
                InspireCloudServer.OnMuteChangeRequested(_FittingInstrument.Side.ToString(), mute);
                return true;
            }

            // Returns false when the side offers no mute services.
            return (FittingInstrumentMuteServices != null) && FittingInstrumentMuteServices.AttemptSetMuteState(mute);
        }
        #endregion
	}
}
