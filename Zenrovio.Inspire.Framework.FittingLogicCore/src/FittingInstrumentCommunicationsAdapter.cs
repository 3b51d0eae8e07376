using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore {

    /// <seealso cref="ISideCommunicationsServiceProvider" />
    /// <seealso cref="IFittingInstrumentConnectionStatusServices" />
    /// <seealso cref="IFittingInstrumentActivateMemoryServices" />
    /// <seealso cref="IFittingInstrumentClearDataLogServices" />
    /// <seealso cref="IFittingInstrumentAcousticPlumbingChangeServices" />
    /// <seealso cref="IFittingInstrumentFirmwareUpgradeInfoServices" />
    /// <seealso cref="IFittingInstrumentMuteServices" />
    public class FittingInstrumentCommunicationsAdapter : ISideCommunicationsServiceProvider, IFittingInstrumentConnectionStatusServices, IFittingInstrumentActivateMemoryServices, IFittingInstrumentClearDataLogServices, IFittingInstrumentAcousticPlumbingChangeServices, IFittingInstrumentFirmwareUpgradeInfoServices, IFittingInstrumentMuteServices {
        private readonly ICommunicationsMgr _CommMgr;
        private readonly SideCommunicationsAdapter _SideCommAdapter;
        private readonly FittingInstrument _FittingInstrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingInstrumentCommunicationsAdapter"/> class.
        /// </summary>
        /// <param name="commMgr">The comm mgr.</param>
        /// <param name="sideCommAdapter">The side comm adapter.</param>
        /// <param name="fittingInstrument">The fitting instrument.</param>
        public FittingInstrumentCommunicationsAdapter(ICommunicationsMgr commMgr, SideCommunicationsAdapter sideCommAdapter, FittingInstrument fittingInstrument) {
            this._CommMgr = commMgr;
            this._SideCommAdapter = sideCommAdapter;
            this._FittingInstrument = fittingInstrument;
        }
        /// <summary>
        /// Gets the interface, throws exceptioon if failed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetInterface<T>() where T : class {
            // The adapter's own interfaces take precedence; only types it does not implement are
            // delegated to the side adapter, which decides whether a missing interface throws.
            var ownInterface = this as T;
            return ownInterface ?? this._SideCommAdapter.GetInterface<T>();
        }
        /// <summary>
        /// Tries to get the interface.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T TryGetInterface<T>() where T : class {
            // Same lookup order as GetInterface, but a type neither object provides comes back
            // from the side adapter's TryGetInterface instead of throwing.
            var ownInterface = this as T;
            return ownInterface ?? this._SideCommAdapter.TryGetInterface<T>();
        }
        #region IFittingInstrumentConnectionStatusServices Members

        /// <summary>
        /// Gets the state of the read complete.
        /// </summary>
        /// <returns></returns>
        public ReadCompleteState GetReadCompleteState() {
            // Only a live instrument reports real read progress; any other source is treated as
            // fully read, since ~None sets every content-type flag.
            InstrumentContentTypes initialReadComplete = (this._FittingInstrument.Source == FittingInstrumentSource.Live) ? this._SideCommAdapter.GetInitialReadComplete : ~InstrumentContentTypes.None;
            return new ReadCompleteState(initialReadComplete, this._FittingInstrument.Instrument);
        }
        /// <summary>
        /// Is the instrument currently online or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is instrument currently live on wire]; otherwise, <c>false</c>.
        /// </value>
        public bool IsInstrumentCurrentlyLiveOnWire {
            get {
                // A non-live source or a side forced into live-disconnected mode is never reported
                // as on the wire, whatever the programmer reports.
                if ((this._FittingInstrument.Source != FittingInstrumentSource.Live) || this._CommMgr.IsInLiveDisconnectedMode(this._FittingInstrument.Side)) {
                    return false;
                }
                IAudiologyInstrument audiologyInstrumentConnected = this._CommMgr.GetAudiologyInstrumentConnected(this._FittingInstrument.Side);
                // With a connected instrument, identity is decided by hybrid id. With none
                // reported, a wired programmer counts as live, while a wireless one counts only if
                // the side is in live fitting.
                return (audiologyInstrumentConnected != null) ? this._FittingInstrument.Instrument.HasSameHybridId(audiologyInstrumentConnected) : (!this._CommMgr.IsProgrammerWireless() || this._CommMgr.IsSideInLiveFitting(this._FittingInstrument.Side));
            }
        }
        /// <summary>
        /// Forces the live disconnected mode if currently not live nor wire.
        /// </summary>
        public void ForceLiveDisconnectedModeIfCurrentlyNotLiveOnWire() {
            // Only live instruments not already disconnected are considered, so repeated calls do
            // not force the mode again.
            if ((this._FittingInstrument.Source == FittingInstrumentSource.Live) && !this._SideCommAdapter.IsInLiveDisconnectedMode) {
                IAudiologyInstrument audiologyInstrumentConnected = this._SideCommAdapter.AudiologyInstrumentConnected;
                // A missing connected instrument or one with a different hybrid id means the wire
                // no longer holds this fitting, so the side is dropped to live-disconnected mode.
                if ((audiologyInstrumentConnected == null) || !this._FittingInstrument.Instrument.HasSameHybridId(audiologyInstrumentConnected)) {
                    this._SideCommAdapter.ForceLiveDisconnectedMode();
                }
            }
        }
        #endregion

        #region IFittingInstrumentActivateMemoryServices Members

        /// <summary>
        /// Attempts the activate current memory.
        /// </summary>
        /// <param name="postAction">The post action.</param>
        public void AttemptActivateCurrentMemory(Action postAction) {
            // Activation is skipped silently, and postAction never runs, until the current memory
            // has been read; callers cannot tell the attempt was dropped.
            if (this._FittingInstrument.ReadCompleteState.IsMemoryReady(this._FittingInstrument.CurrentMemoryIndex)) {
                this._CommMgr.ActivateMemory(this._FittingInstrument.Side, this._FittingInstrument.CurrentMemoryIndex, postAction);
            }
        }

        #endregion

        #region IFittingInstrumentClearDataLogServices Members

        /// <summary>
        /// Attempts the clear data log.
        /// </summary>
        /// <param name="enableDataLog">if set to <c>true</c> [enable data log].</param>
        /// <returns></returns>
        public bool AttemptClearDataLog(bool enableDataLog) {
            var success = false;
            // The delegate may never run if the executor finds no usable services, so success
            // stays false unless both commands get through.
            FeatureCommandExecutor.ExecuteFeatureCommand(delegate(IBinauralFeatureCommandServices featureCommandServices) {
                featureCommandServices.FeatureCommandAgent.ClearDataLog();
                // Runs only after the clear; an exception from ClearDataLog leaves the enable flag
                // unchanged and success false.
                featureCommandServices.FeatureCommandAgent.EnableDataLogInEEPROM(enableDataLog);
                success = true;
            }, this._FittingInstrument);
            return success;
        }

        #endregion

        #region IFittingInstrumentAcousticPlumbingChangeServices Members

        /// <summary>
        /// Performs acoustic plumbing changing actions.
        /// </summary>
        public void ChangeAcousticPlumbing() {
            FeatureCommandExecutor.ExecuteFeatureCommand(delegate(IBinauralFeatureCommandServices featureCommandServices) {
                featureCommandServices.FeatureCommandAgent.AcousticPlumbingItemChangePreActions();
            }, this._FittingInstrument);
            return;
        }

        #endregion

        #region IFittingInstrumentFirmwareUpgradeInfoServices Members

        /// <summary>
        /// Performs firmware field upgrade checking.
        /// </summary>
        /// <returns></returns>
        public Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo GetUpgradeInfo() {
            // A null here means no usable feature-command services exist, so callers get null
            // rather than an exception and must handle it.
            var services = _FittingInstrument.GetUsableFeatureCommandServices();

            if(services == null) {
                return null;
            }

            return services.FeatureCommandAgent.GetHAFirmwareFieldUpgradeInfo();
        }

        #endregion

        #region IFittingInstrumentMuteServices Members

        /// <summary>
        /// Gets a value indicating whether [last known mute state].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [last known mute state]; otherwise, <c>false</c>.
        /// </value>
        public bool LastKnownMuteState {
            get {
                return _CommMgr.GetLastKnownMuteState(_FittingInstrument.Side);
            }
        }
        /// <summary>
        /// Attempts the set mute state.
        /// </summary>
        /// <param name="mute">if set to <c>true</c> [mute].</param>
        public bool AttemptSetMuteState(bool mute) {
            // Forward command on to instrument.
            var success = false;
            // As with clearing the data log, success is true only if the executor actually invoked
            // the delegate and Mute returned without throwing.
            FeatureCommandExecutor.ExecuteFeatureCommand(delegate(IBinauralFeatureCommandServices featureCommandServices) {
                featureCommandServices.FeatureCommandAgent.Mute(mute);
                success = true;
            }, this._FittingInstrument);

            return success;
        }

        #endregion
    }
}
