/*
 * This view model checks each supported side's fitting MDA for a formula that differs from the
 * user's stored default, then builds the header and label texts that describe the conflict. The
 * user picks the current or the default formula and may tick remember. Continue then turns off
 * further checks on the conflicting MDAs, applies the default and reruns best fit if that was
 * chosen, tracks the formula names before and after, and closes. RefreshViewModel fills the shared
 * state (the conflict pairs and ConflictSide) that ExecuteContinue later reads, and
 * _currentSelection gates whether Continue can run. The view class only loads its XAML.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.DataTracking;
using System.Globalization;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingFormulaConflict
{
    /// <summary>
    /// Interaction logic for FittingFormulaConflictResolutionView.xaml
    /// </summary>
    public partial class FittingFormulaConflictResolutionView : UserControl
    {
        #region Constructor
        public FittingFormulaConflictResolutionView()
        {
            InitializeComponent();
        }
        #endregion
    }

    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so each dialog computes its own
    /// conflict state when it is constructed.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingFormulaConflictResolutionViewModel : AdjustmentFittingViewModel
    {
        #region Defaults
        /// <summary>
        /// Replaced by the user's stored default formula in RefreshViewModel, which the constructor
        /// calls.
        /// </summary>
        private FittingFormula _defaultFF = FittingFormula.Undefined;
        #endregion

        #region Fields
        private IInitialNavigationProvider _InitialNavigationProvider;
        private IBestFitProvider _bestfitter;


        /// <summary>
        /// For each side, this holds the conflicting formula and MDA. A side without a conflict
        /// keeps Undefined and null, and both pairs are rebuilt on every RefreshViewModel call.
        /// </summary>
        private GenericPair<FittingFormula> _conflictingFFs;
        private GenericPair<IFittingMdaV1> _conflictingMDAs;

        /// <summary>
        /// This starts as None, the enum's first value and a field's default, which keeps Continue
        /// disabled until a choice is made.
        /// </summary>
        private CurrentSelection _currentSelection;
        private DelegateCommand _useCurrentFFCommand;
        private DelegateCommand _useDefaultFFCommand;
        private DelegateCommand _rememberPrefCommand;
        /// <summary>
        /// RememberPrefCommand toggles this flag, and only ExecuteContinue reads it.
        /// </summary>
        private bool _rememberPref;

        private DelegateCommand _cancelCommand;
        private DelegateCommand _continueCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// RefreshViewModel runs here, so the conflict pairs, ConflictSide and all three labels are
        /// set as soon as the instance exists.
        /// </summary>
        [ImportingConstructor]
        public FittingFormulaConflictResolutionViewModel(IInitialNavigationProvider initialNavigationProvider, IFittingViewModelContext context, IBestFitProvider bestfitter)
            : base(context)
        {
            _InitialNavigationProvider = initialNavigationProvider;
            _bestfitter = bestfitter;
            RefreshViewModel();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The default formula is stored as an int preference and cast back to FittingFormula
        /// before any side is compared with it.
        /// </summary>
        public void RefreshViewModel()
        {
            _defaultFF = (FittingFormula)UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.DefaultFittingFormula);
            // Resetting both pairs first stops a side that no longer conflicts from keeping data
            // from an earlier call.
            _conflictingFFs = new GenericPair<FittingFormula>(FittingFormula.Undefined, FittingFormula.Undefined);
            _conflictingMDAs = new GenericPair<IFittingMdaV1>(null, null);

            // Collects only the sides whose MDA asks for a conflict check and whose formula
            // differs from the default. The combined Side then picks the header text and label
            // layout.
            SideHelper conflictSides = new SideHelper();
            foreach (Side eachSide in SupportedSide.GetSingleSideIterator())
            {
                IAudiologyInstrument instrument = GetInstrument(eachSide).Instrument;
                IFittingMdaV1 MDA = null;

                // An MDA of another type, or a null one, leaves MDA null, so that side is never
                // counted as conflicting.
                if (instrument.FittingMDA is IFittingMdaV1)
                {
                    MDA = (IFittingMdaV1)instrument.FittingMDA;
                }

                if (MDA != null && MDA.CheckForFittingFormulaConflict)
                {
                    if (MDA.FittingFormula != _defaultFF)
                    {
                        conflictSides.Add(eachSide);
                        _conflictingFFs.SetValue(eachSide, ((IFittingMdaV1)instrument.FittingMDA).FittingFormula);
                        _conflictingMDAs.SetValue(eachSide, MDA);   
                    }
                }
            }

            ConflictSide = conflictSides.Side;

            // The binaural title is set first and replaced only for Left or Right, so any other
            // ConflictSide value keeps the binaural title.
            HeaderText = UITranslator.GetString(InspireStringKeys.Formulaconflict_Headertext_BinauralTitle);
            if (ConflictSide == Side.Left)
            {
                HeaderText = UITranslator.GetString(InspireStringKeys.Formulaconflict_Headertext_LeftTitle);
            }
            else if (ConflictSide == Side.Right)
            {
                HeaderText = UITranslator.GetString(InspireStringKeys.Formulaconflict_Headertext_RightTitle);
            }

            string currentFFBodyText = UITranslator.GetString(InspireStringKeys.Formulaconflict_Headertext_CurrentFormulaBodyText);

            // Both formulas are named only when both sides conflict with different formulas.
            // Otherwise one side's formula stands for the conflict, and Left is used for Binaural.
            if (ConflictSide == Side.Binaural && (_conflictingFFs.GetValue(Side.Left) != _conflictingFFs.GetValue(Side.Right)))
            {
                // Right is listed before Left. For example, right formula A and left formula B
                // give "(right text) A, (left text) B: body text".
                CurrentFFLabel = string.Format(CultureInfo.InvariantCulture, "({0}) {1}, ({2}) {3}: {4}",
                UITranslator.GetString(InspireStringKeys.Inspireglobalresources_right),
                CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingFFs.GetValue(Side.Right)),
                UITranslator.GetString(InspireStringKeys.Inspireglobalresources_left),
                CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingFFs.GetValue(Side.Left)),
                currentFFBodyText);
            }
            else
            {
                Side eachSide = (ConflictSide == Side.Right ? Side.Right : Side.Left);
                CurrentFFLabel = string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
                CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingFFs.GetValue(eachSide)),
                currentFFBodyText);
            }

            // The default label is built whether or not any side conflicts, using the same "name:
            // body" pattern as the single-formula case.
            DefaultFFLabel = string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
            CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_defaultFF),
            UITranslator.GetString(InspireStringKeys.Formulaconflict_Headertext_DefaultFormulaBodyText));
        }
		#endregion

		#region Properties

		/// <summary>
		/// ExecuteContinue reuses this value to choose which sides get the default formula and
		/// which side the best fit runs on.
		/// </summary>
		public Side ConflictSide { get; set; }

        public string HeaderText { get; set; }

		public string CurrentFFLabel { get; set; }

        public string DefaultFFLabel { get; set; }

        /// <summary>
        /// Each command is created on its first get and then cached, so bindings and
        /// FireCanExecuteChanged calls always work on the same instance.
        /// </summary>
        public DelegateCommand UseCurrentFFCommand
        {
            get
            {
                return _useCurrentFFCommand ??
                    (_useCurrentFFCommand = new DelegateCommand(ExecuteUseCurrentFF));
            }
        }

        /// <summary>
        /// Both flags are raised because picking one option also clears the other.
        /// FireCanExecuteChanged makes Continue query CanExecuteContinue again, so it becomes
        /// enabled after the first pick.
        /// </summary>
        private void ExecuteUseCurrentFF(object parameter)
        {
            _currentSelection = CurrentSelection.Current;
            RaisePropertyChanged(() => IsCurrent);
            RaisePropertyChanged(() => IsDefault);
            ContinueCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// This is derived from _currentSelection alone. IsCurrent and IsDefault are both false
        /// while the selection is None.
        /// </summary>
        public bool IsCurrent
        {
            get { return _currentSelection == CurrentSelection.Current; }
        }

        public DelegateCommand UseDefaultFFCommand
        {
            get
            {
                return _useDefaultFFCommand ??
                    (_useDefaultFFCommand = new DelegateCommand(ExecuteUseDefaultFF));
            }
        }

        /// <summary>
        /// This mirrors ExecuteUseCurrentFF with the Default choice. Picking the other option later
        /// simply overwrites the selection.
        /// </summary>
        private void ExecuteUseDefaultFF(object parameter)
        {
            _currentSelection = CurrentSelection.Default;
            RaisePropertyChanged(() => IsCurrent);
            RaisePropertyChanged(() => IsDefault);
            ContinueCommand.FireCanExecuteChanged();
        }

        public bool IsDefault
        {
            get { return _currentSelection == CurrentSelection.Default; }
        }

        public DelegateCommand RememberPrefCommand
        {
            get
            {
                return _rememberPrefCommand ??
                    (_rememberPrefCommand = new DelegateCommand(ExecuteRememberPref));
            }
        }

        /// <summary>
        /// The command parameter is ignored. Each execution flips the flag, so two clicks return it
        /// to false.
        /// </summary>
        private void ExecuteRememberPref(object parameter)
        {
            _rememberPref = !_rememberPref;
            RaisePropertyChanged(() => RememberPref);
        }

        public bool RememberPref
        {
            get { return _rememberPref; }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ??
                    (_cancelCommand = new DelegateCommand(ExecuteCancel));
            }
        }

        /// <summary>
        /// Cancel changes no formula, preference or tracking data. It only selects the cancel
        /// navigation target and raises the close event with isCanceled true.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            FireCloseCommandExecuted(true);
        }

        public DelegateCommand ContinueCommand
        {
            get
            {
                return _continueCommand ??
                    (_continueCommand = new DelegateCommand(ExecuteContinue, CanExecuteContinue));
            }
        }

        private bool CanExecuteContinue(object parameter)
        {
            // Continue stays disabled until the user picks either option, because the selection
            // starts as None.
            return _currentSelection == CurrentSelection.Current || _currentSelection == CurrentSelection.Default;
        }

        /// <summary>
        /// The order matters here: the preferences are written first, then the checks are turned
        /// off, the before names are recorded, the default is applied and refit when chosen, the
        /// after names are recorded, and the dialog closes.
        /// </summary>
        private void ExecuteContinue(object parameter)
        {

            // The preference flags are written only when remember is ticked. useDefault records
            // which choice should be applied automatically later.
            if (RememberPref)
            {
                Boolean useDefault = (_currentSelection == CurrentSelection.Default);
                // A new facade is made on each Continue. Both flags are set through it, and
                // UseDefault tells later fittings which choice to apply.
                TargetAccessUserPreferencesFacade facade = new TargetAccessUserPreferencesFacade();
                facade.IgnoreFittingFormulaConflictFlag = true;
                facade.IgnoreFittingFormulaConflictFlagUseDefault = useDefault;
            }

            // Every resolution made through this dialog is marked manual, whichever option was
            // picked.
            FittingFormulaConflictData tracking = new FittingFormulaConflictData() { ResolutionWasManual = true };

            foreach (IFittingMdaV1 eachMDA in _conflictingMDAs.GetObjects())
            {
                // Turned off before any formula change, so the same conflict is not raised again
                // during this fitting.
                eachMDA.CheckForFittingFormulaConflict = false;    //~ Fitting formula conflict check is OFF for the remainder of this fitting claim.
            }

            //update & record the before FF
            foreach (Side eachSide in _conflictingMDAs.NonDefaultSide.GetSingleSideIterator())
            {
                // Each side's formula name goes to its own Left or Right field. The after pass
                // repeats this once the default may have been applied, so choosing Current records
                // the same name before and after.
                if (eachSide == Side.Left)
                {
                    tracking.LeftBefore = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingMDAs.GetValue(eachSide).FittingFormula);
                }
                else
                {
                    tracking.RightBefore = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingMDAs.GetValue(eachSide).FittingFormula);
                }
            }

            if (_currentSelection == CurrentSelection.Default)
            {
                // Both the MDA and the model and target parameters get the default formula before
                // the best fit runs, so the refit uses it. Choosing Current leaves both unchanged
                // and skips the refit.
                foreach (Side eachSide in ConflictSide.GetSingleSideIterator())
                {
                    // A side with no stored conflicting MDA is skipped, so its formula and
                    // parameters stay as they were.
                    IFittingMdaV1 MDA = _conflictingMDAs.GetValue(eachSide);
                    if (MDA != null)
                    {
                        MDA.FittingFormula = _defaultFF;
                        GetInstrument(eachSide).ModelAndTargetParameters.FittingFormula = _defaultFF;
                    }
                }

                // Best fit runs only after both the MDA and the model and target parameters hold
                // the default formula, and it covers the same ConflictSide.
                _bestfitter.DoBestFit(ConflictSide, BestFitMode.Default);
            }

            //update & record the FF actually used
            foreach (Side eachSide in _conflictingMDAs.NonDefaultSide.GetSingleSideIterator())
            {
                if (eachSide == Side.Left)
                {
                    tracking.LeftAfter = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingMDAs.GetValue(eachSide).FittingFormula);
                }
                else
                {
                    tracking.RightAfter = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(_conflictingMDAs.GetValue(eachSide).FittingFormula);
                }
            }

            // Tracking is sent before closing. Passing false selects the accept navigation target.
            TrackData.TrackFittingFormulaConflict(tracking);
            FireCloseCommandExecuted(false);
        }

        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Cancel navigates to the cancel target. Both Continue paths use the same accept target,
        /// whichever formula was chosen.
        /// </summary>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            // The navigation target is set before the event is raised, so subscribers already see
            // it, and it is set even when there are no subscribers.
            _InitialNavigationProvider.NavigateToAfterDialog = isCanceled == true ? NavigateTo.NowOrNext_Inspire_Cancel : NavigateTo.NowOrNext_FittingHome_AcceptFormula_UseCurrent;
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        #endregion

        #region Enums
        /// <summary>
        /// None is first, so a fresh view model starts with nothing selected and Continue disabled.
        /// </summary>
        enum CurrentSelection
        {
            None,
            Current,
            Default
        }
        #endregion
    }
}
