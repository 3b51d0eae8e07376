/*
 * Turns a binaural option adjustment view model into a list of RemoteControlOption entries, one
 * for each available choice except SE. It then keeps that list behaving as a single selection.
 * When an option becomes selected, the others are cleared, the matching adjustment choice is
 * written back to the active adjustment, and SelectionChanged is raised. Reset reselects the
 * default Advanced option through the same path, and Dispose detaches the handlers attached to
 * each option.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class RemoteControlOptionsViewModel : PropertyChangedViewModel, IDisposable
    {
        private const string BASIC_FILENAME = "RCBasic.png";
        private const string ADVANCED_FILENAME = "RCAdvanced.png";
        private BinauralOptionAdjustmentCompositeViewModel _adjustmentViewModel;
        private RemoteControlOption _defaultOption;
        private ObservableCollection<RemoteControlOption> _Choices;

        public event EventHandler SelectionChanged;

        public RemoteControlOptionsViewModel(BinauralOptionAdjustmentCompositeViewModel remoteControlOptionsVM)
        {
            _adjustmentViewModel = remoteControlOptionsVM;
            Choices = new ObservableCollection<RemoteControlOption>();

            // SE never gets its own option; when SE is the current choice, it is shown by marking
            // the Basic options as selected.
            foreach (IOptionAdjustmentChoice option in _adjustmentViewModel.ActiveAdjustment.AvailableChoices.Where(x => (OptionChoiceID)x.ID != OptionChoiceID.SE))
            {
                // Because SE is filtered out above, in practice PRO maps to Basic and every other
                // choice ID maps to Advanced.
                RemoteControlType type = ((OptionChoiceID)option.ID == OptionChoiceID.PRO || (OptionChoiceID)option.ID == OptionChoiceID.SE) ?
                    RemoteControlType.Basic :
                    RemoteControlType.Advanced;

                RemoteControlOption newChoice = new RemoteControlOption(
                    option.ID,
                    type,
                    option.Name,
                    option.ToolTip,
                    type == RemoteControlType.Basic ? BASIC_FILENAME : ADVANCED_FILENAME);

                // IsSelected is set before the handler is attached, so these initial values
                // neither clear other options nor write back to the adjustment. For example, if
                // the adjustment currently holds SE, the PRO option starts selected.
                newChoice.IsSelected = (_adjustmentViewModel.ActiveAdjustment.SelectedChoice.ID == newChoice.ID)
                    || (((OptionChoiceID)_adjustmentViewModel.ActiveAdjustment.SelectedChoice.ID == OptionChoiceID.SE) && (newChoice.Type == RemoteControlType.Basic));
                newChoice.SelectionChanged += RemoteOption_SelectionChanged;
                Choices.Add(newChoice);
            }

            // The default is the first Advanced option in list order, and Reset reselects it.
            _defaultOption = Choices.FirstOrDefault(x => x.Type == RemoteControlType.Advanced);
            // This notifies bound views of the initial selection worked out in the loop.
            RaisePropertyChanged(() => SelectedChoice);
        }

        /// <summary>
        /// Only a change to true is acted on. Clearing the other options below re-enters this
        /// handler for each of them, but they are now false, so those calls do nothing.
        /// </summary>
        private void RemoteOption_SelectionChanged(object sender, EventArgs e)
        {
            RemoteControlOption selectedOption = sender as RemoteControlOption;
            if (selectedOption.IsSelected == true)
            {
                foreach (RemoteControlOption choice in Choices)
                {
                    // Every option other than the selected one is cleared, which keeps one
                    // choice active.
                    if (choice != selectedOption)
                    {
                        choice.IsSelected = false;
                    }
                }
                // The option ID is used to find the matching adjustment choice, which becomes the
                // adjustment's selected choice.
                _adjustmentViewModel.ActiveAdjustment.SelectedChoice = _adjustmentViewModel.ActiveAdjustment.AvailableChoices.First(x => x.ID == selectedOption.ID);
                RaisePropertyChanged(() => SelectedChoice);
                OnSelectionChanged();
            }
        }

        public ObservableCollection<RemoteControlOption> Choices
        {
            get { return _Choices; }
            set { SetProperty(ref _Choices, value, () => Choices); }
        }

        public bool IsEnabled
        {
            // This reads straight through to the active adjustment, so it raises no change
            // notification of its own.
            get { return _adjustmentViewModel.ActiveAdjustment.IsEnabled; }
        }

        public RemoteControlOption SelectedChoice
        {
            // SelectedChoice is derived from the options on each read and returns null when none
            // is selected.
            get { return Choices.FirstOrDefault(x => x.IsSelected == true); }
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, new EventArgs());
        }

        public void Dispose()
        {
            // Detaching the handlers means later changes to IsSelected on these options no longer
            // clear siblings or update the adjustment.
            foreach (RemoteControlOption option in Choices)
            {
                option.SelectionChanged -= RemoteOption_SelectionChanged;
            }
        }

        public void Reset()
        {
            // Setting IsSelected runs RemoteOption_SelectionChanged, which clears the other
            // options, writes the default choice to the adjustment and raises SelectionChanged.
            _defaultOption.IsSelected = true;
        }
    }
}
