using System;
using System.Linq;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Both-ear choice whose state is derived from the mediator and from the right and left
    /// single-side choices it observes.
    /// </summary>
    public class BinauralOptionAdjustmentChoice : OptionAdjustmentChoice
    {
        #region Fields
        private GenericPair<OptionAdjustmentChoice> _SingleSideChoices = new GenericPair<OptionAdjustmentChoice>(null, null);
        private GenericPair<PropertyObserver<OptionAdjustmentChoice>> _Observers = new GenericPair<PropertyObserver<OptionAdjustmentChoice>>(null, null);
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the selected for this specific option adjustment choice
        /// </summary>
        public override Side SelectedSide
        {
            get
            {
                //Determine whether doing 'and' or 'or' for the sides making up the Binaural sides
                //Example: If the app is in 'and' mode and the option is selected in the left but not the right need to show the choice as not selected.
                SideHelper helper = new SideHelper();
                // Each single side reported selected is collected, so the result is the helper's
                // combined side, for example Binaural when both are selected.
                foreach (Side side in Side.GetSingleSideIterator())
                {
                    if (OptionAdjustmentMediator.IsSelected(side, ID))
                    {
                        helper.Add(side);
                    }
                }
                return helper.Side;
            }
            set
            {
                //This value is used as the actual selection for the underlying single side sides so binaural should not be used for applying setting selections
                Func<bool> oldBina = OptionAdjustmentMediator.ApplyChangesBinaurally;
                // Binaural application is switched off for the call so that setting one side does
                // not copy onto the other; the previous delegate is put back afterwards. An
                // exception from SetSelected would leave it switched off.
                OptionAdjustmentMediator.ApplyChangesBinaurally = () => false;

                OptionAdjustmentMediator.SetSelected(value, ID);

                OptionAdjustmentMediator.ApplyChangesBinaurally = oldBina; //restore prior value

                RaisePropertyChanged(() => SelectedSide);
            }
        }

        /// <summary>
        /// Gets or sets the option being previewed for this specific option adjustment choice
        /// </summary>
        public override Side SidePreviewed
        {
            get
            {
                return OptionAdjustmentMediator.SelectionPreviewedSide;
            }
            set
            {     
                //This value is used as the actual selection for the underlying single side sides so binaural should not be used for applying setting selections
                Func<bool> oldBina = OptionAdjustmentMediator.ApplyChangesBinaurally;
                OptionAdjustmentMediator.ApplyChangesBinaurally = () => false;

                // Any other Side value changes no preview but still raises the notification.
                switch (value)
                {
                    case Side.Binaural:
                        OptionAdjustmentMediator.SetSelectionPreviewed(value, ID, true);
                        break;

                    //Specific single side to preview.
                    case Side.Right:
                    case Side.Left:
                        OptionAdjustmentMediator.SetSelectionPreviewed(value, ID, true);
                        // Previewing one side clears the preview on the opposite side so that only
                        // one side is previewed.
                        OptionAdjustmentMediator.SetSelectionPreviewed(value.OtherSide(), ID, false);
                        break;

                    //Remove the preview on the Binaural Levels (which is needed to clear before setting each non-binaural value)
                    case Side.None:
                        OptionAdjustmentMediator.SetSelectionPreviewed(Side.Binaural, ID, false);
                        break;
                }

                OptionAdjustmentMediator.ApplyChangesBinaurally = oldBina; //restore prior value

                RaisePropertyChanged(() => SidePreviewed);
            }
        }

        internal OptionAdjustmentChoice RightChoice
        {
            get
            {
                return _SingleSideChoices.GetValue(Side.Right);
            }
            set
            {
                BindToSingleSideChoice(Side.Right, value);
            }
        }

        internal OptionAdjustmentChoice LeftChoice
        {
            get
            {
                return _SingleSideChoices.GetValue(Side.Left);
            }
            set
            {
                BindToSingleSideChoice(Side.Left, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Handlers on the old choice are removed before the new one is observed, so a replaced
        /// choice stops raising notifications here. Passing null just unbinds that side.
        /// </summary>
        private void BindToSingleSideChoice(Side side, OptionAdjustmentChoice newChoice)
        {
            //Unregister the current option adjustment choice
            if (_Observers.GetValue(side) != null)
            {
                _Observers.GetValue(side).
                    UnregisterHandler(c => c.SelectedSide).
                    UnregisterHandler(c => c.IsSelected).
                    UnregisterHandler(c => c.IsEnabled).
                    UnregisterHandler(c => c.IsSelectionPreviewed);
            }

            //Bind and watch the new choice
            if (newChoice != null)
            {
                _Observers.SetValue(side, new PropertyObserver<OptionAdjustmentChoice>(newChoice).
                    RegisterHandler(c => c.SelectedSide, c => RaisePropertyChanged(() => SelectedSide)).
                    RegisterHandler(c => c.IsSelected, c => { RefreshIsSelected(); RaisePropertyChanged(() => IsSelected); }).
                    RegisterHandler(c => c.IsEnabled, c => RefreshChoiceEnabled()).
                    RegisterHandler(c => c.IsSelectionPreviewed, c => RaisePropertyChanged(() => SidePreviewed)));
            }

            //Take the choice
            _SingleSideChoices.SetValue(side, newChoice);

            //Update properties since our binding has changed
            RefreshChoiceEnabled();
            // Enabled and selected state are recomputed because either side may have changed.
            RefreshIsSelected();
        }

        /// <summary>
        /// Updates the choice enabled
        /// </summary>
        private void RefreshChoiceEnabled()
        {
            bool enabled = false;
            // Enabled when at least one bound side is enabled; with no sides bound it stays false.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                if (_SingleSideChoices.GetValue(side) != null)
                {
                    enabled |= _SingleSideChoices.GetValue(side).IsEnabled;
                }
            }
            IsEnabled = enabled;
        }
        #endregion

        #region Tooltips
        /// <summary>
        /// On the settings page there is one list of options (comfort, hf boost, locationcontrol)
        /// When binaural, the tooltip for the option is different for binaural mode, so choices need to be able to give a binaural tooltip.
        /// When the user switches between single side mode and binaural mode, the tooltip will be updated. The user could see the tooltips quickly changing on the screen.
        /// This is just like a hybrid of the BooleanAdjustmentMediator, if the two concepts are the same.
        /// </summary>
        private string _customBinauralTooltip;

        /// <summary>
        /// Called when the options page has the concept of a boolean option having binaural and single side variants
        /// but expects just one tooltip from the VM for the option. This also produces a property change notification on the tooltip.
        /// </summary>
        /// <param name="tt"></param>
        public void SetCustomBinauralTooltip(string tt)
        {
            _customBinauralTooltip = tt;
            RaisePropertyChanged(() => ToolTip);
        }

        /// <summary>
        /// This overriden property will provide back custom tooltip information if that information has been provided. Otherwise, it continues
        /// with standard tooltip behavior outlined in the base implementation.
        /// </summary>
        public override string ToolTip
        {
            get
            {
                // A null or empty custom tooltip falls back to the base tooltip.
                if (string.IsNullOrEmpty(_customBinauralTooltip))
                {
                    return base.ToolTip;
                }
                return _customBinauralTooltip;
            }
        }

        #endregion
    }
}
