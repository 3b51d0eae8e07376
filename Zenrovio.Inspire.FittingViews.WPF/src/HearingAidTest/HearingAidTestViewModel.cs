/*
 * Drives the hearing aid test screen, where full-on gain, user gain and reference test gain are
 * switched on or off per ear. The three bool properties read the shared BinauralHearingAidTestMode
 * for the current side and write through SetGain. SetGain updates that mode, has TestModeViewModel
 * enter or exit the instrument test mode, and then raises change notifications for every derived
 * property. Activation attaches the memory-change handler and suspends undo tracking; deactivation
 * reverses both and switches all three modes off.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HearingAidTestViewModel : AdjustmentFittingViewModel, IDisposable
    {
        /// <summary>
        /// Set from outside through SetPerformAutoCenterAllSides and may stay null, so it is
        /// checked before each call.
        /// </summary>
        private Action PerformAutoCenterAllSides;

		[ImportingConstructor]
        public HearingAidTestViewModel(IFittingViewModelContext context) : base(context)
        {
            // Both ears start in Default, so no test mode is active until a property is set.
            Mode = new BinauralHearingAidTestMode(HearingAidTestMode.Default, SupportedSide);

            // Clearing each flag goes through SetGain and so exits that test mode. The command is
            // enabled only while some mode is active on the current side, and RefreshModeStates
            // re-evaluates this.
            ReturnToUserSettingsCommand = new DelegateCommand(o =>
            {
                TestModeViewModel.ReturnToUserSettings(CurrentSide);
                IsFullOnGain = false;
                IsUserGain = false;
                IsReferenceTestGain = false;
            }, o => IsFullOnGain || IsUserGain || IsReferenceTestGain);

        }

        /// <summary>
        /// Acts only in a binaural view where one ear is in user gain and the other in full-on or
        /// reference test gain, since each ear holds one mode. It then narrows the view to the user
        /// gain ear: a left ear in full-on or reference test gain selects Right, and any other case
        /// selects Left.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            if (CurrentSide != Side.Binaural || !IsUserGain)
            {
                return;
            }

            if (!(IsFullOnGain || IsReferenceTestGain))
            {
                return;
            }

            var tempSide = Mode.GetMode(Side.Left);

            switch (tempSide)
            {
                case HearingAidTestMode.FullOnGain:
                case HearingAidTestMode.ReferenceTestGain:
                    CurrentSide = Side.Right;
                    break;
                default:
                    CurrentSide = Side.Left;
                    break;
            }
        }

        [Import]
        public ReferenceTestGainViewModel ReferenceTestGainViewModel { get; private set; }

        [Import]
        public EnvironmentManagerViewModel EnvironmentManagerViewModel { get; private set; }

        [Import]
        public TestModeViewModel TestModeViewModel { get; private set; }

        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

        public void Dispose()
        {
            ReferenceTestGainViewModel?.Dispose();
        }

        #region Commands
        public ICommand ReturnToUserSettingsCommand { get; private set; }
        #endregion

        private bool _usesLegacyMainGraphDecorator;
        public bool UsesLegacyMainGraphDecorator
        {
            get => _usesLegacyMainGraphDecorator;
            set => SetProperty(ref _usesLegacyMainGraphDecorator, value, () => UsesLegacyMainGraphDecorator);
        }

        #region Mode properties
        /// <summary>
        /// True when the current side is binaural and the two ears hold different non-Default
        /// modes.
        /// </summary>
        public bool IsMixedView => Mode.GetMode(CurrentSide) == HearingAidTestMode.Mixed;

        public bool IsFullOnGain
        {
            get
            {
                return Mode.ContainsMode(HearingAidTestMode.FullOnGain, CurrentSide);
            }
            set
            {
                SetFullOnGain(value, CurrentSide);
            }
        }

        public bool IsUserGain
        {
            get
            {
                return Mode.ContainsMode(HearingAidTestMode.UserGain, CurrentSide);
            }
            set
            {
                SetUserGain(value, CurrentSide);
            }
        }

        /// <summary>
        /// Reads the left ear alone, whatever the current side.
        /// </summary>
        public bool IsUserGainLeft
        {
            get
            {
                return Mode.GetMode(Side.Left) == HearingAidTestMode.UserGain;
            }
        }

        public bool IsUserGainRight
        {
            get
            {
                return Mode.GetMode(Side.Right) == HearingAidTestMode.UserGain;
            }
        }

        public bool IsReferenceTestGain
        {
            get
            {
                return Mode.ContainsMode(HearingAidTestMode.ReferenceTestGain, CurrentSide);
            }
            set
            {
                SetReferenceTestGain(value, CurrentSide);
            }
        }

        public BinauralHearingAidTestMode Mode { get; private set; }
        #endregion
        #region Public methods
        public void SetMemoryStateOverride(Action<Side, bool, bool> function)
        {
            TestModeViewModel.SetOverrideEnabledStateOfAllMemoryButtons = function;
        }

        public void SetPerformAutoCenterAllSides(Action function)
        {
            PerformAutoCenterAllSides = function;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The work here is grouped in one binaural event transaction. The auto-center callback is
        /// queued at Background priority, so it runs after the transaction is disposed and after
        /// higher-priority dispatcher work has been processed.
        /// </summary>
        private void EnterTestMode(TestMode mode)
        {
            using (var transaction = AppController.Instance.SessionController.FittingController.Model.FittingDataManager.CreateBinauralEventTransaction(string.Empty))
            {
                TrackData.HearingAidTestClicked(mode.ToString());
                TestModeViewModel.EnterTestMode(CurrentSide, mode);
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        if (PerformAutoCenterAllSides != null)
                        {
                            PerformAutoCenterAllSides();
                        }
                    }), DispatcherPriority.Background);
            }
        }

        private void ExitTestMode(TestMode mode)
        {
            TestModeViewModel.ExitTestMode(CurrentSide, mode, true);
        }

        /// <summary>
        /// Every property raised here is computed on read from Mode and CurrentSide, so each needs
        /// an explicit notification. This step also re-queries the command's CanExecute and
        /// notifies the environment manager.
        /// </summary>
        private void RefreshModeStates()
        {
            RaisePropertyChanged(() => Mode);
            RaisePropertyChanged(() => IsFullOnGain);
            RaisePropertyChanged(() => IsUserGain);
            RaisePropertyChanged(() => IsUserGainLeft);
            RaisePropertyChanged(() => IsUserGainRight);
            RaisePropertyChanged(() => IsReferenceTestGain);
            RaisePropertyChanged(() => IsMixedView);
            (ReturnToUserSettingsCommand as DelegateCommand).FireCanExecuteChanged();
            EnvironmentManagerViewModel.OnTestModeChanged();
        }

        private void SetFullOnGain(bool value, Side side)
        {
            SetGain(value, side, HearingAidTestMode.FullOnGain);
        }

        private void SetUserGain(bool value, Side side)
        {
            SetGain(value, side, HearingAidTestMode.UserGain);
        }

        /// <summary>
        /// Reference test gain is refreshed after it is entered, and its compression map is reset
        /// to OneToOne before it is removed.
        /// </summary>
        private void SetReferenceTestGain(bool value, Side side)
        {
            Action postSetAction = ReferenceTestGainViewModel.RefreshRTG;
            Action preUnsetAction = delegate { ReferenceTestGainViewModel.SetCompressionMap(ReferenceGainCompression.OneToOne); };
            SetGain(value, side, HearingAidTestMode.ReferenceTestGain, postSetAction, preUnsetAction);
        }

        /// <summary>
        /// Shows a blocking cursor for the whole switch and restores it in finally, even when
        /// ToTestMode throws for a mode without a TestMode. Mode is set before entering, and
        /// postSetAction runs after entry. On exit, preUnsetAction runs before the mode is removed.
        /// RefreshModeStates is skipped if anything throws.
        /// </summary>
        private void SetGain(bool value, Side side, HearingAidTestMode hearingAidTestMode, Action postSetAction = null, Action preUnsetAction = null)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.BlockingProcess);
                // The preset is reset on every switch, whether turning on or off.
                ReferenceTestGainViewModel.ResetPreset();
                if (value)
                {
                    Mode.SetMode(side, hearingAidTestMode);
                    EnterTestMode(hearingAidTestMode.ToTestMode());

                    if (postSetAction != null)
                    {
                        postSetAction();
                    }
                }
                else
                {
                    if (preUnsetAction != null)
                    {
                        preUnsetAction();
                    }
                    Mode.RemoveMode(side, hearingAidTestMode);
                    ExitTestMode(hearingAidTestMode.ToTestMode());
                }
                RefreshModeStates();
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.BlockingProcess);
            }
        }
        #endregion
        #region Base class overrides
        /// <summary>
        /// While the view is active, undo ignores all transactions and memory changes are handled;
        /// SetInactive reverses both.
        /// </summary>
        protected override void SetActive()
        {
            ReferenceTestGainViewModel.IsActive = true;
            TestModeViewModel.IsActive = true;
            GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            base.SetActive();
        }

        /// <summary>
        /// The handler is detached before the modes are switched off. All three modes are cleared
        /// for SupportedSide rather than for the current side.
        /// </summary>
        protected override void SetInactive()
        {
            ReferenceTestGainViewModel.IsActive = false;
            TestModeViewModel.IsActive = false;
            GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            SetReferenceTestGain(false, SupportedSide);
            SetUserGain(false, SupportedSide);
            SetFullOnGain(false, SupportedSide);
            base.SetInactive();
        }

        /// <summary>
        /// Every mode property depends on CurrentSide, so all of them are re-raised after a side
        /// change.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            RefreshModeStates();
        }
        #endregion
    }
}
