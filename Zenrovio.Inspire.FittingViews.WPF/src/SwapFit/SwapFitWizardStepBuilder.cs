/*
 * Builds the swap-fit wizard by asking the data builder for wizard data and then filling two lists
 * in step: step names go into the steps view model, and step view models go into WizardSteps. The
 * lists keep the order Begin, one options step per qualifying ear, Transfer, Complete. BuildSteps
 * must run before WizardSteps, WizardData or SwapFitSide hold anything. Which ears get an options
 * step depends on the connected fitting instruments from the context, not on the session
 * instruments.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    [Export(typeof(ISwapFitWizardStepBuilder))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SwapFitWizardStepBuilder : ISwapFitWizardStepBuilder
    {
        private Side _SwapFitSide;
        private SwapFitWizardData _WizardData;
        private IFeatureCommandExecutor _FeatureCommandExecutor;
        /// <summary>
        /// The progress callback and next command are kept only so they can be handed to
        /// TransferViewModel when the steps are built.
        /// </summary>
        private System.Action<int, Side> _UpdateProgress;
        private ICommand _NextCommand;
        private FittingInstrument _RightFI;
        private FittingInstrument _LeftFI;
        private IFittingViewModelContext _Context;
        private ISwapFitWizardDataBuilder _WizardDataBuilder;
        private IDefaultViewHelper _DefaultViewHelper;

        /// <summary>
        /// Also passed on only to TransferViewModel.
        /// </summary>
        public ICopyHelper _CopyHelper { get; private set; }

        [ImportingConstructor]
        public SwapFitWizardStepBuilder(ISwapFitWizardDataBuilder wizardDataBuilder, ISwapFitStepsViewModel stepsViewModel, IFeatureCommandExecutor featureCommandExecutor, IDefaultViewHelper defaultViewHelper, ICopyHelper copyHelper, IFittingViewModelContext context)
        {
	        _Context = context;
	        _RightFI = context.RightInstrument;
	        _LeftFI = context.LeftInstrument;
            _WizardDataBuilder = wizardDataBuilder;
            StepsViewModel = stepsViewModel;
            WizardSteps = new ObservableCollection<ISwapFitWizardViewModel>();
            _FeatureCommandExecutor = featureCommandExecutor;
            _CopyHelper = copyHelper;
            _DefaultViewHelper = defaultViewHelper;
        }

        public ObservableCollection<ISwapFitWizardViewModel> WizardSteps { get; private set; }

        public ISwapFitStepsViewModel StepsViewModel { get; private set; }

        public SwapFitWizardData WizardData { get { return _WizardData; } }

        /// <summary>
        /// Before BuildSteps runs, WizardData is null, so this reports NONE rather than throwing.
        /// </summary>
        public Side SwapFitSide => WizardData?.SwapFitSide ?? Side.None;

        public void BuildSteps(System.Action<int, Side> updateProgress, ICommand nextCommand)
        {
            _UpdateProgress = updateProgress;
            _NextCommand = nextCommand;
            // The data builder works out the swap side from the connected and session instruments.
            // That side is cached here because SetupSelectOptionsStep iterates over it.
            _WizardData = _WizardDataBuilder.GetWizardData();
            _SwapFitSide = _WizardData.SwapFitSide;

            SetupWizardSteps();
        }

        private void SetupWizardSteps()
        {
            StepsViewModel.AddStep(UITranslator.GetString(InspireStringKeys.SwapFitStep_BeginSwap));
            // Each view model is added next to its step name so that index n in WizardSteps
            // matches the nth step name.
            WizardSteps.Add(new BeginSwapFitViewModel(_WizardData, _Context));

            SetupSelectOptionsStep();
            StepsViewModel.AddStep(UITranslator.GetString(InspireStringKeys.SwapFitStep_Transfer));
            StepsViewModel.AddStep(UITranslator.GetString(InspireStringKeys.SwapFitStep_Complete));

            // Runs once all step names are added, so with none current the first step, Begin,
            // becomes current.
            StepsViewModel.MoveCurrentStepToNext();
            
            // Transfer and Complete view models are added after the options steps, so WizardSteps
            // keeps the same order as the step names.
            WizardSteps.Add(new TransferViewModel(_WizardData, _FeatureCommandExecutor, _UpdateProgress, _NextCommand, _CopyHelper, _Context));
            WizardSteps.Add(new CompleteSwapFitViewModel(_WizardData, _DefaultViewHelper, _Context));
        }

        private void SetupSelectOptionsStep()
        {
            // An options step is added only for RIC or BTE devices that are not CROS transmitters;
            // other ears get no options step.
            _SwapFitSide.DoForApplicableSides(side => {
                // The CROS check comes first, so a transmitter gets no options step even when it
                // is RIC or BTE.
                if (!IsFittingAidACrosTransmitter(side))
                {
                    if ((IsFittingAidARIC(side) || IsFittingAidABTE(side)))
                    {
                        // The view model and its step name are added together, keeping both lists
                        // aligned however many ears qualify.
                        WizardSteps.Add(new SelectOptionsViewModel(_WizardData, side, _Context));
                        AddSelectOptionStepWithSide(side);
                    }
                }

            });
        }

        /// <summary>
        /// For example, a left ear yields the options label, then " - ", then the translated Left
        /// string.
        /// </summary>
        private void AddSelectOptionStepWithSide(Side side)
        {
            // Any side other than RIGHT is labelled Left.
            StepsViewModel.AddStep(UITranslator.GetString(InspireStringKeys.SwapFitStep_SelectOptions) + " - " +
                                   ((side == Side.Right) ? UITranslator.GetString(InspireStringKeys.Right) : UITranslator.GetString(InspireStringKeys.Left)));
        }

        private FittingInstrument GetInstrument(Side side)
        {
            // Any side other than LEFT, including BINAURAL or NONE, maps to the right fitting
            // instrument.
            return side == Side.Left ? _LeftFI : _RightFI;
        }

        private bool IsFittingAidARIC(Side side)
        {
            var instrument = GetInstrument(side).Instrument;
            // An empty ear, with a null instrument, counts as not RIC, so it cannot add an options
            // step through this check.
            if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverInChannel))
            {
                return true;
            }

            return false;
        }

        private bool IsFittingAidACrosTransmitter(Side side)
        {
            var instrument = GetInstrument(side).Instrument;
            return instrument != null && instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter;
        }

        private bool IsFittingAidABTE(Side side)
        {
            var instrument = GetInstrument(side).Instrument;
            // The null test is on the device, but the BTE answer comes from the fitting
            // instrument's acoustic option side manager.
            var fittingInstrument = GetInstrument(side);

            if (instrument != null && IsInstrumentABTE(fittingInstrument))
            {
                return true;
            }

            return false;
        }

        private static bool IsInstrumentABTE(FittingInstrument fittingInstrument)
        {
            // Reads the flag directly with no null checks on the manager. Callers reach it only
            // after confirming the ear has an instrument.
            return fittingInstrument.AcousticOptionSideManager.IsInstrumentABTE;
        }
    }

}
