/*
 * Models a dialog that switches a hearing aid lock code on or off for each ear. The constructor
 * gives each present device an Off/On adjustment. Live instruments get an enabled one that starts
 * from their lock service state and reports toggles to the change handler; other instruments get a
 * disabled one. SetActive opens an undo transaction. OK ends it, Cancel rolls it back, and
 * SetInactive rolls it back if neither ran first. Each toggle writes or clears the lock code on
 * the devices, and RefreshAdjustmentViewModels wraps the adjustment in the group shown by the
 * view.
 */
using System;
using System.ComponentModel.Composition;

using System.Windows.Input;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so each dialog keeps its own
    /// adjustments and transaction flag.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HearingAidLockCodeViewModel : AdjustmentFittingViewModel
    {
        #region Fields

        /// <summary>
        /// Sides with a device present, live or not, gathered with AddSide starting from Side.None.
        /// </summary>
        private readonly Side _FittingSide;
        /// <summary>
        /// Only the sides whose instrument source is Live, which are the ones given an enabled
        /// adjustment.
        /// </summary>
        private readonly Side _HearingAidLockCodeLiveSide;
        /// <summary>
        /// True from SetActive opening the undo transaction until OK or Cancel closes it;
        /// SetInactive reads it to decide whether to roll back.
        /// </summary>
        private bool _TransactionStillActive;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public HearingAidLockCodeViewModel(IFittingViewModelContext context, bool validCode)
            : base(context)
        {
            IsHearingAidLockCodeSupported = true;
            // Stored as given; nothing in this class checks it.
            ValidHearingAidLockCode = validCode;            

            var fittingSide = Side.None;
            var setSide = Side.None;

            // Set hearing aid lock code accesibility
            if (HasLeftDevice)
            {
                fittingSide = fittingSide.AddSide(Side.Left);
                if (context.LeftInstrument.Source == FittingInstrumentSource.Live)
                {
                    _HearingAidLockCodeAdjustment.SetValue(Side.Left,
                        new FittingAdjustment("LeftHearingAidLockCodeAdj", new[] { "Off", "On" }));
                    var leftLock = context.LeftInstrument.Instrument.GetInstrumentService<IInstrumentLockService>();
                    // The lock service's current state becomes the starting position, with index 0
                    // meaning "Off" and 1 meaning "On" in the label array.
                    _HearingAidLockCodeAdjustment.GetValue(Side.Left).Position = Convert.ToInt32(leftLock.GetSubscriptionEnabled());
                    // Only live sides subscribe, so toggles on a disabled adjustment never reach
                    // the handler.
                    _HearingAidLockCodeAdjustment.GetValue(Side.Left).PositionChangeAttempted
                        += HearingAidLockCodeViewModel_PositionChangeAttempted;
                    setSide = setSide.AddSide(Side.Left);
                }
                else
                {
                    // A non-live side still gets an adjustment object, so GetValue for that side
                    // returns something the view model factory can show as disabled.
                    _HearingAidLockCodeAdjustment.SetValue(Side.Left,
                        new DisabledFittingAdjustment("LeftHearingAidLockCodeAdj", new[] { "Off", "On" }));
                }
            }

            if (HasRightDevice)
            {
                fittingSide = fittingSide.AddSide(Side.Right);
                if (context.RightInstrument.Source == FittingInstrumentSource.Live)
                {
                    _HearingAidLockCodeAdjustment.SetValue(Side.Right,
                        new FittingAdjustment("RightHearingAidLockCodeAdj", new[] { "Off", "On" }));
                    var rightLock = context.RightInstrument.Instrument.GetInstrumentService<IInstrumentLockService>();
                    _HearingAidLockCodeAdjustment.GetValue(Side.Right).Position = Convert.ToInt32(rightLock.GetSubscriptionEnabled());
                    _HearingAidLockCodeAdjustment.GetValue(Side.Right).PositionChangeAttempted
                        += HearingAidLockCodeViewModel_PositionChangeAttempted;
                    setSide = setSide.AddSide(Side.Right);
                }
                else
                {
                    _HearingAidLockCodeAdjustment.SetValue(Side.Right, new DisabledFittingAdjustment("RightHearingAidLockCodeAdj", new[] { "Off", "On" }));
                }
            }
            _FittingSide = fittingSide;
            _HearingAidLockCodeLiveSide = setSide;

            // This must run after _FittingSide is assigned, because FittingSide reads that field.
            HearingAidLockCodeAdjustmentGroup =
                new BinauralBooleanAdjustmentContainerViewModel
                {
                    CurrentSide = FittingSide,
                    SupportedSide = SupportedSide
                };

            // The refresh code calls this delegate to pick the left or right adjustment by the
            // fitting instrument's side.
            GetHearingAidLockCodeAdjustment = fi =>
            {
                return _HearingAidLockCodeAdjustment.GetValue(fi.Side);
            };
        }

        #endregion

        #region Properties

        public bool IsHearingAidLockCodeSupported { get; private set; }

        public Side FittingSide
        {
            get { return _FittingSide; }
        }

        public Side HearingAidLockCodeLiveSide
        {
            get { return _HearingAidLockCodeLiveSide; }
        }

        public BinauralBooleanAdjustmentContainerViewModel HearingAidLockCodeAdjustmentGroup { get; private set; }

        public bool ValidHearingAidLockCode { get; set; }

        #endregion

        #region ICommand Implementations

        #region OkCommand

        private void ExecuteOK(object parameter)
        {
            bool lockEnabled = false;
            // Need if any of the hearing instruments in the case have the hearing aid lock code enabled.
            foreach (var side in FeatureSupportedSide.GetSingleSideIterator())
            {
                // Position 1 is "On", so one enabled side is enough to choose the enabling undo
                // text.
                if (_HearingAidLockCodeAdjustment.GetValue(side).Position == 1)
                {
                    lockEnabled = true;
                }
            }

            if (lockEnabled)
            {
                // Closes the transaction opened in SetActive, labelled by whether the lock ended
                // up enabled.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(FeatureSupportedSide, UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_HearingAidLockCodeUndoDetails));
            }
            else
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(FeatureSupportedSide, UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_HearingAidLockCodeUndoDetailsDisable));
            }
            // Cleared so SetInactive does not roll back a transaction that has already been ended.
            _TransactionStillActive = false;

            // False reports the dialog as closed without cancelling.
            FireCloseCommandExecuted(false);
        }

        ICommand _OkCommand;

        public ICommand OkCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return (_OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK)));
            }
        }

        #endregion //OkCommand

        #region CancelCommand

        private void ExecuteCancel(object parameter)
        {
            // Discards the undo transaction opened in SetActive.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
            _TransactionStillActive = false;

            // True tells listeners that the dialog was cancelled.
            FireCloseCommandExecuted(true);
        }

        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return (_CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel)));
            }
        }

        #endregion //CancelCommand

        #endregion //ICommand Implementations

        #region Events and Firing Event Code

        /// <summary>
        /// Raised when a command that closes the view runs.
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        private void FireCloseCommandExecuted(bool isCanceled)
        {
            // Does nothing when no handler is attached.
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        #endregion

        #region Adjustment Setup

        public BinauralBooleanAdjustmentCompositeViewModel _HearingAidLockCode;
        private readonly GetAdjustment GetHearingAidLockCodeAdjustment;
        /// <summary>
        /// Slot for each side's adjustment. A slot stays null when no device is present on that
        /// side.
        /// </summary>
        public GenericPair<IFittingAdjustment> _HearingAidLockCodeAdjustment = new GenericPair<IFittingAdjustment>(null, null);

        #endregion //Adjustment Setup

        protected override void SetActive()
        {
            base.SetActive();

            // Create an Undo Transaction
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_HearingAidLockCodeUndoDetailsSetup), FeatureSupportedSide);
            // Tells SetInactive that a transaction is open.
            _TransactionStillActive = true;
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Rolls back only when neither OK nor Cancel has closed the transaction, for example
            // when the view is left some other way.
            if (_TransactionStillActive)
            {
                // UndoTransactionRollBack command has not been called, we will call rollback here
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
            }
        }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // The previous view model goes in with a new factory, and the result replaces the
            // field, which the group below then shows.
            _HearingAidLockCode = RefreshAdjustmentViewModel(
                _HearingAidLockCode,
                new BooleanAdjustmentViewModelFactory() { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_HearingAidLockCode), GetToolTip = (adj, side) => UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_HearingAidLockCodeToolTip) },
                GetHearingAidLockCodeAdjustment);

            HearingAidLockCodeAdjustmentGroup.BooleanAdjustments = new BinauralBooleanAdjustmentCompositeViewModel[]
            {
                _HearingAidLockCode
            };

            // Set again after BooleanAdjustments is replaced, so the group keeps the sides that
            // have a device.
            HearingAidLockCodeAdjustmentGroup.CurrentSide = FittingSide;
        }

        void HearingAidLockCodeViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // NewPosition 1 becomes true, meaning the lock was switched on.
            DataTracking.TrackData.TrackHearingAidLockCodeChecked(Convert.ToBoolean(e.NewPosition));

            // The lock code value comes from the general tab user preferences.
            GeneralTabUserPreferencesFacade upf = new GeneralTabUserPreferencesFacade();
            
            // Each present device is updated on any toggle, whichever side's adjustment raised it,
            // so one toggle writes both ears.
            if (HasLeftDevice)
            {
                var leftLock = _LeftFI.Instrument.GetInstrumentService<IInstrumentLockService>();
                if (Convert.ToBoolean(e.NewPosition) && _LeftFI.Source == FittingInstrumentSource.Live)
                {
                    // The stored code is parsed with the invariant culture, so "1234" becomes 1234
                    // whatever the UI culture is.
                    leftLock.SetLockCode(Convert.ToInt32(upf.HearingAidLockCode, CultureInfo.InvariantCulture));
                }
                else
                {
                    // Reached when the new position is off or this instrument is not live.
                    leftLock.ClearLockCode();
                }                
            }

            if (HasRightDevice)
            {
                var rightLock = _RightFI.Instrument.GetInstrumentService<IInstrumentLockService>();
                if (Convert.ToBoolean(e.NewPosition) && _RightFI.Source == FittingInstrumentSource.Live)
                {
                    rightLock.SetLockCode(Convert.ToInt32(upf.HearingAidLockCode, CultureInfo.InvariantCulture));
                }
                else
                {
                    rightLock.ClearLockCode();
                }
            }            
        }
    }
}
