using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization
{
    /// <summary>
    /// Details of an auto acclimatization starting level button
    /// </summary>
    public class AutoAccButtonViewModel : PropertyChangedViewModel
    {
        #region Private Members

        private AutoAcclimatizationViewModel _autoAcclimatizationViewModel = null;
        private Side _side;
        private int _startLevel = 0;
        private AutoAccButtonViewModel _otherSideVm = null;

        private bool _isPreviewed;
        private DelegateCommand _command = null;

        #endregion Private Members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public AutoAccButtonViewModel(AutoAcclimatizationViewModel parent, Side side, int startLevel)
        {
            ParentViewModel = parent;
            Side = side;
            StartLevel = startLevel;
        }
        #endregion Constructor

        /// <summary>
        /// Fire PropertyChanged events on all readonly bindings.
        /// Called by the AutoAcclimatizationViewModel on its Progression Stage changed
        /// </summary>
        public void FirePropertyChangedEvents()
        {
            // These properties are computed from the parent's feature state and have no setters,
            // so they only refresh when raised here.
            this.RaisePropertyChanged(() => this.IsEnabled);
            this.RaisePropertyChanged(() => this.IsSelected);
            this.RaisePropertyChanged(() => this.HasStartMarker);
            // Re-evaluates the Disabled-state check after a stage change.
            Command.FireCanExecuteChanged();
        }
        #region Public Properties
        /// <summary>
        /// Viewmodel this is attached to
        /// </summary>
        public AutoAcclimatizationViewModel ParentViewModel
        {
            get => _autoAcclimatizationViewModel;
            set
            {
                _autoAcclimatizationViewModel = value;
                RaisePropertyChanged(() => ParentViewModel);
            }
        }
        /// <summary>
        /// Side this AutoAccButton represents
        /// </summary>
        public Side Side
        {
            get => _side;
            set
            {
                _side = value;
                RaisePropertyChanged(() => this.Side);
            }
        }
        /// <summary>
        /// Starting point
        /// </summary>
        public int StartLevel
        {
            get => _startLevel;
            set
            {
                _startLevel = value;
                RaisePropertyChanged(() => this.StartLevel);
            }
        }

        /// <summary>
        /// Link to other side in a bilateral view
        /// </summary>
        public AutoAccButtonViewModel OtherSideVM
        {
            get => _otherSideVm;
            set
            {
                _otherSideVm = value;
                RaisePropertyChanged(() => this.OtherSideVM);
            }
        }

        /// <summary>
        /// Is the button enabled to be clicked
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // A side without a feature, such as an ear with no device, disables the button
                // instead of throwing on the lookup below.
                if (ParentViewModel.GetAAFeatureForSide(Side) is null)
                {
                    return false;
                }

                return ParentViewModel.GetAAFeatureForSide(Side).IsAutoAcclimatizationOn &&
                    ParentViewModel.CurrentSide.IsSideIncluded(Side);
            }
        }

        /// <summary>
        /// Is this AAButton the selected starting point
        /// </summary>
        public bool IsSelected
        {
            get
            {
                IAutoAcclimatizationFeature aaFeature = ParentViewModel.GetAAFeatureForSide(Side);
                // SelectedStartLevel is zero-based while StartLevel is one-based, so level 0
                // matches the button with StartLevel 1, level 2 matches StartLevel 3.
                return aaFeature != null && aaFeature.IsAutoAcclimatizationOn &&
                    (int)aaFeature.SelectedStartLevel + 1 == StartLevel;
            }
        }

        /// <summary>
        /// Is this button being previewed
        /// </summary>
        public bool IsPreviewed => _isPreviewed;

        /// <summary>
        /// Does this button have a start market for the current side
        /// </summary>
        public bool HasStartMarker
        {
            get
            {
                IAutoAcclimatizationFeature aaFeature = ParentViewModel.GetAAFeatureForSide(Side);
                // The marker shows only while the period is Enabled or Starting, independent of
                // IsAutoAcclimatizationOn, so a running period keeps its marker even when
                // IsSelected is false.
                if (aaFeature != null && (
                    aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Enabled ||
                    aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Setup))
                {
                    // Same zero-based to one-based offset as IsSelected.
                    return ((int)aaFeature.SelectedStartLevel + 1 == StartLevel);
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Set whether this button is being previewed as the start of the 
        /// AA period.
        /// </summary>
        /// <param name="isPreviewed"></param>
        public void SetIsPreviewed(bool isPreviewed)
        {
            _isPreviewed = isPreviewed;
            RaisePropertyChanged(() => this.IsPreviewed);

            if (ParentViewModel.CurrentSide == Side.Both)
            {
                // In a bilateral view the paired button is set directly so both sides show the
                // same preview state without re-entering SetIsPreviewed on the other button, which
                // would bounce back here. Assumes OtherSideVM has been linked whenever CurrentSide
                // is Both.
                OtherSideVM._isPreviewed = isPreviewed;
                OtherSideVM.RaisePropertyChanged(() => this.IsPreviewed);
            }
        }

        #region IAutoAccButtonViewModel Members

        /// <summary>
        /// Make a Command for this button to use. The Command executes
        /// SelectStartingLevel and is only enabled when the current side includes
        /// this button's side and auto acclimatization is disabled.
        /// </summary>
        public DelegateCommand Command
        {
            get
            {
                if (_command is null)
                {
                    // Created once and cached so the binding keeps one instance and
                    // FireCanExecuteChanged reaches it.
                    _command = new DelegateCommand((param) =>
                    {
                        ParentViewModel.SelectStartingLevel(StartLevel, Side);
                    }, (param) =>
                    {
                        // Selection is only allowed before the period begins: the side must be in
                        // view and its state Disabled, which differs from the rule IsEnabled
                        // applies.
                        if (!ParentViewModel.CurrentSide.IsSideIncluded(Side))
                        {
                            return false;
                        }

                        IAutoAcclimatizationFeature aaFeature = ParentViewModel.GetAAFeatureForSide(Side);
                        return aaFeature != null &&
                            aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Off;
                    });
                }
                return _command;
            }
        }

        #endregion
    }
}
