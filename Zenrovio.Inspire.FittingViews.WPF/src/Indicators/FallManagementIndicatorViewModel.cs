/*
 * Tracks whether fall management is currently on and exposes that to the view. The model fixes one
 * of two modes at construction: manual alert, read from the instrument's user-control manager, or
 * automatic fall detection, read from an adjustment's position. SetActive subscribes to
 * change-attempt events on the adjustment that matches the mode, for each side, and then refreshes
 * the state. SetInactive removes the same handlers, so calls to the two must pair up or handlers
 * stack. Two lazily created commands let the view record the chosen phone type and open a
 * phone-choice popup.
 */
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class FallManagementIndicatorViewModel : CompositeIndicatorViewModel
    {
        private bool mIsPhoneiOS;
        private bool mShowCellPhoneChoicePopup;
        private bool mIsFeatureCurrentlyEnabled;
        private ICommand mChoosePhoneCommand;
        private ICommand mShowCellPhoneChoicePopupCommand;

        public FallManagementIndicatorViewModel(FallManagementIndicatorModel model,
            IGenerateToneSequenceProvider generateToneSequenceProvider, IFittingViewModelContext context)
            : base(model, generateToneSequenceProvider, context)
        {
            // IsManualAlert has only a getter, so SetActive and SetInactive always choose the same
            // adjustment to hook and unhook.
            this.IsManualAlert = model.IsManualAlert;
        }

        public bool IsManualAlert { get; }

        public bool IsPhoneiOS
        {
            get { return this.mIsPhoneiOS; }
            set { this.SetProperty(ref this.mIsPhoneiOS, value, nameof(this.IsPhoneiOS)); }
        }

        public bool ShowCellPhoneChoicePopup
        {
            get { return this.mShowCellPhoneChoicePopup; }
            set { base.SetProperty<bool>(ref this.mShowCellPhoneChoicePopup, value, () => this.ShowCellPhoneChoicePopup); }
        }

        public bool IsFeatureCurrentlyEnabled
        {
            get { return this.mIsFeatureCurrentlyEnabled; }
            set { base.SetProperty<bool>(ref this.mIsFeatureCurrentlyEnabled, value, () => this.IsFeatureCurrentlyEnabled); }
        }

        public ICommand ChoosePhoneCommand
        {
            // The command is created on first read and cached, and the bool parameter from the
            // view becomes IsPhoneiOS.
            get => this.mChoosePhoneCommand ?? (this.mChoosePhoneCommand = new DelegateCommand<bool>(param =>
                       {
                           this.IsPhoneiOS = param;
                       }));
        }

        public ICommand ShowCellPhoneChoicePopupCommand
        {
            // Cached like ChoosePhoneCommand, this command ignores its parameter and only sets the
            // popup flag to true.
            get => this.mShowCellPhoneChoicePopupCommand ??
                   (this.mShowCellPhoneChoicePopupCommand = new DelegateCommand(param => this.ShowCellPhoneChoicePopup = true));
        }

        protected override void SetActive()
        {
            // Base activation runs before the handlers are attached.
            base.SetActive();

            // hook all of our property changed presentation events
            foreach (var side in SupportedSide.GetSingleSideIterator())
            {
                var instrument = GetInstrument(side).Instrument;

                if (this.IsManualAlert)
                {
                    // A side may lack the adjustment, and the null check skips it. The cast
                    // assumes that an adjustment which is present implements IPositionAdjustment.
                    if (instrument.Adjustments["GestureExtendedPress"] != null)
                    {
                        ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"])
                            .PositionChangeAttempted +=
                            this.GestureExtendedPress_PositionChangeAttempted;
                    }
                }
                else
                {
                    if (instrument.Adjustments["FallDetectionEnabled"] != null)
                    {
                        ((IPositionAdjustment)instrument.Adjustments["FallDetectionEnabled"])
                            .PositionChangeAttempted +=
                            this.FallDetectionEnabled_PositionChangeAttempted;
                    }
                }
            }

            // Refresh the state of the view
            this.RefreshIsFeatureCurrentlyEnabled();
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // unhook all of our property changed presentation events
            foreach (var side in SupportedSide.GetSingleSideIterator())
            {
                var instrument = GetInstrument(side).Instrument;

                if (this.IsManualAlert)
                {
                    // Mirrors SetActive, so the same adjustment is detached for the same mode.
                    if (instrument.Adjustments["GestureExtendedPress"] != null)
                    {
                        ((IPositionAdjustment)instrument.Adjustments["GestureExtendedPress"])
                            .PositionChangeAttempted -=
                            this.GestureExtendedPress_PositionChangeAttempted;
                    }
                }
                else
                {
                    if (instrument.Adjustments["FallDetectionEnabled"] != null)
                    {
                        ((IPositionAdjustment)instrument.Adjustments["FallDetectionEnabled"])
                            .PositionChangeAttempted -=
                            this.FallDetectionEnabled_PositionChangeAttempted;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes on any attempted change, whichever side raised it. The refresh reads the
        /// current fitting instrument, not the sender.
        /// </summary>
        private void GestureExtendedPress_PositionChangeAttempted(object sender,
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RefreshIsFeatureCurrentlyEnabled();
        }

        private void FallDetectionEnabled_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RefreshIsFeatureCurrentlyEnabled();
        }

        private void RefreshIsFeatureCurrentlyEnabled()
        {
            // Example: in automatic mode with the adjustment at position 1, the flag becomes true.
            // At position 0 it becomes false.
            this.IsFeatureCurrentlyEnabled = this.IsManualAlert ? this.IsManualAlertAssignedToAUserControl : this.IsAutomaticFallDetectionEnabled;
        }

        private bool IsManualAlertAssignedToAUserControl
            => this.GetACurrentFittingInstrument().Instrument.UserControlManager.IsManualAlertEnabled;

        private bool IsAutomaticFallDetectionEnabled
        {
            get
            {
                // If the adjustment is missing, the cast gives null and ?. yields null. Null == 1
                // is false, so a missing adjustment reads as disabled.
                var selectedNode = ((IPositionAdjustment)this.GetACurrentFittingInstrument().Instrument.Adjustments["FallDetectionEnabled"])?.Position;

                return selectedNode == 1; // On
            }
        }

        /// <summary>
        /// An indicator counts only if its type is in the requested set, it supports a memory type
        /// on at least one ear, its enabling adjustment is selected on some side of CurrentSide,
        /// and it exists on CurrentSide. Example: a matching indicator whose enabling adjustment is
        /// unselected on every side yields false.
        /// </summary>
        protected override bool AnyIndicatorIs(params IndicatorPresentationType[] presentationTypesToLookFor)
        {
            return this.IndividualIndicators.Any(indicator =>
            {
                if (indicator.IndicatorType != null &&
                    presentationTypesToLookFor.Contains(indicator.IndicatorType.Value))
                {
                    if (indicator.IsRightMemoryTypeSupported || indicator.IsLeftMemoryTypeSupported)
                    {
                        // ?? false treats a side without the adjustment as not selected.
                        if (CurrentSide.GetSingleSideIterator().Any(side => indicator.EnabledAdjustment.GetAdjustment(side)?.IsSelected ?? false))
                        {
                            return indicator.ExistsOnSide(this.CurrentSide);
                        }
                    }
                }

                return false;
            });
        }
    }
}
