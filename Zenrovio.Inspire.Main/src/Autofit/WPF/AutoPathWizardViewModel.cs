/*
 * Drives the AutoPath wizard screen, which runs a chosen set of fitting steps and then summarises
 * what was done. CreateStepManagers builds the candidate steps, keeps only those that are
 * supported, creates a view model for each and seeds its selection from stored user preferences.
 * It must run before activation and before any wizard callback, because those callbacks walk
 * StepViewModels. As the wizard controller's listener, the class moves shared state such as
 * _currentStepVM, IsBusy, IsChoosing, IsFinished, the header text and the visible panel through
 * the states choosing, running, paused and finished. After a run it pulls each step's results in a
 * later dispatcher pass. It also builds the per-side acoustic-option lines and the pediatric
 * summary text, and it handles the speech mapping button and the DSL v5 setup for pediatric
 * fittings.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Main.Autofit.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Main.MediaPlayer;
using System.Windows.Threading;
using Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions;
using System.Windows;
using System.Drawing;
using System.Globalization;
using System.Collections.ObjectModel;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each wizard screen gets its
    /// own step list, selections and flags.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class AutoPathWizardViewModel : AdjustmentFittingViewModel, IWizardControllerListener
    {
        /// <summary>
        /// Step view model of the wizard step now running. It is set in WizardStepChanging and
        /// cleared on reset, on skip-to-end and on completion. ShowAnimationElement and
        /// IsCurrentStep read it.
        /// </summary>
        AutoPathStepViewModel _currentStepVM;
        PediatricGroup _pediatricGroup;
        /// <summary>
        /// Backing field for IsFinished. It is set true by OnComplete and false again by
        /// WizardResetting and WizardBeginning.
        /// </summary>
        bool _isFinished;
        DelegateCommand _infoButtonCommand;
        /// <summary>
        /// Selects which Showing...Panel property reports true. It starts at the first PanelType
        /// member, Main.
        /// </summary>
        PanelType _panelType;
        /// <summary>
        /// Side buttons start enabled. Every wizard callback that starts or continues a run turns
        /// them off, and OnComplete turns them back on only for binaural fittings.
        /// </summary>
        bool _sideButtonsEnabled = true;

        /// <summary>
        /// Backing field for ShowStatusLabel. OnComplete sets it, and WizardResetting restores it
        /// to HasSeenExperienceManagerDialog.
        /// </summary>
        bool _showStatusLabel;
        string _headerText;
        bool _showInfoButton = true;
        bool _isBusy;

        /// <summary>
        /// Backing field for PediatricBestFitWasSelected, which is computed once in WizardBegun.
        /// </summary>
        bool _pediatricBestFitWasSelected;
        /// <summary>
        /// Set by WizardSkippingToEnd and cleared by WizardResetting. While it is set,
        /// WizardStepChanging only clears the current step and returns.
        /// </summary>
        bool _wizardSkippingToEnd;
        /// <summary>
        /// Gate for the speech mapping button. Only WizardFinishing sets it true, and only for
        /// adult fittings. RefreshSpeechMappingButtonVisible combines it with feature support and
        /// full mode.
        /// </summary>
        bool _AllowShowSpeechMappingButton;

        /// <summary>
        /// Starts in the choosing state with the speech mapping gate closed. The steps themselves
        /// are built later by CreateStepManagers.
        /// </summary>
        [ImportingConstructor]
        public AutoPathWizardViewModel(IFittingViewModelContext context)
            : base(context)
        {
            HasAutoPathBeenStarted = false;

            _AllowShowSpeechMappingButton = false;
            RefreshSpeechMappingButtonVisible();

            // IsChoosing stays true until WizardBegun, and WizardResetting makes it true again.
            IsChoosing = true;
        }

        /// <summary>
        /// Reads the bound fitting state from the view manager singleton on every access, so it
        /// always reflects whichever fitting is currently bound.
        /// </summary>
        FittingModel FittingModel { get { return CurrentViewManager.Instance.BoundFittingState; } }

        /// <summary>
        /// Every candidate step in build order, including steps that turn out to be unsupported.
        /// The next/close button controller receives this collection.
        /// </summary>
        public AutoPathStepManagerCollection AutoPathStepManagers { get; set; }
        /// <summary>
        /// Supported steps only, in the same order. Each step's Index is its position in this list,
        /// not in AutoPathStepManagers.
        /// </summary>
        public List<AutoPathStepViewModel> StepViewModels { get; private set; }

        /// <summary>
        /// Theme colour handed to the advanced real-ear step for its pediatric text.
        /// </summary>
        Color GetPediatricTextColor()
        {
            return ThemeDataManager.Instance.GetThemeColor(ThemeColor.PRODUCTSELECTION2);
        }

        /// <summary>
        /// Reads InspireFittingController, PediatricGroup, IsInitial and
        /// HasSeenExperienceManagerDialog, so callers must set these first. Each manager gets a
        /// wizard-step factory, a step view model factory, a support check, a title, IsInitial and
        /// its description lines.
        /// </summary>
        public void CreateStepManagers()
        {
            List<AutoPathStepManager> steps = new List<AutoPathStepManager>();


            steps.Add(
                new AutoPathStepManager(
                    (controller) =>
                    {
                        // This factory runs when the manager creates the step, not here. It picks
                        // the advanced real-ear step if any single side reports AdvancedAutoFit as
                        // Available.
                        bool useAdvanced = false;
                        foreach (Side side in new SideHelper(controller.Model.SupportedSide).SingleSideIterator)
                        {
                            // The |= accumulates across sides. For example, right Available and
                            // left not yields true, so the advanced step is used for the whole
                            // fitting.
                            useAdvanced |= controller.Model.FittingDataManager.GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.AdvancedAutoFit) == RemSideManager.SupportedStatuses.Available;
                        }
                        if (useAdvanced)
                        {
                            return new AdvancedRealEarMeasurementWizardStep(controller, PediatricGroup, GetPediatricTextColor());
                        }
                        else
                        {
                            return new RealEarMeasurementWizardStep(controller);
                        }
                    },
                    (wizStepControls, autoPathWizVM) =>
                        new AutoPathStepViewModel(
                            wizStepControls,
                            autoPathWizVM,
                            UserPreference.eUserPreference_AutoPathWizard_REM),
                    RealEarMeasurementWizardStep.IsSupported,
                    GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.RealEarMeasurement),
                    IsInitial,
                    new string[] { GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.RealEarMeasurementLower) })
            );

            steps.Add(
                new AutoPathStepManager(
                    (controller) =>
                        new AFIWizardStep(controller),
                    (wizStepControls, autoPathWizVM) =>
                        new AutoPathStepViewModel(
                            wizStepControls,
                            autoPathWizVM,
                            UserPreference.eUserPreference_AutoPathWizard_AFI),
                    AFIWizardStep.IsSupported,
                    FittingDataManager.GetWinningTranslatedSynonym(Synonyms.FeedbackInitialization),
                    IsInitial,
                    new string[] { FittingModel.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.FeedbackInitializationLower) })
            );

            AutoPathStepManager bestFitStep =
                new AutoPathStepManager(
                    (controller) =>
                        new BestFitWizardStep(
                            controller,
                            PediatricGroup,
                            HasSeenExperienceManagerDialog),
                    (wizStepControls, autoPathWizVM) =>
                        new AutoPathStepViewModel(
                            wizStepControls,
                            autoPathWizVM,
                            UserPreference.eUserPreference_AutoPathWizard_BestFit),
                    (fitting, pediatricGroup, isPreFitting) => !IsTeslaFitting()
                        || (HasSeenExperienceManagerDialog
                        || !isPreFitting
                        || IsPediatric
                        || !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ShowExperienceManagerAsAdvancedFeature)),
                    HasSeenExperienceManagerDialog
                          ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.TOOMANIOPATIONS)
                          : UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_WINDOW112),
                    IsInitial,
                    new string[] { UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_WINDOW113) });

            // With the dialog seen the order is BestFit, REM, AFI, ResetDataLog, VoiceLanguage.
            // Otherwise it is REM, AFI, BestFit, ResetDataLog, VoiceLanguage.
            if (HasSeenExperienceManagerDialog)
            {
                steps.Insert(0, bestFitStep);
            }
            else
            {
                steps.Add(bestFitStep);
            }

            steps.Add(
                new AutoPathStepManager(
                    (controller) =>
                        new ResetDataLogWizardStep(controller),
                    (wizStepControls, autoPathWizVM) =>
                        new AutoPathStepViewModel(
                            wizStepControls,
                            autoPathWizVM,
                            UserPreference.eUserPreference_AutoPathWizard_ResetDataLog),
                    ResetDataLogWizardStep.IsSupported,
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_WINDOW114),
                    IsInitial,
                        new string[] { UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_WINDOW115) })
            );

            // Product family of the right instrument. If the right fitting instrument or its
            // instrument is null, the whole chain is null and the left side's family is used.
            var firstValidSide = FittingModel.RightFittingInstrument?.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily ?? FittingModel.LeftFittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;

            steps.Add(
                new AutoPathStepManager(
                    (controller) =>
                        new VoiceLanguageWizardStep(controller),
                    (wizStepControls, autoPathWizVM) =>
                        new AutoPathVoiceLanguageStepViewModel(
                            wizStepControls,
                            autoPathWizVM,
                            PediatricGroup,
                            UserPreference.eUserPreference_AutoPathWizard_LanguageSection,
                            firstValidSide),
                    VoiceLanguageWizardStep.IsSupported,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.VOICELANGUAGESECTIONNAME),
                    IsInitial,
                    new string[] { UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTOPATH_VOICELANG) })
            );

            // The support check filters the candidates, so StepViewModels can hold fewer entries
            // than AutoPathStepManagers.
            AutoPathStepManagers = new AutoPathStepManagerCollection(steps.ToArray());
            StepViewModels = AutoPathStepManagers.Where(step => step.IsStepSupported(InspireFittingController.Model, PediatricGroup, IsInitial)).Select(c => c.GetStepViewModel(this)).ToList();

            // Selections are applied before indexing and before the already-completed pass, so
            // those steps keep their stored selection.
            SetSelectionsBasedOnUserPreferences();

            // Indices follow list order. For example, three supported steps get 0, 1 and 2.
            int i = 0;
            foreach (AutoPathStepViewModel step in StepViewModels)
                step.Index = i++;

            // Steps finished before the AutoPath dialog opened are marked as run, then every step
            // view model refreshes so they display as done.
            IEnumerable<AutoPathStepViewModel> alreadyCompletedSteps = StepViewModels.Where(s => s.CompletedBeforeAutoPathDialog);

            if (alreadyCompletedSteps.Any())
            {
                var stepsCompletedBeforeAutoPath = StepViewModels.Where(s => s.CompletedBeforeAutoPathDialog);
                foreach (var s in stepsCompletedBeforeAutoPath)
                {
                    s.HasRun = true;
                }

                UpdateUI();
            }

            // StepViewModels has been replaced with a new list, so bindings are notified
            // explicitly.
            RaisePropertyChanged(() => StepViewModels);
        }

        /// <summary>
        /// True when either side's firmware is Tesla or newer. A missing model, side or instrument
        /// counts as false, so a left-only fitting with Tesla firmware still returns true.
        /// </summary>
        public bool IsTeslaFitting()
        {
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument rightInstrument = FittingModel?.RightFittingInstrument?.Instrument;
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument leftInstrument = FittingModel?.LeftFittingInstrument?.Instrument;

            bool isRightFittingInstrumentTesla = rightInstrument != null && (
                rightInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Hia.Audiology.Definition.Firmware.Tesla)
                );

            bool isLeftFittingInstrumentTesla = leftInstrument != null && (
                leftInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Hia.Audiology.Definition.Firmware.Tesla)
                );

            return isRightFittingInstrumentTesla || isLeftFittingInstrumentTesla;
        }

        /// <summary>
        /// Built fresh on every read. OnComplete raises its change notification so the finished
        /// panel picks up the current pediatric group.
        /// </summary>
        public string[] PediatricSummaryText
        {
            get
            {
                return GetBestFitDetailedDescription();
            }
        }

        /// <summary>
        /// A side change is offered only when the feature is supported on both sides.
        /// </summary>
        public override bool AllowSideChange
        {
            get
            {
                return FeatureSupportedSide == Side.Both;
            }
        }

        /// <summary>
        /// Looks up the "DirectAudioInputAdvanced" adjustment in memory 0 of each side. A hit on
        /// either side returns true. A null instrument makes the ?. chain null, so that side counts
        /// as not found.
        /// </summary>
        private static bool DoesInstrumentHaveFM(
            FittingInstrument rightInstrument, FittingInstrument leftInstrument)
        {
            bool returnValue = false;

            bool rFound = (rightInstrument.Instrument?.GetMemory(0).Adjustments["DirectAudioInputAdvanced"] != null);
            bool lFound = (leftInstrument.Instrument?.GetMemory(0).Adjustments["DirectAudioInputAdvanced"] != null);

            returnValue = (rFound || lFound);

            return returnValue;
        }

        /// <summary>
        /// Scans every base memory on each side for an environment entry whose MemoryEnvironment is
        /// Pediatric. Each break ends only that side's loop, so the left side is still scanned
        /// after a right-side hit, and the result is the same.
        /// </summary>
        private bool DoesInstrumentSupportPediatricMemEnv(
            FittingInstrument rightInstrument, FittingInstrument leftInstrument)
        {
            bool returnValue = false;

            if (rightInstrument?.Instrument != null)
            {
                foreach (IMemory memory in rightInstrument.Instrument.BaseMemories)
                {
                    EnvironmentItem environmentItem = memory.GetEnvironmentList().FirstOrDefault(
                        m => m.MemoryEnvironment == MemoryEnvironment.Pediatric);

                    if (environmentItem != null)
                    {
                        // found one
                        returnValue = true;
                        break;
                    }
                }
            }

            if (leftInstrument?.Instrument != null)
            {
                foreach (IMemory memory in leftInstrument.Instrument.BaseMemories)
                {
                    EnvironmentItem environmentItem = memory.GetEnvironmentList().FirstOrDefault(
                        m => m.MemoryEnvironment == MemoryEnvironment.Pediatric);

                    if (environmentItem != null)
                    {
                        // found one
                        returnValue = true;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adult and any other group return an empty array. Each pediatric group returns its lines
        /// in a fixed order, and the FM line appears only when DoesInstrumentHaveFM finds the
        /// adjustment.
        /// </summary>
        public string[] GetBestFitDetailedDescription()
        {
            bool hasFM = DoesInstrumentHaveFM(FittingModel.RightFittingInstrument, FittingModel.LeftFittingInstrument);
            List<string> results = new List<string>();
            switch (PediatricGroup)
            {
                // Infant lines are: pediatric summary, memory info, optional FM, DSL off,
                // compression, real ear, tinnitus. That is six lines, or seven with FM.
                case PediatricGroup.Infant:

                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.INFANT_MEM_INFO));
                    if (hasFM)
                    {
                        results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_FM));
                    }
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_DSLOFF));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_COMP));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_REALEAR));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TINNITUS));

                    break;
                // The child list matches the infant list except that the compression-disabled line
                // replaces the compression line. For example, a child with FM gets seven lines,
                // with FM third.
                case PediatricGroup.Child:

                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.INFANT_MEM_INFO));
                    if (hasFM)
                    {
                        results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_FM));
                    }
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_DSLOFF));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_COMP_DISABLED)); // differs here for child
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_REALEAR));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TINNITUS));

                    break;
                // Teen lines use the teen memory text when either instrument has a pediatric
                // memory environment, and fall back to the infant memory text otherwise. The DSL
                // and real-ear lines are teen versions.
                case PediatricGroup.Teen:

                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI));

                    if (DoesInstrumentSupportPediatricMemEnv(FittingModel.RightFittingInstrument, FittingModel.LeftFittingInstrument))
                    {
                        results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TEENAGER_PEDIMEM)); // differs here for Teenager
                    }
                    else
                    {
                        results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.INFANT_MEM_INFO));
                    }
                    if (hasFM)
                    {
                        results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_FM));
                    }
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TEENAGER_DSL8)); // differs here for Teenager
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_COMP_DISABLED));
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TEENAGER_REALEAR)); // differs here for Teenager
                    results.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.APATH_SUMMARY_PEDI_TINNITUS));

                    break;
                case PediatricGroup.Adult:
                default:
                    break;
            }

            return results.ToArray();
        }

        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool SideButtonsEnabled
        {
            get { return _sideButtonsEnabled; }
            set
            {
                _sideButtonsEnabled = value;
                RaisePropertyChanged(() => SideButtonsEnabled);
            }
        }
        /// <summary>
        /// Its Model is passed to each step's support check in CreateStepManagers, so it must be
        /// assigned before that call.
        /// </summary>
        public InspireFittingController InspireFittingController { get; set; }
        /// <summary>
        /// IsPediatric is derived from this property, so both notifications are raised on every
        /// set.
        /// </summary>
        public PediatricGroup PediatricGroup
        {
            get { return _pediatricGroup; }
            set
            {
                _pediatricGroup = value;
                RaisePropertyChanged(() => PediatricGroup);
                RaisePropertyChanged(() => IsPediatric); // the above should always update this
            }
        }

        /// <summary>
        /// Any value other than Adult counts as pediatric.
        /// </summary>
        public bool IsPediatric => PediatricGroup != PediatricGroup.Adult;
        /// <summary>
        /// Passed to every step manager and to the support check when the steps are built.
        /// </summary>
        public bool IsInitial { get; set; }
        /// <summary>
        /// Read when the steps are built (best fit position, title and support), on reset (status
        /// label and which results survive) and by the best fit step factory.
        /// </summary>
        public bool HasSeenExperienceManagerDialog { get; set; }

        [Import]
        public ExperienceManagerOptionRadioButtonViewModel ExperienceManagerOptionRadioButtonViewModel { get; set; }

        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        [Import]
        public IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }

        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
        }

        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Subscribes the three provider handlers that SetInactive removes. Each activation must be
        /// matched by a deactivation to keep a single subscription.
        /// </summary>
        protected override void SetActive()
        {
            _FittingViewModelContext.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;

            // A one-shot timer. The first tick stops it, so the instrument images are re-announced
            // once, about 100 ms after activation, and only for the sides the feature includes.
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromMilliseconds(100);
            dt.Tick += (object o, EventArgs e) =>
            {
                dt.Stop();

                if (FeatureSupportedSide.IsSideIncluded(Side.Left))
                {
                    RaisePropertyChanged(() => LeftInstrumentImage);
                }
                if (FeatureSupportedSide.IsSideIncluded(Side.Right))
                {
                    RaisePropertyChanged(() => RightInstrumentImage);
                }

            };
            dt.Start();

            // UpdateUI walks StepViewModels, so CreateStepManagers must have run before the view
            // model is activated.
            UpdateUI();
            UpdateProductInfoUI();

            // The base activation runs last, after the UI and the acoustic-option lists have been
            // refreshed.
            base.SetActive();
        }

        /// <summary>
        /// Removes exactly the handlers added in SetActive before deactivating the base.
        /// </summary>
        protected override void SetInactive()
        {
            _FittingViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;

            base.SetInactive();
        }

        /// <summary>
        /// The setter notifies on every assignment.
        /// </summary>
        public bool IsFinished
        {
            get { return _isFinished; }
            set
            {
                _isFinished = value;
                RaisePropertyChanged(() => IsFinished);
            }
        }

        /// <summary>
        /// Refreshes each step view model, then the animation flag, which depends on the current
        /// step and IsBusy. It throws if StepViewModels has not been built yet.
        /// </summary>
        private void UpdateUI()
        {
            foreach (AutoPathStepViewModel stepVM in StepViewModels)
                stepVM.UpdateUI();

            RaisePropertyChanged(() => ShowAnimationElement);
        }

        /// <summary>
        /// Reference comparison against the step recorded by WizardStepChanging. It is false for
        /// every step while no step is current.
        /// </summary>
        internal bool IsCurrentStep(AutoPathStepViewModel stepVM)
        {
            return stepVM == _currentStepVM;
        }

        /// <summary>
        /// Both image flags are re-announced and the acoustic-option lists are rebuilt from the
        /// current instruments.
        /// </summary>
        void UpdateProductInfoUI()
        {
            RaisePropertyChanged(() => LeftHasImage);
            RaisePropertyChanged(() => RightHasImage);
            CalculateAcousticOptions();
        }

        public bool RightHasImage
        {
            get { return true; }
        }

        /// <summary>
        /// With no right instrument, the empty configuration is passed, and the picture lookup
        /// decides what to show for it.
        /// </summary>
        public Image RightInstrumentImage
        {
            get
            {
                AudiologyInstrumentConfig config = _RightFI.Instrument?.Definition.AudiologyInstrumentConfig ?? AudiologyInstrumentConfig.Empty;
                return Pictures.GetInstrumentImageSmall(config, Side.Right);
            }
        }
        public bool LeftHasImage
        {
            get { return true; }
        }
        public Image LeftInstrumentImage
        {
            get
            {
                AudiologyInstrumentConfig config = _LeftFI?.Instrument?.Definition.AudiologyInstrumentConfig ?? AudiologyInstrumentConfig.Empty;
                return Pictures.GetInstrumentImageSmall(config, Side.Left);
            }
        }

        /// <summary>
        /// Each entry pairs the label text with a key built from the side name, for example
        /// "LeftVentLabel".
        /// </summary>
        public ObservableCollection<Tuple<string, string>> LeftAcousticOptions { get; set; }

        public ObservableCollection<Tuple<string, string>> RightAcousticOptions { get; set; }

        /// <summary>
        /// The two collections are replaced rather than cleared, which is why both change
        /// notifications are raised at the end. Only the sides the feature supports are filled, and
        /// the other collection stays empty.
        /// </summary>
        private void CalculateAcousticOptions()
        {
            LeftAcousticOptions = new ObservableCollection<Tuple<string, string>>();
            RightAcousticOptions = new ObservableCollection<Tuple<string, string>>();

            foreach (var side in this.FeatureSupportedSide.GetSingleSideIterator())
            {
                // Any side other than Left goes into the right-hand collection.
                var col = (side == Side.Left) ? LeftAcousticOptions : RightAcousticOptions;
                IAudiologyInstrument ai = FittingDataManager.GetInstrument(side).Instrument;
                // Instruments with the AcousticOptions feature use the acoustic-options manager.
                // Others use the acoustic-plumbing manager.
                if (ai.Has(AudiologyFeature.AcousticOptions))
                {
                    var aosm = FittingDataManager.GetInstrument(side).AcousticOptionSideManager;
                    // Example: a RIC side with a stock receiver, an earpiece, no earbud and a
                    // known vent gets four entries: receiver type, matrix, earpiece and vent.
                    if (IsRIC(side))
                    {
                        col.Add(new Tuple<string, string>(GetReceiverTypeLabel(side), $"{side}ReceiverTypeLabel"));
                        col.Add(new Tuple<string, string>(GetMatrixLabel(side), $"{side}MatrixLabel"));

                        if (HasEarpiece(side, aosm))
                        {
                            col.Add(new Tuple<string, string>(GetEarpieceLabel(side, aosm), $"{side}EarpieceLabel"));
                        }
                        if (HasEarbud(side, aosm))
                        {
                            col.Add(new Tuple<string, string>(GetEarbudLabel(side, aosm), $"{side}EarbudLabel"));
                        }
                        if (HasVent(side, aosm, ai))
                        {
                            col.Add(new Tuple<string, string>(GetVentLabel(side, aosm), $"{side}VentLabel"));
                        }
                    }
                    else if (IsBTE(side))
                    {
                        if (HasEarpiece(side, aosm))
                        {
                            col.Add(new Tuple<string, string>(GetEarpieceLabel(side, aosm), $"{side}EarpieceLabel"));
                        }
                        if (HasEarbud(side, aosm))
                        {
                            col.Add(new Tuple<string, string>(GetEarbudLabel(side, aosm), $"{side}EarbudLabel"));
                        }
                        if (HasVent(side, aosm, ai))
                        {
                            col.Add(new Tuple<string, string>(GetVentLabel(side, aosm), $"{side}VentLabel"));
                        }
                    }
                    else
                    {
                        if (HasVent(side, aosm, ai))
                        {
                            col.Add(new Tuple<string, string>(GetVentLabel(side, aosm), $"{side}VentLabel"));
                        }
                    }
                }
                else
                {
                    // Without AcousticOptions, a side that is neither RIC nor BTE gets no entries
                    // at all.
                    var apsm = FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager;
                    if (IsRIC(side))
                    {
                        col.Add(new Tuple<string, string>(GetReceiverTypeLabel(side), $"{side}ReceiverTypeLabel"));
                        col.Add(new Tuple<string, string>(GetMatrixLabel(side), $"{side}MatrixLabel"));
                        col.Add(new Tuple<string, string>(GetAcousticPlumbing(side, apsm), $"{side}AcousticOptionLabel"));
                    }
                    else if (IsBTE(side))
                    {
                        // BTE plumbing always shows the selected category. The filter line is
                        // added only when the selected plumbing item has a non-blank name.
                        col.Add(new Tuple<string, string>(GetAcousticPlumbing(side, apsm), $"{side}AcousticOptionLabel"));
                        if (HasFilter(side, apsm))
                        {
                            col.Add(new Tuple<string, string>(GetAcousticPlumbingFilter(side, apsm), $"{side}FilterLabel"));
                        }
                    }
                }
            }

            RaisePropertyChanged(() => LeftAcousticOptions);
            RaisePropertyChanged(() => RightAcousticOptions);
        }

        /// <summary>
        /// RIC means the shell code is CIC_RECEIVER_IN_CANAL. A side without an instrument is never
        /// RIC.
        /// </summary>
        private bool IsRIC(Side side)
        {
            var fi = this.FittingDataManager.GetInstrument(side);
            var instrument = fi.Instrument;
            if (instrument is null)
                return false;

            return instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.CIC_RECEIVER_IN_CANAL;
        }

        /// <summary>
        /// BTE means the shell code is BTE_BEHIND_THE_EAR. A side without an instrument is never
        /// BTE.
        /// </summary>
        private bool IsBTE(Side side)
        {
            var fi = this.FittingDataManager.GetInstrument(side);
            var instrument = fi.Instrument;
            if (instrument is null)
                return false;

            return instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.BTE_BEHIND_THE_EAR;
        }

        /// <summary>
        /// Only the high-power and stock receiver types have a label. Undefined or any other type
        /// yields an empty string, which is still added as an entry.
        /// </summary>
        private string GetReceiverTypeLabel(Side side)
        {
            var rt = GetReceiverType(side);
            switch (rt)
            {
                case RICReceiverTypeEnum.HighPowerReceiver:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_RECEIVERTYPE);
                case RICReceiverTypeEnum.StockReceiver:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_RECEIVERTYPE_COMPAT);
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns Undefined when the side has no receiver-change manager.
        /// </summary>
        private RICReceiverTypeEnum GetReceiverType(Side side)
        {
            var rsm = this.FittingDataManager.GetInstrument(side).ReceiverChangeSideManager;
            return rsm?.CurrentReceiverType ?? RICReceiverTypeEnum.Undefined;
        }

        /// <summary>
        /// Formats the current matrix into the translated template, or returns an empty string when
        /// the side has no receiver-change manager.
        /// </summary>
        private string GetMatrixLabel(Side side)
        {
            var rsm = this.FittingDataManager.GetInstrument(side).ReceiverChangeSideManager;
            return rsm != null ? string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_MATRIX), rsm.CurrentMatrix.ToString())
                : string.Empty;
        }

        /// <summary>
        /// A RIC whose definition supports AcousticOptionsDeviceTipType always reports an earpiece,
        /// whatever is selected. Otherwise the selected earpiece type must not be None.
        /// </summary>
        private bool HasEarpiece(Side side, AcousticOptionsSideManager aosm)
        {
            var fi = this.FittingDataManager.GetInstrument(side);
            if (this.IsRIC(side))
            {
                if (fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AcousticOptionsDeviceTipType))
                {
                    return true;
                }
            }

            return aosm.SelectedAcousticOption.EarpieceType != EarpieceType.None;
        }

        /// <summary>
        /// The catalogue text is chosen in priority order: thin-tubing connector first, then a RIC
        /// with a stock receiver, then the generic form.
        /// </summary>
        private string GetEarpieceLabel(Side side, AcousticOptionsSideManager aosm)
        {
            string value = null;
            if (aosm.SelectedAcousticOption.ConnectorType == Connector.ThinTubing)
            {
                value = aosm.SelectedAcousticOption.EarpieceType.GetCatStringForBTEThinTube();
            }
            else if (this.IsRIC(side) && this.GetReceiverType(side) == RICReceiverTypeEnum.StockReceiver)
            {
                value = aosm.SelectedAcousticOption.EarpieceType.GetCatStringForRICStock();
            }
            else
            {
                value = aosm.SelectedAcousticOption.EarpieceType.GetCatString();
            }

            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_EARPIECE), value);
        }

        /// <summary>
        /// An earbud is shown whenever the selected earbud type is not None.
        /// </summary>
        private bool HasEarbud(Side side, AcousticOptionsSideManager aosm)
        {
            return aosm.SelectedAcousticOption.EarbudType != EarbudType.None;
        }

        private string GetEarbudLabel(Side side, AcousticOptionsSideManager aosm)
        {
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_EARBUD), aosm.SelectedAcousticOption.EarbudType.GetCatString());
        }

        /// <summary>
        /// Instruments in the Pelvitix Med Bone product family never show a vent. Otherwise a vent
        /// is shown unless it is Unknown.
        /// </summary>
        private bool HasVent(
            Side side, AcousticOptionsSideManager aosm, IAudiologyInstrument ai)
        {
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
            {
                return false;
            }

            return aosm.SelectedAcousticOption.Vent != ModelingVent.Unknown;
        }

        /// <summary>
        /// Support for AcousticOptionsDeviceTipType selects the form of the vent's catalogue text.
        /// </summary>
        private string GetVentLabel(Side side, AcousticOptionsSideManager aosm)
        {
            var fi = this.FittingDataManager.GetInstrument(side);
            bool isOpenDome = fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AcousticOptionsDeviceTipType);
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_VENT), aosm.SelectedAcousticOption.Vent.GetCatString(isOpenDome));
        }

        /// <summary>
        /// Shows the selected plumbing item's name, the same name HasFilter checks.
        /// </summary>
        private string GetAcousticPlumbingFilter(Side side, AcousticPlumbingSideManager apsm)
        {
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_FILTER), apsm.SelectedAcousticPlumbingItem.Name);
        }

        /// <summary>
        /// Whitespace-only or empty names count as no filter.
        /// </summary>
        private bool HasFilter(Side side, AcousticPlumbingSideManager apsm)
        {
            return !String.IsNullOrWhiteSpace(apsm.SelectedAcousticPlumbingItem.Name);
        }

        /// <summary>
        /// Shows the selected plumbing category's name, not the item's name.
        /// </summary>
        private string GetAcousticPlumbing(Side side, AcousticPlumbingSideManager apsm)
        {
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VL_ACOUSTIC_OPTION), apsm.SelectedAcousticPlumbingCategory.Name);
        }

        /// <summary>
        /// Created on first read and always executable. The dialog gets the description lines of
        /// the selectable steps, in step order.
        /// </summary>
        public DelegateCommand InfoButtonCommand
        {
            get
            {
                if (_infoButtonCommand == null)
                    _infoButtonCommand = new DelegateCommand(obj =>
                    {
                        AutoPathInfoDialog dialog = new AutoPathInfoDialog(
                            StepViewModels.Where(step =>  step.IsSelectableStep).Select(
                                step => step.AutoPathStepManager.DescriptionText.ToList())
                            );

                        dialog.Uid = "AutoPathDialog";
                        dialog.ShowDialog();
                    }, obj => true);
                return _infoButtonCommand;
            }
        }

        /// <summary>
        /// Records the panel and notifies all five panel flags.
        /// </summary>
        public void ShowPanelType(PanelType pt)
        {
            _panelType = pt;
            UpdatePanelUI();
        }

        /// <summary>
        /// Exactly one Showing...Panel property is true at a time, so all five are raised together
        /// to keep the bindings consistent.
        /// </summary>
        private void UpdatePanelUI()
        {
            RaisePropertyChanged(() => ShowingMainPanel);
            RaisePropertyChanged(() => ShowingExpLvlPanel);
            RaisePropertyChanged(() => ShowingFittingFormulaPanel);
            RaisePropertyChanged(() => ShowingLegacyRealEarPanel);
            RaisePropertyChanged(() => ShowingAdvancedRealEarPanel);
        }

        public bool ShowingMainPanel => _panelType == PanelType.Main;

        public bool ShowingExpLvlPanel => _panelType == PanelType.ExpLvl;

        public bool ShowingFittingFormulaPanel => _panelType == PanelType.FittingFormula;

        public bool ShowingLegacyRealEarPanel => _panelType == PanelType.LegacyRealEar;

        public bool ShowingAdvancedRealEarPanel => _panelType == PanelType.AdvancedRealEar;

        /// <summary>
        /// Stores both parts of the advanced real-ear UI. Only the view property raises a
        /// notification.
        /// </summary>
        public void SetAdvancedRealEarView(AdvancedRealEarView view, AdvancedRealEarViewModel vm)
        {
            this.AdvancedRealEarViewModel = vm;
            this.AdvancedRealEarView = view;
            RaisePropertyChanged(() => AdvancedRealEarView);
        }

        public AdvancedRealEarViewModel AdvancedRealEarViewModel { get; private set; }
        public AdvancedRealEarView AdvancedRealEarView { get; private set; }

        /// <summary>
        /// Holds whatever object the legacy real-ear panel should display and notifies its binding.
        /// </summary>
        public void SetLegacyRealEarContent(object view)
        {
            LegacyRealEarContent = view;
            RaisePropertyChanged(() => LegacyRealEarContent);
        }

        public object LegacyRealEarContent { get; private set; }

        /// <summary>
        /// Hidden by WizardBeginning and shown again by WizardResetting.
        /// </summary>
        public bool ShowInfoButton
        {
            get { return _showInfoButton; }
            set
            {
                _showInfoButton = value;
                RaisePropertyChanged(() => ShowInfoButton);
            }
        }

        /// <summary>
        /// Only this class sets it: true in OnComplete, and equal to HasSeenExperienceManagerDialog
        /// on reset.
        /// </summary>
        public bool ShowStatusLabel
        {
            get { return _showStatusLabel; }
            private set
            {
                _showStatusLabel = value;
                RaisePropertyChanged(() => ShowStatusLabel);
            }
        }

        /// <summary>
        /// Set to the initial text on reset, the wizard title when the run begins, the
        /// experience-level title on that step, and the done title on completion.
        /// </summary>
        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                _headerText = value;
                RaisePropertyChanged(() => HeaderText);
            }
        }

        /// <summary>
        /// Judged from one current instrument only, unlike IsTeslaFitting, which checks both sides.
        /// No instrument gives an empty header. Pre-Tesla firmware uses one text and Tesla or newer
        /// uses the other.
        /// </summary>
        public string GetInitialAutoPathHeaderText()
        {
            var instrument = GetACurrentFittingInstrument().Instrument;
            if (instrument == null)
                return string.Empty;

            if (!instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Hia.Audiology.Definition.Firmware.Tesla))
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTINGGUIDE_WINDOW34);

            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_WINDOW116);
        }

        /// <summary>
        /// The animation shows only while busy and while the current step is the one whose
        /// preference is the AFI preference.
        /// </summary>
        public bool ShowAnimationElement => IsBusy && _currentStepVM != null && _currentStepVM.UserPref == UserPreference.eUserPreference_AutoPathWizard_AFI;

        /// <summary>
        /// Notifies only on an actual change. For example, setting true twice in a row raises
        /// IsBusy and ShowAnimationElement once.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                bool doWork = _isBusy != value;
                _isBusy = value;
                if (doWork)
                {
                    RaisePropertyChanged(() => IsBusy);
                    RaisePropertyChanged(() => ShowAnimationElement);
                }
            }
        }

        /// <summary>
        /// No change notification is raised for this property.
        /// </summary>
        public bool IsChoosing { get; private set; }

        /// <summary>
        /// Returns every flag to the choosing state and clears the current step and the skip flag.
        /// The speech mapping gate closes again.
        /// </summary>
        public void WizardResetting()
        {
            IsBusy = false;
            IsChoosing = true;
            IsFinished = false;
            ShowInfoButton = true;
            SideButtonsEnabled = true;
            ShowStatusLabel = HasSeenExperienceManagerDialog;
            HeaderText = GetInitialAutoPathHeaderText();

            _wizardSkippingToEnd = false;
            _currentStepVM = null;

            HasAutoPathBeenStarted = false;
            _AllowShowSpeechMappingButton = false;
            RefreshSpeechMappingButtonVisible();

            // When the dialog has been seen, steps completed before AutoPath keep their results
            // and run state. Every other step is cleared and marked not run.
            foreach (var stepVM in StepViewModels)
            {
                if (!HasSeenExperienceManagerDialog || !stepVM.CompletedBeforeAutoPathDialog)
                {
                    stepVM.ResetResults();
                    stepVM.HasRun = false;
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Switches the screen into run mode. The cancel argument is never changed, so beginning is
        /// never cancelled here.
        /// </summary>
        public void WizardBeginning(ref bool cancel)
        {
            IsFinished = false;
            ShowInfoButton = false;
            SideButtonsEnabled = false;
            HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTOPATH_WIZARD_TITLE);

            UpdateUI();
        }

        /// <summary>
        /// Fixed once per run in WizardBegun. The setter notifies on every assignment.
        /// </summary>
        public bool PediatricBestFitWasSelected
        {
            get { return _pediatricBestFitWasSelected; }
            set
            {
                _pediatricBestFitWasSelected = value;
                RaisePropertyChanged(() => PediatricBestFitWasSelected);
            }
        }

        /// <summary>
        /// Marks the run as started, then records whether a pediatric fitting has the best fit step
        /// selected, then persists the current selections.
        /// </summary>
        public void WizardBegun()
        {
            IsBusy = true;
            IsChoosing = false;
            HasAutoPathBeenStarted = true;

            UpdateUI();
            SideButtonsEnabled = false;

            PediatricBestFitWasSelected =
                IsPediatric &&
                StepViewModels.Any(
                    step =>
                        step.UserPref == UserPreference.eUserPreference_AutoPathWizard_BestFit
                        && step.IsSelected);

            // Selections are saved when a run starts, so the next wizard opening begins with the
            // same steps ticked.
            SaveUserPreferenceState();
        }

        /// <summary>
        /// Only selectable steps are written, each as a pending preference. All of them are
        /// committed together in one call.
        /// </summary>
        private void SaveUserPreferenceState()
        {
            foreach (AutoPathStepViewModel stepVM in StepViewModels.Where(s => s.IsSelectableStep))
                UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(stepVM.UserPref, stepVM.IsSelected);
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
        }

        /// <summary>
        /// The current step is cleared first, so during skip-to-end no step stays current.
        /// </summary>
        public void WizardStepChanging(ChangeEventArgs<IWizardStep> args)
        {
            _currentStepVM = null;

            if (_wizardSkippingToEnd)
                return;

            var curStep = args.current;

            // The view model is found by matching its WizardStep against the new current step. If
            // none matches, there is no current step.
            if (curStep != null)
                _currentStepVM = StepViewModels.FirstOrDefault(stepVM => stepVM.WizardStep == curStep);

            IWizardStep oldStep = args.old;
            // The step being left is marked as run through its own StepViewModel, so
            // UpdateAllResults will collect its results later.
            if (oldStep != null)
                oldStep.StepViewModel.HasRun = true;

            // Only the experience-level step changes the header. Other steps keep the text already
            // shown.
            if (args.current?.StepViewModel is AutoPathExpLvlStepViewModel)
                HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTOPATH_WIZARD_FRAME_ZENROVIO_THINKS_LEVEL);

            UpdateUI();
        }

        /// <summary>
        /// The step is waiting for the user, so the busy state and animation end while the side
        /// buttons stay off.
        /// </summary>
        public void WizardWaitingForInput()
        {
            IsBusy = false;
            UpdateUI();
            SideButtonsEnabled = false;
        }

        /// <summary>
        /// Both a pause and a full stop leave the screen idle with the side buttons off.
        /// </summary>
        public void WizardPausing(bool stoppingCompletely)
        {
            IsBusy = false;
            UpdateUI();
            SideButtonsEnabled = false;
        }

        /// <summary>
        /// Resuming also re-raises the panel flags so the panel chosen during the pause is shown.
        /// </summary>
        public void WizardResuming()
        {
            IsBusy = true;
            UpdateUI();
            UpdatePanelUI();
            SideButtonsEnabled = false;
        }

        /// <summary>
        /// The step is running again, so the busy state returns and the animation flag is
        /// refreshed.
        /// </summary>
        public void WizardStepBecameBusyAgain()
        {
            IsBusy = true;
            UpdateUI();
            SideButtonsEnabled = false;
        }

        /// <summary>
        /// The skip flag is set before completing, so step changes arriving afterwards are ignored.
        /// </summary>
        public void WizardSkippingToEnd()
        {
            _wizardSkippingToEnd = true;
            OnComplete();
        }

        /// <summary>
        /// A cancelled run does not count the interrupted step as run, so its results are not
        /// collected.
        /// </summary>
        public void WizardFinishing(bool cancelled)
        {
            if (cancelled && _currentStepVM != null)
            {
                _currentStepVM.HasRun = false;
            }

            // Only adult fittings open the speech mapping gate.
            if (PediatricGroup == PediatricGroup.Adult)
            {
                _AllowShowSpeechMappingButton = true;
                RefreshSpeechMappingButtonVisible();
            }

            OnComplete();
        }

        /// <summary>
        /// Shows the main panel in the finished state. Side buttons come back only when the current
        /// side is Both.
        /// </summary>
        private void OnComplete()
        {
            ShowPanelType(PanelType.Main);

            ShowStatusLabel = true;
            IsFinished = true;

            if (CurrentSide == Side.Both)
                SideButtonsEnabled = true;

            RaisePropertyChanged(() => PediatricSummaryText);

            HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTOPATH_WIZARD_DONE_TITLE);

            _currentStepVM = null;
            UpdateUI();

            // Results are gathered in a later dispatcher pass on the calling thread's dispatcher,
            // after the current handler has returned.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(UpdateAllResults), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Only steps marked as run copy their wizard step's results and completed side. Steps not
        /// run keep whatever they showed before.
        /// </summary>
        private void UpdateAllResults()
        {
            foreach (var stepVM in StepViewModels)
            {
                if (stepVM.HasRun)
                {
                    stepVM.SetResults(stepVM.WizardStep.GetResults());
                    stepVM.SetCompleteSide(stepVM.WizardStep.GetCompletedSide());
                }
            }
        }

        public event EventHandler<EventArgs> WizardClose;

        /// <summary>
        /// For Tesla fittings with exactly one selectable step, that step's selection is saved on
        /// close. Any other number of selectable steps saves nothing here.
        /// </summary>
        public void WizardClosing()
        {
            if (this.IsTeslaFitting())
            {
                int numVisibleSteps = StepViewModels.Count(svm => svm.IsSelectableStep);
                if (numVisibleSteps == 1)
                {
                    var step = StepViewModels.First(svm => svm.IsSelectableStep);
                    UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(step.UserPref, step.IsSelected);
                    UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                }
            }
            UpdateUI();
            // Listeners are told the wizard is closing after the step view models have refreshed.
            WizardClose?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Side buttons are always turned off. Losing the connection clears the busy state, while
        /// reconnecting leaves it unchanged.
        /// </summary>
        public void LiveDisconnectedModeChanged(bool connected, ProgressStatus progress)
        {
            SideButtonsEnabled = false;

            if (!connected)
                IsBusy = false;

            UpdateUI();
        }

        #region NextClose Button Bar Controls

        /// <summary>
        /// Null until CreateNextCloseButtonController runs, which is why OnSelectedStepsChanged
        /// checks it.
        /// </summary>
        public AdvancedNextCloseButtonController _nextCloseButtonController { get; private set; }

        public AutofitWizardPanelButtons AutofitWizardPanelButtons { get; set; }

        /// <summary>
        /// The controller is built over AutoPathStepManagers, so the steps must exist first. Its
        /// speech mapping click is routed to this class.
        /// </summary>
        public NextCloseButtonController CreateNextCloseButtonController(AutofitWizardPanelButtons buttons)
        {
            _nextCloseButtonController = new AdvancedNextCloseButtonController(buttons, AutoPathStepManagers, this);
            _nextCloseButtonController.SpeechMappingClicked += _nextCloseButtonController_SpeechMappingClicked;
            return _nextCloseButtonController;
        }

        /// <summary>
        /// Lets the toggle state and the next/close buttons follow a change in step selection.
        /// </summary>
        public void OnSelectedStepsChanged()
        {
            RaisePropertyChanged(() => AnyToggleButtonActive);

            if (_nextCloseButtonController != null)
                _nextCloseButtonController.UpdateButtonStates();
        }
        #endregion

        #region Toggle Steps based on Audiologist Preferences

        /// <summary>
        /// False before the steps are built, and false when no selectable step is selected.
        /// </summary>
        public bool AnyToggleButtonActive
        {
            get
            {
                var steps = StepViewModels;
                if (steps == null)
                    return false;

                return
                    steps.Where(step => step.IsSelectableStep)
                        .Any(
                            step =>
                                step.IsSelected);
            }
        }

        /// <summary>
        /// Each step starts from its stored boolean preference. Two overrides then apply to every
        /// step, selectable or not.
        /// </summary>
        public void SetSelectionsBasedOnUserPreferences()
        {
            bool isP1FirmwareAndRealEarSoftwareWordSize = FittingModel.RightFittingInstrument?.Instrument?.IsTatraOrNewer() == true ||
                                                          FittingModel.LeftFittingInstrument?.Instrument?.IsTatraOrNewer() == true;

            bool isT1FirmwareWithAudioProbe = FittingModel.RightFittingInstrument?.Instrument?.IsTeslaOrNewer() == true ||
                                              FittingModel.LeftFittingInstrument?.Instrument?.IsTeslaOrNewer() == true;

            // Example: a pediatric fitting with a Tatra-or-newer instrument on either side gets
            // best fit unticked, whatever was stored.
            bool isRimPedi = (isP1FirmwareAndRealEarSoftwareWordSize && IsPediatric);
            bool isT1OrNewer = (isT1FirmwareWithAudioProbe);

            foreach (var stepVM in StepViewModels)
            {
                bool selection = UserPreferencesManagerProxy.Manager.GetBoolPreference(stepVM.UserPref);

                if (isRimPedi && stepVM.UserPref == UserPreference.eUserPreference_AutoPathWizard_BestFit)
                {
                    // deselect best fit for P1 and pediatric patient
                    selection = false;
                }

                // The reset data log step is forced on only for Tesla-or-newer fittings, and only
                // when that step is not selectable.
                if (isT1OrNewer && stepVM.UserPref == UserPreference.eUserPreference_AutoPathWizard_ResetDataLog && stepVM.IsSelectableStep == false)
                {
                    // For Tesla and above, always ensure we turn the datalog back on.
                    selection = true;
                }

                stepVM.IsSelected = selection;
            }
        }
        #endregion

        /// <summary>
        /// Usage is tracked before any check. An invalid sound card ends with a warning.
        /// </summary>
        void _nextCloseButtonController_SpeechMappingClicked(object sender, EventArgs e)
        {
            TrackData.AutoPathSpeechMappingClicked();

            if (!VolumeController.IsSoundCardValid)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundCardErrorMessage), UITranslator.GetString(InspireStringEnums.InspireStringKeys.TITLE_SoundCardErrorMessage), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
            }
            else
            {
                // Starts from the bound fitting's current side, then drops each side whose
                // instrument lacks SpeechMapping.
                Hia.Audiology.SideHelper sides = new Hia.Audiology.SideHelper(CurrentViewManager.Instance.BoundFittingState.CurrentSide);

                foreach (Hia.Audiology.Side side in sides.SingleSideIterator)
                {
                    if (!FittingModel.FittingDataManager.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechMapping))
                    {
                        // remove this side so we dont check it
                        sides.Remove(side);
                    }
                }

                // Only the remaining sides are checked for main real-time support. Failing the
                // check shows a warning and leaves the wizard open.
                if (
                    !FittingModel.FittingDataManager.RealTimeManager.IsRealTimeSupportedOnAllSides(
                        sides.Side, RealTimeSupport.Main, false))
                {
                   SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.TOOLSLIVE23), String.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                }
                else
                {
                    // The flag is set before the close button is triggered, so the closing path
                    // can tell this close came from speech mapping.
                    SpeechMappingWizardButtonClicked = true;
                    AutofitWizardPanelButtons.CloseButtonClick(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Stays true once set. Nothing in this class clears it.
        /// </summary>
        public bool SpeechMappingWizardButtonClicked { get; private set; }

        /// <summary>
        /// True from WizardBegun until the next reset.
        /// </summary>
        public bool HasAutoPathBeenStarted { get; private set; }

        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshSpeechMappingButtonVisible();
        }

        /// <summary>
        /// Does nothing until the panel buttons have been assigned. The button shows only when the
        /// gate is open, the fitting supports speech mapping and the application is in full mode.
        /// </summary>
        private void RefreshSpeechMappingButtonVisible()
        {
            if (AutofitWizardPanelButtons != null)
            {
                AutofitWizardPanelButtons.SpeechMappingButtonVisible = _AllowShowSpeechMappingButton && FittingModel.SupportsFeature(FittingFeatures.SpeechMapping) && AppController.Instance.InspireIsInFullMode;
            }
        }

        /// <summary>
        /// For pediatric fittings, sets the DSL v5 fitting formula on the current sides
        /// and shows the DSL options dialog when a current side supports it.
        /// </summary>
        public void ConfigureDSLv5Options(ref bool close)
        {
            // Adults return immediately, with no formula change and close left untouched.
            if (IsPediatric == false)
            {
                return;
            }

            // DSL5 is set on every current side, including sides that will not get the options
            // dialog.
            foreach (var side in new SideHelper(FittingModel.CurrentSide).SingleSideIterator)
            {
                FittingModel.GetSideContext(side).FittingInstrument.ModelAndTargetParameters.FittingFormula = Hia.Audiology.FittingFormula.DSL5;
            }


            // Only current sides that also support DSL get the dialog. With no overlap the method
            // returns and close is left untouched.
            var workingSide = new SideHelper(this.CurrentSide).GetIntersection(DSLIOOptionsDirector.GetDslSupportedSide(this.FittingModel));
            if (workingSide == Side.None)
            {
                return;
            }

            WPFDialog dialog = new WPFDialog();
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            dialog.Content = new DSLIOOptionsView();
            bool cancelled = false;

            DSLIOOptionsViewModel dslIOViewModel = new DSLIOOptionsViewModel(ViewModelContext);
            // The view model's close command shuts the dialog and records whether it was
            // cancelled. ShowDialog blocks until then.
            dslIOViewModel.CloseCommandExecuted += (object sender, DSLIOOptionsDialogCloseEventArgs e) =>
            {
                dialog.ForceClose();
                cancelled = e.Cancelled;
            };
            dslIOViewModel.IsActive = true;
            dslIOViewModel.UpdateUIForAutopath = true;

            dialog.DataContext = dslIOViewModel;
            dialog.ShowDialog();

            // Close follows the dialog's cancel result. If the dialog closes any other way, it
            // stays false.
            close = cancelled;
        }

        #region PanelType enum

        /// <summary>
        /// The panels the wizard can show. ShowPanelType picks one, and OnComplete always returns
        /// to Main.
        /// </summary>
        public enum PanelType
        {
            Main,
            ExpLvl,
            FittingFormula,
            LegacyRealEar,
            AdvancedRealEar
        }

        #endregion
    }
}
