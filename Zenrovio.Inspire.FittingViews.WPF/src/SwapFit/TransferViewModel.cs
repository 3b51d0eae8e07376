/*
 * Drives the transfer page of the swap-fit wizard. GoForward ignores fitting-data-changed events,
 * force-mutes the aids, suppresses pending-change assertions and smart-copies any side whose live
 * and session devices match. It then starts the feature command executor, on Right when the swap
 * side includes it. The completion handler starts Left if it is included and has no result yet.
 * After the last side it restores the mute states, lifts the suppression and executes the next
 * command. Connection events, subscribed only while the page is active, move the page into or out
 * of a disconnected state. The Can* and Title properties are recomputed from the started,
 * completed, disconnected and exception flags.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using InspireStringEnums;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    using static InspireStringEnums.InspireStringKeys;

    public class TransferViewModel : BinauralFittingViewModel, ISwapFitWizardViewModel
    {
        #region Private Members

        private Side _SwapFitSide;
        private bool _HasTransferStarted;
        private bool _HasTransferCompleted;
        /// <summary>
        /// Holds each side's mute state from before the transfer. MuteFittingInstruments adds an
        /// entry only if the side has none, so a second GoForward does not overwrite the original
        /// with the forced mute.
        /// </summary>
        private Dictionary<Side, bool> _MuteStateToRestore = new Dictionary<Side, bool>();
        private IFeatureCommandExecutor _FeatureCommandExecutor;
        /// <summary>
        /// Progress callback taking a percentage and the side it belongs to; SetReconnectedState
        /// resets it with 0 for Side.Both.
        /// </summary>
        private Action<int, Side> _UpdateProgress;
        private ICommand _NextCommand;
        private ICopyHelper _CopyHelper;
        private SwapFitWizardData _SwapFitWizardData;
        private bool _AtLeastOneInstrumentDisconnected;
        private string _AidsDisconnectedString;
        /// <summary>
        /// Set only by the eaten-exception handler; after the transfer has started it keeps cancel
        /// enabled.
        /// </summary>
        private bool _ExceptionOccurredDuringTransfer;

        #endregion Private Members

        #region Public Members

        public TransferViewModel(SwapFitWizardData wizardData, IFeatureCommandExecutor featureCommandExecutor, Action<int, Side> updateProgress, ICommand nextCommand, ICopyHelper copyHelper, IFittingViewModelContext context)
            : base(context)
        {
            _SwapFitSide = wizardData.SwapFitSide;

            _FeatureCommandExecutor = featureCommandExecutor;
            ((FeatureCommandExecutor)_FeatureCommandExecutor).SetFeatureParameter(wizardData);

            _UpdateProgress = updateProgress;
            _NextCommand = nextCommand;
            _CopyHelper = copyHelper;
            _SwapFitWizardData = wizardData;
        }

        protected override void SetActive()
        {
            base.SetActive();

            // Only sides that have an instrument are subscribed. SetInactive unsubscribes under
            // the same checks, so with unchanged instruments each activation's handlers are
            // removed again.
            if (_RightFI.Instrument != null)
            {
                _RightFI.SameInstrumentConnectedChanged += SameInstrumentConnectedChanged;
            }

            if (_LeftFI.Instrument != null)
            {
                _LeftFI.SameInstrumentConnectedChanged += SameInstrumentConnectedChanged;
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            if (_RightFI.Instrument != null)
            {
                _RightFI.SameInstrumentConnectedChanged -= SameInstrumentConnectedChanged;
            }

            if (_LeftFI.Instrument != null)
            {
                _LeftFI.SameInstrumentConnectedChanged -= SameInstrumentConnectedChanged;
            }
        }

        #endregion Public Members

        #region ISwapFitWizardViewModel Members

        public string AidsDisconnectedString
        {
            get
            {
                return _AidsDisconnectedString;
            }

            set
            {
                _AidsDisconnectedString = value;

                RaisePropertyChanged(() => AidsDisconnectedString);
            }
        }

        public string RemoveAidsString => _SwapFitSide == Side.Binaural ? UITranslator.GetString(TransferView_RemoveAidsBoth) : UITranslator.GetString(TransferView_RemoveAidsOne);

        public string DoNotDisconnectAidsString => _SwapFitSide == Side.Binaural ? UITranslator.GetString(TransferView_DoNotDisconnectAidsBoth) : UITranslator.GetString(TransferView_DoNotDisconnectAidsOne);

        public Side SwapFitSide => _SwapFitSide;

        // True to show progress bar in the wizard
        public bool ShowSwapFitProgress => true;

        // True if the wizard can be cancelled
        public bool CanBeCanceled => HasTransferStarted && _AtLeastOneInstrumentDisconnected || HasTransferStarted && _ExceptionOccurredDuringTransfer || !HasTransferStarted;

        /// <summary>
        /// Forward is enabled before the transfer, to start it, and again after completion; while
        /// the transfer runs it is off.
        /// </summary>
        public bool CanGoForward => !HasTransferStarted || _HasTransferCompleted;

        public bool CanGoBack => !HasTransferStarted;

        public string ForwardText => UITranslator.GetString(TransferView_SwapFitAid);

        public string Title => HasTransferStarted ? UITranslator.GetString(TransferView_SwappingDevice) : UITranslator.GetString(TransferView_SwappingInstruments);

        /// <summary>
        /// Stays true until the completion handler finishes the last side, and that handler then
        /// executes the next command itself.
        /// </summary>
        public bool IsWaitingForGoForwardNotification => !_HasTransferCompleted;

        public bool HasTransferStarted
        {
            get
            {
                return _HasTransferStarted;
            }
            set
            {
                _HasTransferStarted = value;

                RaisePropertyChanged(() => HasTransferStarted);
            }
        }

        public void GoForward()
        {
            // These steps run before any copy or transfer changes the instruments: data-changed
            // handling is switched off and the aids are muted first. HasTransferStarted is set and
            // notified before the smart copy and Begin.
            SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(true);
            MuteFittingInstruments();
            PrepDevicesForSwapFit();

            HasTransferStarted = true;
            RaisePropertyChangeNotifications();

            PerformSmartCopyOnAnySideWithIdenticalLiveAndSessionAids();

            // The handlers are attached before Begin so the first side's events are not missed.
            // They are detached when the transfer completes, fails or is cancelled, and kept when
            // Left is started next.
            _FeatureCommandExecutor.FeatureCommandProgress += _FeatureCommandExecutor_FeatureCommandProgress;
            _FeatureCommandExecutor.FeatureCommandCompleted += _FeatureCommandExecutor_FeatureCommandCompleted;
            _FeatureCommandExecutor.UnexpectedExceptionEaten += _FeatureCommandExecutor_UnexpectedExceptionEaten;

            // If the swap side includes Right, Right starts here and an included Left is started
            // later by the completion handler; otherwise Left starts directly.
            _FeatureCommandExecutor.Begin(_SwapFitSide.IsSideIncluded(Side.Right) ? Side.Right : Side.Left);
        }

        private void _FeatureCommandExecutor_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            // Listeners are detached, the exception flag is set, which enables cancel, and
            // data-changed handling is restored, all before the new exception is thrown. That
            // exception carries translated text and the executor's exception as its inner
            // exception.
            UnhookFeatureCommandExecutorEventHandlers();
            _ExceptionOccurredDuringTransfer = true;
            RaisePropertyChangeNotifications();
            SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(false);

            // Throw a more helpful exception rather than the one raised by the swap fit feature command
            throw new Exception(
                UITranslator.GetString(SwapFit_ErrorSwapping),
                e.Exception);
        }

        private void _FeatureCommandExecutor_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // Progress missing either a side or a percentage is dropped; the percentage is
            // converted with Convert.ToInt32.
            if (e.Side.HasValue && e.PercentComplete.HasValue)
            {
                _UpdateProgress(Convert.ToInt32(e.PercentComplete.Value), e.Side.Value);
            }
        }

        private void _FeatureCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // The && binds tighter than ||. A failed swap after a disconnect, or any cancel, only
            // detaches the listeners here. A failed swap while still connected falls through to
            // the steps below.
            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.FailedSwapFit && _AtLeastOneInstrumentDisconnected || 
                e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Canceled)
            {
                UnhookFeatureCommandExecutorEventHandlers();
                return;
            }

            // While LeftCompletedInfo is null, an included Left is started next with the handlers
            // still attached, so this method runs again when Left completes.
            if (_SwapFitSide.IsSideIncluded(Side.Left) && e.LeftCompletedInfo == null)
            {
                _FeatureCommandExecutor.Begin(Side.Left);
                return;
            }

            try
            {
                // If restoring mute throws, the page enters the disconnected state and reports a
                // CommunicationsException through the swap side's error services. The original
                // exception is then rethrown and the completion steps below are skipped.
                RestorePreviousMuteState();
            }
            catch (Exception)
            {
                // The exception is probably the side disconnected.
                UnhookFeatureCommandExecutorEventHandlers();
                SetDisconnectedState();
                RaisePropertyChangeNotifications();
                SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(false);
                Instruments.GetValue(_SwapFitSide).SideCommServices.GetInterface<ISideErrorAndExceptionServices>().HandleException(new Zenrovio.Hia.Audiology.Communications.CommunicationsException());
                throw; // Don't continue.
            }

            UnhookFeatureCommandExecutorEventHandlers();
            CleanUpPostSwapFit();
            _HasTransferCompleted = true;
            RaisePropertyChangeNotifications();
            SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(false);
            // Executed with a null parameter; this is the one place in this class where the wizard
            // is moved on.
            _NextCommand.Execute(null);
        }

        private void SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            // Senders that are not a FittingInstrument are ignored.
            var instrument = sender as FittingInstrument;
            if (instrument == null)
            {
                return;
            }

            // A side that cannot communicate sets the disconnected state. A side that can
            // communicate clears that state only when the other side has no instrument or is also
            // connected. For example, Right reconnecting while Left is still down leaves the page
            // disconnected.
            if (!instrument.CanCommunicateWithLiveInstrument)
            {
                SetDisconnectedState();
            }
            else if (GetInstrument(instrument.Side.OtherSide()).Instrument == null || GetInstrument(instrument.Side.OtherSide()).CanCommunicateWithLiveInstrument)
            {
                // Returns the page to its pre-transfer state, so the transfer has to be started
                // again.
                if (_AtLeastOneInstrumentDisconnected)
                {
                    // Both aids are connected
                    SetReconnectedState();
                }
            }

            RaisePropertyChangeNotifications();
        }

        #endregion

        #region Private Methods


        private void SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(bool value)
        {
            // Iterates the feature-supported sides, not the swap side, and skips any side without
            // connection services.
            var applicableSides = FeatureSupportedSide.GetSingleSideIterator();
            foreach (var side in applicableSides)
            {
                var connectionServices = FittingDataManager.CommServices.GetSideInterface<ISideConnectionServices>(side);
                if (connectionServices == null)
                {
                    continue;
                }

                connectionServices.InstrumentConnectionData.IgnoreFittingDataChangedEvent = value;
            }
        }

        private void UnhookFeatureCommandExecutorEventHandlers()
        {
            _FeatureCommandExecutor.FeatureCommandProgress -= _FeatureCommandExecutor_FeatureCommandProgress;
            _FeatureCommandExecutor.FeatureCommandCompleted -= _FeatureCommandExecutor_FeatureCommandCompleted;
            _FeatureCommandExecutor.UnexpectedExceptionEaten -= _FeatureCommandExecutor_UnexpectedExceptionEaten;
        }

        private void MuteFittingInstruments()
        {
            // Every applicable side is force-muted whatever its earlier state, after that earlier
            // state has been recorded.
            _SwapFitSide.DoForApplicableSides(side =>
            {
                var muteManager = GetInstrument(side).MuteSideManager;
                if (!_MuteStateToRestore.ContainsKey(side))
                {
                    _MuteStateToRestore.Add(side, muteManager.InstrumentMuted);
                }

                // Force mute
                muteManager.SetMuteState(true);
            });
        }

        private void PrepDevicesForSwapFit()
        {
            // The flag set here is cleared by CleanUpPostSwapFit, which runs only on the
            // successful completion path.
            _SwapFitSide.DoForApplicableSides(side => { GetInstrument(side).SuppressPendingChangeAssertions = true; });
        }

        private void CleanUpPostSwapFit()
        {
            _SwapFitSide.DoForApplicableSides(side => { GetInstrument(side).SuppressPendingChangeAssertions = false; });
        }

        private void RestorePreviousMuteState()
        {
            // Entries are never removed, so a side can be restored twice: once from
            // SetDisconnectedState and again when the transfer completes.
            foreach (var muteState in _MuteStateToRestore)
            {
                GetInstrument(muteState.Key).MuteSideManager.SetMuteState(muteState.Value);
            }
        }

        private void PerformSmartCopyOnAnySideWithIdenticalLiveAndSessionAids()
        {
            // Each side whose live and session devices are identical is smart-copied.
            if (_SwapFitWizardData.AreLeftDevicesIdentical)
            {
                // Session instrument will be newer if there are changes, so it becomes our source for the smart copy
                _CopyHelper.DoSmartCopyFitting(_SwapFitWizardData.LeftSessionInstrument, _LeftFI.Instrument, Side.Left);
            }

            if (_SwapFitWizardData.AreRightDevicesIdentical)
            {
                // Session instrument will be newer if there are changes, so it becomes our source for the smart copy
                _CopyHelper.DoSmartCopyFitting(_SwapFitWizardData.RightSessionInstrument, _RightFI.Instrument, Side.Right);
            }
        }

        private void SetReconnectedState()
        {
            // Clearing HasTransferStarted re-enables Back and resets the title. The progress
            // callback is reset to 0 for Side.Both.
            _AtLeastOneInstrumentDisconnected = false;
            AidsDisconnectedString = string.Empty;
            _HasTransferCompleted = false;
            HasTransferStarted = false;
            _UpdateProgress(0, Side.Both);
        }

        private void SetDisconnectedState()
        {
            // Mute is restored as soon as a disconnect is seen. The disconnected flag also makes
            // CanBeCanceled true during a started transfer.
            _AtLeastOneInstrumentDisconnected = true;
            RestorePreviousMuteState();
            AidsDisconnectedString = UITranslator.GetString(DeviceServices_DisconnectedAids);
        }

        /// <summary>
        /// The Can* properties, Title and IsWaitingForGoForwardNotification are computed from
        /// fields and raise nothing themselves, so each flag change is followed by a call here.
        /// </summary>
        private void RaisePropertyChangeNotifications()
        {
            RaisePropertyChanged(() => HasTransferStarted);
            RaisePropertyChanged(() => CanGoBack);
            RaisePropertyChanged(() => CanGoForward);
            RaisePropertyChanged(() => CanBeCanceled);
            RaisePropertyChanged(() => IsWaitingForGoForwardNotification);
            RaisePropertyChanged(() => Title);
        }

        #endregion
    }
}
