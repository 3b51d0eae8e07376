using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// Base for the accordion user-control screens. It keeps OK disabled until the instruments have
    /// been read, and it raises close events for OK and Cancel.
    /// </summary>
    public abstract class UserControlViewModelBase : AdjustmentFittingViewModel
    {
        private ICommand _OkCommand;
        private ICommand _CancelCommand;

        private bool _IsReadyForAdjustments;
        private bool _HaveAidsEverBeenReadCompleteEnough;

        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        public bool ShowingAsDialog { get; set; }

        public ICommand OkCommand
        {
            get
            {
                // Created lazily once, so fi_ReadCompleteStateChanged can cast it back to
                // DelegateCommand and fire CanExecuteChanged on the same instance.
                return _OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK, CanExecuteOk));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel));
            }
        }

        public bool IsReadyForAdjustments
        {
            get { return _IsReadyForAdjustments; }
            private set { SetProperty(ref _IsReadyForAdjustments, value, () => IsReadyForAdjustments); }
        }

        protected GetToolTip GetToolTip
        {
            get
            {
                return (GetToolTip)((adjustment, side) =>
                {
                    return adjustment.ToolTipTextBase;
                    
                });

            }
        }

        protected GetToolTip GetCustomSidedToolTip
        {
            get
            {
                return (GetToolTip)((adjustment, side) =>
                {
                    // The tooltip text gets a " {0}" placeholder added, which InjectSide then
                    // fills with the side name.
                    return (InjectSide(GetToolTip(adjustment, side) + " {0}", side));                    
                });

            }
        }

        protected GetToolTip InjectOnlyToolTip
        {
            get
            {
                return (GetToolTip)((adjustment, side) =>
                {
                    // This expects the base tooltip text to already contain its own {0}
                    // placeholder; extra format markers make string.Format throw.
                    return InjectSide(GetToolTip(adjustment, side), side);
                });

            }
        }

        /// <summary>
        /// Type indicating weather the circuits are compatible between ears on bluetooth fittings 
        /// </summary>
        public virtual bool CircuitsAreIncompatible { get; set; } 

        /// <summary>
        ///  Used to initialize the user control within the accordion
        /// </summary>
        [System.ComponentModel.Composition.Import("ShowSelfCheckAdjustment")]
        public bool IsOnUserControlSyncingScreen { get; set; }

        protected UserControlViewModelBase(IFittingViewModelContext context)
            : base(context)
        {
        }

        protected override void SetActive()
        {
            // Subscriptions must match the ones removed in SetInactive, over the same side set, or
            // handlers pile up.
            foreach (var side in new SideHelper(FeatureSupportedSide).SingleSideIterator)
            {
                this.GetInstrument(side).ReadCompleteStateChanged += fi_ReadCompleteStateChanged;
            }

            // Passing false means activating the screen never clears the undo stacks; only a later
            // read-complete change does.
            RefreshIsReadyForAdjustments(false);

            base.SetActive();
        }
        protected override void SetInactive()
        {
            foreach (var side in new SideHelper(FeatureSupportedSide).SingleSideIterator)
            {
                this.GetInstrument(side).ReadCompleteStateChanged -= fi_ReadCompleteStateChanged;
            }
            base.SetInactive();
        }

        protected virtual void UserControlSettingsViewModel_PositionChangeAttempted(object sender, EventArgs e)
        {
        }

        protected string InjectSide(string txt, Side side)
        {
            // Side.None inserts an empty string, which leaves a trailing space in the " {0}" form.
            // Otherwise the translated side name is used, lower-cased and trimmed.
            return string.Format(CultureInfo.InvariantCulture, txt, (side == Side.None) ? string.Empty : SideEnumTranslator.GetTranslatedAudiologySide(side).ToLower(CultureInfo.InvariantCulture).Trim());
        }

        private void ExecuteOK(object parameter)
        {
            if (ShowingAsDialog)
            {
                // Only in dialog mode is the undo transaction closed before closing.
                AcceptChanges();
            }

            FireCloseCommandExecuted(false);
        }

        private bool CanExecuteOk(object parameter)
        {
            // Latching: once both sides have been read enough to best-fit, OK stays enabled even
            // if the state changes back.
            if (false == _HaveAidsEverBeenReadCompleteEnough)
            {
                _HaveAidsEverBeenReadCompleteEnough = AreBothSidesReadCompleteEnough(state => state.CanBestFit);
            }
            return _HaveAidsEverBeenReadCompleteEnough;
        }

        public void AcceptChanges()
        {
            if (ShowingAsDialog)
            {
                // It ends an undo transaction only when shown as a dialog; otherwise it does
                // nothing.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        private void ExecuteCancel(object parameter)
        {
            FireCloseCommandExecuted(true);
        }

        private void FireCloseCommandExecuted(bool isCanceled)
        {
            if (null != CloseCommandExecuted)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        private void fi_ReadCompleteStateChanged(object sender, EventArgs e)
        {
            // This is an ugly hack...  The new design was supposed to have us firing dependency
            // notifications on the required same parameter only as it related to our adjustments
            // that need updating post read complete.  But the architecture was not set up to do
            // that and designing / implementing / testing for this is not worth pursuing for such
            // a small feature.   This cast "forces" the recalc of CanExecute by explictly
            // "knowing" about dependency on read complete state changes.  The core design was
            // ideal for an enum, but WPF can not currently handle an Enum as a property 
            // dependent upon.
            ((OkCommand as DelegateCommand)).FireCanExecuteChanged();

            // It only moves from not ready to ready; nothing here ever sets IsReadyForAdjustments
            // back to false.
            if (false == IsReadyForAdjustments)
            {
                RefreshIsReadyForAdjustments(true);
            } 
        }

        private void RefreshIsReadyForAdjustments(bool clearUndoStacksIfReady)
        {
            // Don't consider anything "ready for accessing settings" if we're refreshing the system on the sync screen.
            if (IsOnUserControlSyncingScreen)
            {
                // While the sync screen is showing, readiness is never set, even if both
                // instruments are ready.
                return;
            }
            if (AreBothSidesReadCompleteEnough(state => state.IsInstrumentReady))
            {
                IsReadyForAdjustments = true;
                if (clearUndoStacksIfReady)
                {
                    // Undo history recorded while the read was still in progress is dropped once
                    // the instruments become ready.
                    GlobalFittingData.Instance.UndoMgr.ClearStacks();
                }
            }
        }

        private bool AreBothSidesReadCompleteEnough(Func<ReadCompleteState, bool> isReadCompleteEnough)
        {
            var instrumentsAreReadCompleteEnough = true;
            foreach (var side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                var inst = GetInstrument(side);
                // Only instruments whose source is the Noah system are checked; the rest count as
                // read. With none to check, the result is true.
                if (inst.Source != FittingInstrumentSource.FromNoahSystem)
                {
                    continue;
                }
                if (false == isReadCompleteEnough(inst.ReadCompleteState))
                {
                    instrumentsAreReadCompleteEnough = false;
                }
            }
            return instrumentsAreReadCompleteEnough;
        }
    }
}
