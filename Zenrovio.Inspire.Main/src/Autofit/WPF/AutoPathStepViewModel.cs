using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    /// <summary>
    /// A view model for one wizard step row: selection, visibility, progress and per-ear result
    /// text.
    /// </summary>
    public class AutoPathStepViewModel : PropertyChangedViewModel
    {

        #region Properties

        public IWizardStep WizardStep { get; private set; }

        public AutoPathStepManager AutoPathStepManager { get; }

        public AutoPathWizardViewModel ParentViewModel { get; }

        /// <summary>
        /// Information that describes button states and allows access to 
        /// button actions on the two buttons located at the bottom or fitting panels.
        /// </summary>
        public AdvancedNextCloseButtonController NextCloseButtonController { get; set; }

        /// <summary>
        /// To order the controls within a panel, we use Grid.Row for these controls.
        /// This allows easy re-ordering without changing much of the code
        /// 
        /// </summary>

        public int Index { get; set; }

        public UserPreference UserPref { get; }
        #endregion

        #region ctor

        public AutoPathStepViewModel(AutoPathStepManager stepCtrls, 
            AutoPathWizardViewModel parentViewModel,
            UserPreference userpref)
        {
            AutoPathStepManager = stepCtrls;
            ParentViewModel = parentViewModel;
            UserPref = userpref;
        }
        #endregion

        #region Methods

        public virtual void SetWizardStep(IWizardStep wizardStep)
        {
            WizardStep = wizardStep;
        }

        public bool CompletedBeforeAutoPathDialog
        {
            get 
            {
                // Only Ear-preference steps count as done once the experience manager dialog has
                // been seen.
                return ParentViewModel.HasSeenExperienceManagerDialog && UserPref == UserPreference.Ear;
            }
        }

        #endregion

        #region Commands

        #region ToggleSelectionCommand

        private DelegateCommand _selectCommand = null;
        public DelegateCommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                    _selectCommand = new DelegateCommand(obj =>
                    {
                        // The IsSelected setter already raises the change and tells the parent, so
                        // this second raise repeats it.
                        IsSelected = !IsSelected;
                        RaisePropertyChanged(() => IsSelected);
                    },
                        obj => { return true; });
                return _selectCommand;
            }
        }
        #endregion ToggleSelectionCommand
        #endregion

        #region Properties

        /// <summary>
        /// this causes the UI to refresh
        /// </summary>
        internal void UpdateUI()
        {
            RaisePropertyChanged(() => IsSelected);
            RaisePropertyChanged(() => ShowStep);
            RaisePropertyChanged(() => IsChoosing);
            RaisePropertyChanged(() => IsInProgress);
            RaisePropertyChanged(() => IsBusy);
        }

        #region Automation Id Properties
        public string StepLabel
        {
            get 
            {
                return this.AutoPathStepManager.Label;
            }
        }

        public string CheckboxAutomationId
        {
            get 
            {
                // The automation ids depend on the step label, so two steps with the same label
                // get the same ids.
                return string.Format(CultureInfo.CurrentCulture, "Checkbox_{0}", StepLabel);
            }
        }

        public string StepLabelAutomationId
        {
            get 
            {
                return string.Format(CultureInfo.CurrentCulture, "StepLabel_{0}", StepLabel);
            }
        }

        public string StatusAutomationId
        {
            get 
            {
                return string.Format(CultureInfo.CurrentCulture, "StatusText_{0}", StepLabel);
            }
        }

        public string StatusRightAutomationId
        {
            get 
            {
                return string.Format(CultureInfo.CurrentCulture, "RightStatusText_{0}", StepLabel);
            }
        }

        public string StatusLeftAutomationId
        {
            get 
            {
                return string.Format(CultureInfo.CurrentCulture, "LeftStatusText_{0}", StepLabel);
            }
        }

        public string CompletionStatusId
        {
            get 
            {
                return string.Format(CultureInfo.CurrentCulture, "CompletionText_{0}", StepLabel);
            }
        }
        #endregion

        #region Status Text

        #region Private Methods

        /// <summary>
        /// Stays null until SetResults or ResetResults is called; the result getters dereference
        /// it.
        /// </summary>
        GenericPair<string> _results = null;


        public void ResetResults()
        {
            // Both sides null counts as "same", so all Has*Result flags are false after a reset.
            SetResults(new GenericPair<string>(null, null));
            SetCompleteSide(Side.None);
        }

        #endregion

        #region Public Properties

        public bool HasLeftResult
        {
            get 
            {
                // A side result is reported only when the two sides differ; equal texts go through
                // HasBinauralResult.
                return !string.IsNullOrEmpty(_results.GetValue(Side.Left)) && !SideResultsAreSame;
            }
        }

        public bool HasRightResult
        {
            get 
            {
                return !string.IsNullOrEmpty(_results.GetValue(Side.Right)) && !SideResultsAreSame;
            }
        }

        public bool HasBinauralResult
        {
            get
            {
                return SideResultsAreSame && !string.IsNullOrEmpty(_results.GetValue(Side.Left));
            }
        }


        /// <summary>
        /// Returns the results for the outcome for each side that is set
        /// Returns null if the binaural results are set. Then the result is queried
        /// via BinauralResult
        /// </summary>
        public string LeftResult
        {
            get
            {
                if (this.SideResultsAreSame)
                    return null;

                return this._results.GetValue(Side.Left);
            }
        }

        public string RightResult
        {
            get
            {
                if (this.SideResultsAreSame)
                    return null;
                return this._results.GetValue(Side.Right);
            }
        }

        public string BinauralResult
        {
            get
            {
                if (!this.SideResultsAreSame)
                    return null;

                return this._results.GetValue(Side.Right);
            }
        }

        public string RightLeftGap
        {
            get
            {
                // Two spaces separate the right and left texts only when both are shown.
                return HasRightResult && HasLeftResult ? "  " : String.Empty;
            }
        }


        /// <summary>
        /// If the status set for each side is the same, then the left side and right side values would
        /// be identical.
        /// 
        /// This flag tells us that case.
        /// </summary>
        private bool SideResultsAreSame
        {
            get 
            {
                // This is ordinal string equality, and two nulls count as equal.
                return _results.GetValue(Side.Left) == _results.GetValue(Side.Right);
            }
        }

        /// <summary>
        /// Replace the pair as a whole and then raise a change for each derived property, because
        /// none of them store state.
        /// </summary>
        public void SetResults(GenericPair<string> results)
        {
            this._results = results;

            this.RaisePropertyChanged(() => HasLeftResult);
            this.RaisePropertyChanged(() => HasRightResult);
            this.RaisePropertyChanged(() => HasBinauralResult);

            this.RaisePropertyChanged(() => LeftResult);
            this.RaisePropertyChanged(() => RightResult);
            this.RaisePropertyChanged(() => BinauralResult);
        }


        #endregion

        #endregion

        #region Show/Hide Step Properties

        /// <summary>
        /// if we are not in initial AutoPath, neither this step nor any other can be hidden, so return true. 
        /// </summary>
        public bool IsSelectableStep
        {
            get 
            {
                if (!ParentViewModel.IsInitial)
                    return true;

                // In an initial run without ExperienceOnly support, Ear steps stay selectable
                // until the experience manager dialog has been seen.
                if
                (
                    !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ExperienceOnly) 
                    && UserPref == UserPreference.Ear 
                    && !ParentViewModel.HasSeenExperienceManagerDialog
                )
                {
                    return true;
                }

                /* During the initial AutoPath of a Tesla fitting only the language step is shown,
                 * unless the hearing aids are pediatric.
                 */
                if (ParentViewModel.IsTeslaFitting()
                    && UserPref != UserPreference.Language
                    && !ParentViewModel.IsPediatric)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// if the step is IsSelectableStep a.k.a (not hidden, then it needs to be shown - return true)
        /// if the step is not ISelectableStep and has been run, then show it - return true
        /// </summary>
        public bool ShowStep
        {

            get 
            {
                if (IsSelectableStep)
                    return true;

                //The Step was hidden but has been run, show it
                return HasRun;
            }
        }

        public bool ShowLeftComplete
        {
            get { return _completeSide == Side.Left; }
        }

        public bool ShowRightComplete
        {
            get { return _completeSide == Side.Right; }
        }

        public bool ShowComplete
        {
            get { return _completeSide != Side.None; }
        }

        private Side _completeSide;

        /// <summary>
        /// Side.None hides all completion marks; Binaural sets only ShowComplete.
        /// </summary>
        public void SetCompleteSide(Side side)
        {
            _completeSide = side;

            //Call propChanged
            RaisePropertyChanged(() => ShowLeftComplete);
            RaisePropertyChanged(() => ShowRightComplete);
            RaisePropertyChanged(() => ShowComplete);
        }

        /// <summary>
        /// Has this step been selected by us
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // Every change, even to the same value, tells the parent to recompute the selected
                // steps.
                ParentViewModel.OnSelectedStepsChanged();
            }
        }

        public bool IsChoosing
        {
            get
            {
                return ParentViewModel.IsChoosing && IsSelectableStep;
            }
        }

        public bool IsInProgress
        {
            get
            {
                return ParentViewModel.IsCurrentStep(this);
            }
        }

        #region HasRun

        private bool _hasRun;

        public bool HasRun
        {
            get
            {
                return _hasRun;
            }
            set
            {
                _hasRun = value;
                // Note that ShowStep depends on HasRun, but only UpdateUI raises ShowStep.
                RaisePropertyChanged(() => HasRun);
            }
        }

        #endregion

        private bool _isSelected;

        public bool IsBusy
        {
            get
            {
                // Busy only while this is the current step and the wizard is busy.
                return ParentViewModel.IsCurrentStep(this) && ParentViewModel.IsBusy;
            }
        }
        #endregion
        #endregion
    }
}
