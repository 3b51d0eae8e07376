/*
 * Runs a real-ear measurement screen through an ordered list of stages: an optional insertion
 * animation, graphs, results after a measurement, and a removal animation. The screen is hosted
 * either stand-alone or inside an automated path. Any change of stage, measure type or running
 * state goes through RefreshForCurrentStage, which gathers labels, animation and command
 * visibility into a ChangeableParameters object and then copies them to bindable properties. A
 * measurement is started through the services' command executor. Its initiated and completed
 * events set IsAdvancedRealEarMeasurementInProcess, and that setter advances the stage. Each ear's
 * Predicted/Measured switch follows that instrument's RealEarMode, and a user change to it is
 * passed to the measurement manager. SetActive attaches the event handlers and SetInactive removes
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    /// <summary>
    /// The part is exported as non-shared in MEF, so each import gets its own instance with its own
    /// stage list, commands and event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AdvancedRealEarViewModel : AdjustmentFittingViewModel
    {
        #region Initialization
        /// <summary>
        /// The order of the steps below matters. The container type is set before the stage list
        /// and instructions read it, the adjustments before the response view model is built from
        /// them, and the commands before the measure-type setter writes their tooltips.
        /// </summary>
        [ImportingConstructor]
        public AdvancedRealEarViewModel(
            AdvancedRealEarContainerType advancedRealEarContainerType,
            IAdvancedRealEarServicesProvider advancedRealEarServicesProvider, 
            IBinauralTransactionManager binauralTransactionManager, IFittingViewModelContext context) : base(context)
        {
            // Assigned first because the stage list built below, the header flag and the fourth
            // initial instruction all read it.
            AREContainerType = advancedRealEarContainerType;

            // The transaction manager may be null; only the services provider is checked below.
            _AdvancedRealEarServices = advancedRealEarServicesProvider;
            _BinauralTransactionManager = binauralTransactionManager;

            // A null services provider throws before any adjustment, command or stage is built, so
            // no half-built view model remains.
            if (_AdvancedRealEarServices == null)
            {
                throw new ArgumentNullException("The 'IAdvancedRealEarManagementProvider' service must be implemented by the serviceProvider passed.");
            }

            // An ear counts as supporting the feature only when its RemSideManager reports
            // Supported for real ear.
            SetFeatureSupportedSide(side => GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement)
                == Inspire.Framework.FittingLogicCore.RemSideManager.SupportedStatuses.Supported);

            // Holds one adjustment per single ear, each with two options: index 0 is Predicted and
            // index 1 is Measured, matching PredictedAdjustmentPosition and
            // MeasuredAdjustmentPosition. Side.Both has no entry, so GetResponseFittingAdjustment
            // returns null for it.
            _ResponseFittingAdjustments = new Dictionary<Side, FittingAdjustment>();
            _ResponseFittingAdjustments.Add(Side.Left, new FittingAdjustment("LeftResponseFitting", new string[] { UITranslator.GetString(InspireStringKeys.ButtonPredicted), UITranslator.GetString(InspireStringKeys.ButtonMeasured) }));
            _ResponseFittingAdjustments.Add(Side.Right, new FittingAdjustment("RightResponseFitting", new string[] { UITranslator.GetString(InspireStringKeys.ButtonPredicted), UITranslator.GetString(InspireStringKeys.ButtonMeasured) }));

            // The factory builds the view model from GetResponseFittingAdjustment, so the
            // dictionary must be filled before this call.
            CurrentFittingResponse = 
                RefreshAdjustmentViewModel(
                CurrentFittingResponse, 
                new OptionAdjustmentViewModelFactory(), 
                GetResponseFittingAdjustment);

            // The display options are built on top of the input selection object, so the input
            // properties must exist first.
            _InputSelectProperties = new InputSelectProperties();
            _DisplayOptionProperties = new DisplayOptionProperties(_InputSelectProperties);

            // Close and Done share the same execute and can-execute logic; only their visibility
            // per stage differs.
            _CloseCommand = CreateCommand(CanExecuteClose, ExecuteClose, "");
            _DoneCommand = CreateCommand(CanExecuteClose, ExecuteClose, "");
            // Both measure commands share CanExecuteEitherMeasure; they differ only in the measure
            // type they set before running.
            _MeasureAndMatchCommand = CreateCommand(CanExecuteMeasureAndMatch, ExecuteMeasureAndMatch, "");
            _MeasureOnlyCommand = CreateCommand(CanExecuteMeasureOnly, ExecuteMeasureOnly, "");
            _NextCommand = CreateCommand(CanExecuteNext, ExecuteNext, "");
            _CancelCommand = CreateCommand(CanExecuteCancel, ExecuteCancel, "");
            _ReturnToSetupCommand = CreateCommand(CanExecuteReturnToSetup, ExecuteReturnToSetup, "");
            _DisplayOptionsCommand = CreateCommand(CanExecuteDisplayOptions, ExecuteDisplayOptions, "");
            _InputSelectCommand = CreateCommand(CanExecuteInputSelect, ExecuteInputSelect, "");
            // The retry tooltips start empty here and are filled in when
            // CurrentAdvancedRealEarMeasureType is set below.
            _RetryRightCommand = CreateCommand(CanExecuteRetryRight, ExecuteRetryRight, "");
            _RetryBinauralCommand = CreateCommand(CanExecuteRetryBinaural, ExecuteRetryBinaural, "");
            _RetryLeftCommand = CreateCommand(CanExecuteRetryLeft, ExecuteRetryLeft, "");
            // Only the copy commands get a fixed tooltip; the retry tooltips change with the
            // measure type.
            _CopyRightToLeftCommand = CreateCommand(CanExecuteCopyRightToLeft, ExecuteCopyRightToLeft, UITranslator.GetString(InspireStringKeys.AdvancedRealEarCopyRightToLeftCommandTooltip));
            _CopyLeftToRightCommand = CreateCommand(CanExecuteCopyLeftToRight, ExecuteCopyLeftToRight, UITranslator.GetString(InspireStringKeys.AdvancedRealEarCopyLeftToRightCommandTooltip));
            
            // MoveToNextStage walks this list by index. With four entries the order is
            // InitialWithAnimation, InitialWithGraphs, AfterMeasure, FinalAnimation; with three,
            // the list starts at InitialWithGraphs. ExecuteReturnToSetup can put the animation
            // back at the front later.
            _Stages = new List<AdvancedRealEarStage>();
            // The insertion animation is shown first for AutoPath, or for stand-alone only when no
            // ear has a measured response yet; otherwise the screen opens on the graphs.
            if (AREContainerType == AdvancedRealEarContainerType.AutoPath
                || ((AREContainerType == AdvancedRealEarContainerType.StandAlone) 
                    && !DoesMeasuredResponseExist(FeatureSupportedSide)))
            {
                _Stages.Add(AdvancedRealEarStage.InitialWithAnimation);
            }
            _Stages.Add(AdvancedRealEarStage.InitialWithGraphs);
            _Stages.Add(AdvancedRealEarStage.AfterMeasure);
            _Stages.Add(AdvancedRealEarStage.FinalAnimation);
            // _Stages[0] is InitialWithAnimation or InitialWithGraphs depending on the check
            // above; the default field value is InitialWithAnimation, so the setter may not
            // refresh and the explicit refresh below is needed.
            CurrentStage = _Stages[0];

            // The header is shown only for AutoPath. It is set once here and raises no change
            // notification.
            DisplayInstructionHeader = (AREContainerType == AdvancedRealEarContainerType.AutoPath);
            LeftRetryInstructions = null;
            RightRetryInstructions = null;

            // Setting the measure type also builds the retry tooltips, which need the retry
            // commands created above.
            CurrentAdvancedRealEarMeasureType = AdvancedRealEarMeasureType.Match;
            // Called explicitly because CurrentStage's setter refreshes only when the value
            // changes.
            RefreshForCurrentStage();
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// The two hosts differ: StandAlone shows the setup, navigation and option commands, while
        /// AutoPath hides every command whose visibility depends on stand-alone mode.
        /// </summary>
        public enum AdvancedRealEarContainerType
        {
            StandAlone = 0,
            AutoPath = 1
        }

        /// <summary>
        /// Rebuilt from the per-ear response adjustments in the constructor and in every
        /// RefreshAdjustmentViewModels call. The view binds the Predicted/Measured switch to it.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel CurrentFittingResponse { get; private set; }

        /// <summary>
        /// Used as the factory callback for the option view model. Any side without a dictionary
        /// entry, including Both and None, yields null.
        /// </summary>
        public IAdjustment GetResponseFittingAdjustment(Side side)
        {
            if (!_ResponseFittingAdjustments.ContainsKey(side))
            {
                return null;
            }
            return _ResponseFittingAdjustments[side];
        }

        public AdvancedRealEarContainerType AREContainerType { get; private set; }
        
        /// <summary>
        /// Reads and writes through the measurement manager. The setter rebuilds the tooltips even
        /// when the value is unchanged and does not call RefreshForCurrentStage; callers get the
        /// stage refresh from a later stage or running-state change.
        /// </summary>
        public AdvancedRealEarMeasureType CurrentAdvancedRealEarMeasureType
        {
            get
            {
                return AdvancedRealEarManager.CurrentAdvancedRealEarMeasureType;
            }
            set
            {
                // The manager holds the measure type; this view only rebuilds the retry tooltips
                // from it.
                AdvancedRealEarManager.CurrentAdvancedRealEarMeasureType = value;

                // The format string gets the measure wording as its first argument and the side
                // name as its second.
                var retryTooltipFormatString = UITranslator.GetString(InspireStringKeys.AdvancedRealEarSetupRetryCommandTooltip);
                var measuringType = (value == AdvancedRealEarMeasureType.Match)
                    ? UITranslator.GetString(InspireStringKeys.AdvancedRealEarSetupCommandMatchChoice)
                    : UITranslator.GetString(InspireStringKeys.AdvancedRealEarSetupCommandMeasureLabel);

                // Each tooltip combines the measure wording with the side name; Both uses the
                // plural side string.
                _RetryBinauralCommand.ToolTip = string.Format(CultureInfo.InvariantCulture,
                     retryTooltipFormatString, measuringType, Side.Both.GetSideString(true));
                _RetryLeftCommand.ToolTip = string.Format(CultureInfo.InvariantCulture,
                    retryTooltipFormatString, measuringType, Side.Left.GetSideString(false));
                _RetryRightCommand.ToolTip = string.Format(CultureInfo.InvariantCulture,
                    retryTooltipFormatString, measuringType, Side.Right.GetSideString(false));
            }
        }
        #endregion

        #region Internal Logic
        /// <summary>
        /// The list _Stages, not these enum values, sets the order. InitialWithAnimation, being the
        /// default value, is what _CurrentStage holds before the constructor assigns a stage.
        /// </summary>
        enum AdvancedRealEarStage
        {
            InitialWithAnimation,
            InitialWithGraphs,
            AfterMeasure,
            FinalAnimation
        }

        /// <summary>
        /// Assigning a different stage rebuilds the whole display through RefreshForCurrentStage;
        /// assigning the stage already current does nothing.
        /// </summary>
        private AdvancedRealEarStage CurrentStage
        {
            get
            {
                return _CurrentStage;
            }
            set
            {
                if (_CurrentStage != value)
                {
                    _CurrentStage = value;
                    RefreshForCurrentStage();
                }
            }
        }

        /// <summary>
        /// Built lazily and cached, so the container type in effect on first access decides the
        /// fourth instruction.
        /// </summary>
        private IEnumerable<InstructionViewModel> InitialInstructions
        {
            get
            {
                if (_InitialInstructions == null)
                {
                    // The IDs run from 0 to 3 in display order; only the text of the fourth entry
                    // depends on the container type.
                    _InitialInstructions = new List<InstructionViewModel>()
                    {
                        new InstructionViewModel(0, UITranslator.GetString(InspireStringKeys.AdvancedRealEarInstructions1)),
                        new InstructionViewModel(1, UITranslator.GetString(InspireStringKeys.AdvancedRealEarInstructions2)),
                        new InstructionViewModel(2, UITranslator.GetString(InspireStringKeys.AdvancedRealEarInstructions3)),
                        new InstructionViewModel(3, UITranslator.GetString(AREContainerType == AdvancedRealEarContainerType.StandAlone
                            ? InspireStringKeys.AdvancedRealEarInstructions4
                            : InspireStringKeys.PerformingRealEarInstruction3))
                    };
                }

                return _InitialInstructions;
            }
        }

        /// <summary>
        /// Built once, holding one empty string per entry of InitialInstructions. Reading it also
        /// forces InitialInstructions to be built and cached.
        /// </summary>
        private List<string> PlaceholderInstructions
        {
            get
            {
                if (_PlaceholderInstructions == null)
                {
                    _PlaceholderInstructions = new List<string>();
                    // One empty entry per initial instruction, four with the current list.
                    for (int i = 0; i < InitialInstructions.Count(); i++)
                    {
                        _PlaceholderInstructions.Add(string.Empty);
                    }
                }
                return _PlaceholderInstructions;
            }
        }

        /// <summary>
        /// Overrides the base rebuild. The response composite is rebuilt with the same factory and
        /// callback as in the constructor, and its change is raised by hand because the
        /// auto-property setter does not notify.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            CurrentFittingResponse = RefreshAdjustmentViewModel(
                CurrentFittingResponse,
                new OptionAdjustmentViewModelFactory(),
                GetResponseFittingAdjustment);

            OnPropertyChanged("CurrentFittingResponse");
            // Re-derives stage visibility and labels after the base adjustments are rebuilt, then
            // syncs each ear's measured or predicted position.
            RefreshForCurrentStage();
            // Only the ears of CurrentSide are synced here, whereas the RealEarModeChanged handler
            // syncs every feature-supported ear.
            UpdateMeasuredStatus(CurrentSide);
            // RefreshForCurrentStage above already refreshed every command. This second pass
            // covers visible commands after UpdateMeasuredStatus may have cleared retry text.
            foreach (var command in _Commands.Where(c => c.IsVisible))
            {
                command.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Attaches the manager, executor, adjustment and instrument handlers for as long as the
        /// view is active. It then reloads the input and display choices from user preferences, so
        /// each activation starts from the stored values.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            // Only FeatureCommandInitiated is attached for the whole active period; the matching
            // completed handler is attached per run inside this handler.
            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.FeatureCommandInitiated += AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            AdvancedRealEarManager.CanCopyLtoRChanged += AdvancedRealEarMeasurementManager_CanCopyLtoRChanged;
            AdvancedRealEarManager.CanCopyRtoLChanged += AdvancedRealEarMeasurementManager_CanCopyRtoLChanged;
            AdvancedRealEarManager.AdvancedRealEarCurvesChanged += AdvancedRealEarManager_AdvancedRealEarCurvesChanged;

            // Both per-ear adjustments are watched, so a click on either switch reaches
            // ResponseFittingAdjustment_PositionChangeAttempted.
            foreach (var adjustment in _ResponseFittingAdjustments.Values)
            {
                adjustment.PositionChangeAttempted += ResponseFittingAdjustment_PositionChangeAttempted;
            }

            // Only ears that support real ear get instrument subscriptions; SetInactive must
            // unsubscribe the same set.
            foreach (var side in new SideHelper(FeatureSupportedSide).SingleSideIterator)
            {
                GetInstrument(side).SameInstrumentConnectedChanged += AdvancedRealEarViewModel_SameInstrumentConnectedChanged;
                GetInstrument(side).ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;
            }

            // The input selection is refreshed before the display options that were built on it.
            _InputSelectProperties.RefreshFromUserPreferences();
            _DisplayOptionProperties.RefreshFromUserPreferences();
        }

        /// <summary>
        /// Removes each subscription that SetActive made, in the same grouping.
        /// FeatureCommandCompleted is not touched here because it is attached only for the length
        /// of a run.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.FeatureCommandInitiated -= AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            AdvancedRealEarManager.CanCopyLtoRChanged -= AdvancedRealEarMeasurementManager_CanCopyLtoRChanged;
            AdvancedRealEarManager.CanCopyRtoLChanged -= AdvancedRealEarMeasurementManager_CanCopyRtoLChanged;
            AdvancedRealEarManager.AdvancedRealEarCurvesChanged -= AdvancedRealEarManager_AdvancedRealEarCurvesChanged;

            foreach (var adjustment in _ResponseFittingAdjustments.Values)
            {
                adjustment.PositionChangeAttempted -= ResponseFittingAdjustment_PositionChangeAttempted;
            }

            foreach (var side in new SideHelper(FeatureSupportedSide).SingleSideIterator)
            {
                GetInstrument(side).SameInstrumentConnectedChanged -= AdvancedRealEarViewModel_SameInstrumentConnectedChanged;
                GetInstrument(side).ModelAndTargetParameters.RealEarModeChanged -= ModelAndTargetParameters_RealEarModeChanged;
            }

            // Only the stand-alone screen commits pending preference changes, such as input and
            // display option choices, when it is left.
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone)
            {
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
            }            
        }       
                
        /// <summary>
        /// Opens a binaural fitting data transaction whose description names the setting being
        /// switched to, for example the measure wording for position 1. The caller owns the
        /// returned disposable.
        /// </summary>
        private IDisposable CreateCurrentSettingUndoTransaction(int position)
        {           
            // Position 1 is MeasuredAdjustmentPosition, so any other value gets the predicted
            // description.
            var transactionDescription = (position == 1)
                ? UITranslator.GetString(InspireStringKeys.AdvancedRealeEarCurrentSettingTransactionDescriptionMeasure)
                : UITranslator.GetString(InspireStringKeys.AdvancedRealeEarCurrentSettingTransactionDescriptionPredict);
                                    
            // Returns null when no transaction manager was supplied; callers disposing the result
            // must allow for that.
            return _BinauralTransactionManager?.CreateBinauralFittingDataTransaction(transactionDescription);
        }
        #endregion

        #region Binaural Override
        public override bool IsBinauralSupported
        {
            get
            {
                // Binaural is offered only when both ears support real ear, even if the base
                // allows it.
                return FeatureSupportedSide == Side.Both && base.IsBinauralSupported;
            }
        }

        protected override bool ShouldApplyChangesBinaurally()
        {
            // True only while UpdateMeasuredStatus sets per-ear positions.
            if (_DisableBinauralAdjustmentBinding)
            {
                return false;
            }
            return base.ShouldApplyChangesBinaurally();
        }
        #endregion

        #region Command Logic
        /// <summary>
        /// Every command is registered in _Commands so RefreshForCurrentStage can hide any command
        /// a stage does not set visible.
        /// </summary>
        private AdvancedRealEarCommand CreateCommand(Func<bool> canExecute, Action execute, string toolTip)
        {
            // Each command keeps its own can-execute and execute delegates and its tooltip; its
            // visibility is set later by RefreshForCurrentStage.
            var command = new AdvancedRealEarCommand(canExecute, execute, toolTip);
            _Commands.Add(command);
            return command;
        }

        /// <summary>
        /// Picks the animation from shell code and style ID, falling back to directional or omni
        /// when no specific style matches; style 15 BTEs with matrix gain of 70 or more use the
        /// power animation.
        /// </summary>
        private AdvancedRealEarAnimationType GetAnimationType(bool isInsert)
        {
            // Uses one current fitting instrument for the whole animation, so both ears show the
            // same style.
            var currentFittingInstrument = GetACurrentFittingInstrument();
            // Only the shell code, style ID, matrix gain and the Directional circuit feature of
            // this instrument decide the result.
            var instrument = currentFittingInstrument.Instrument;
            var shellCode = instrument.Definition.AudiologyInstrumentConfig.ShellCode;
            AdvancedRealEarAnimationType? animationType = null;
            // Example: a BTE with StyleID 15 and Gain 65 gets InsertBTE13 when inserting, and with
            // Gain 70 it gets InsertPowerBTE13. A BTE with StyleID 20 matches no branch and falls
            // through to the directional or omni fallback.
            switch (shellCode)
            {
                case ShellCode.BTE:
                    if (instrument.Definition.AudiologyInstrumentConfig.StyleID == 14)
                    {
                        animationType = isInsert ? AdvancedRealEarAnimationType.InsertBTE312 : AdvancedRealEarAnimationType.RemoveBTE312; 
                    }
                    else if (instrument.Definition.AudiologyInstrumentConfig.StyleID == 15)
                    {
                        if (instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain >= 70)
                        {
                            animationType = isInsert ? AdvancedRealEarAnimationType.InsertPowerBTE13 : AdvancedRealEarAnimationType.RemovePowerBTE13;
                        }
                        else
                        {
                            animationType = isInsert ? AdvancedRealEarAnimationType.InsertBTE13 : AdvancedRealEarAnimationType.RemoveBTE13;
                        }
                    }
                    break;
                // Every RIC style assigns an animation here, so the fallback below is reached only
                // for BTE styles other than 14 and 15 and for shell codes with no case.
                case ShellCode.RIC:
                    if (instrument.Definition.AudiologyInstrumentConfig.StyleID == 36)
                    {
                        animationType = isInsert ? AdvancedRealEarAnimationType.InsertRIC13 : AdvancedRealEarAnimationType.RemoveRIC13;
                    }
                    else if (instrument.Definition.AudiologyInstrumentConfig.StyleID == 34)
                    {
                        animationType = isInsert ? AdvancedRealEarAnimationType.InsertRIC10 : AdvancedRealEarAnimationType.RemoveRIC10;
                    }
                    else
                    {
                        animationType = isInsert ? AdvancedRealEarAnimationType.InsertRIC : AdvancedRealEarAnimationType.RemoveRIC;
                    }
                    break;
            }

            if (!animationType.HasValue)
            {
                // The fallback is chosen by circuit feature: an instrument supporting Directional
                // gets the directional animation, and any other gets omni.
                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                {
                    animationType = isInsert ? AdvancedRealEarAnimationType.InsertDirectional : AdvancedRealEarAnimationType.RemoveDirectional;
                }
                else
                {
                    animationType = isInsert ? AdvancedRealEarAnimationType.InsertOmni : AdvancedRealEarAnimationType.RemoveOmni;
                }
            }

            // Always has a value here because the fallback assigns one on every path.
            return animationType.Value;
        }

        /// <summary>
        /// Rebuilds all stage-dependent display state from scratch; any command not given
        /// visibility in the current case ends up hidden.
        /// </summary>
        private void RefreshForCurrentStage()
        {
            // isAre is true only in stand-alone mode. Each command made visible with isAre
            // therefore stays hidden in AutoPath, while the retry commands in AfterMeasure do not
            // depend on it.
            var isAre = AREContainerType == AdvancedRealEarContainerType.StandAlone;
            var isMatch = CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.Match;
            var isMeasure = !isMatch;
            // A fresh object on each call means anything the current case does not set falls back
            // to false, null or None, so no value carries over from the previous stage.
            var changeable = new ChangeableParameters();

            switch (CurrentStage)
            {
                // The insertion stage offers the setup commands and the instruction list but no
                // graph; the response switch is shown here only in AutoPath.
                case AdvancedRealEarStage.InitialWithAnimation:
                    changeable.IsSideSwitchEnabled = true;
                    changeable.SetIsVisible(_CloseCommand, isAre);
                    changeable.SetIsVisible(_MeasureAndMatchCommand, isAre);
                    changeable.SetIsVisible(_MeasureOnlyCommand, isAre);
                    changeable.SetIsVisible(_InputSelectCommand, isAre);
                    changeable.Instructions = InitialInstructions;
                    changeable.IsCurrentFittingResponseVisible = !isAre;
                    // In this stage the response switch is enabled when either ear of the current
                    // side has measured data.
                    changeable.IsCurrentFittingResponseEnabled = DoesMeasuredResponseExist(CurrentSide);
                    // The animation is looked up again on each refresh of this stage, so it
                    // follows the current fitting instrument at refresh time.
                    changeable.AdvancedRealEarAnimationType = GetAnimationType(true);

                    changeable.Label = UITranslator.GetString(InspireStringKeys.AdvancedRealEarPleaseWaitInstructions);
                    
                    // Compares the ears currently in real-ear mode with the current side to choose
                    // the hint: all, none, or only some of them.
                    var measured = GetMeasuredSide(CurrentSide);
                                        
                    // Example: with CurrentSide Both and only Left in real-ear mode, measured is
                    // Left, which is neither Both nor None, so the binaural-measured hint is used.
                    if (measured == CurrentSide)
                    {
                        changeable.SubText = UITranslator.GetString(InspireStringKeys.AdvancedRealEarOverlayInstructions);
                    }
                    else if (measured == Side.None)
                    {
                        changeable.SubText = UITranslator.GetString(InspireStringKeys.AdvancedRealEarInitialInstructionsNoMeasured);
                    }
                    else
                    {
                        changeable.SubText = UITranslator.GetString(InspireStringKeys.AdvancedRealEarInitialInstructionsBinauralMeasured);
                    }
                    break;

                case AdvancedRealEarStage.InitialWithGraphs:
                    // Side switching is locked while a measurement runs so the result cannot land
                    // on a different view side.
                    changeable.IsSideSwitchEnabled = !IsAdvancedRealEarMeasurementInProcess;
                    changeable.IsGraphDisplayed = true;
                    changeable.SetIsVisible(_CloseCommand, isAre && !IsAdvancedRealEarMeasurementInProcess);
                    changeable.SetIsVisible(_CancelCommand, isAre && IsAdvancedRealEarMeasurementInProcess);
                    // The measure commands stay visible during a run; CanExecuteEitherMeasure
                    // disables them while a measurement is in process.
                    changeable.SetIsVisible(_MeasureAndMatchCommand, isAre);
                    changeable.SetIsVisible(_MeasureOnlyCommand, isAre);
                    changeable.SetIsVisible(_InputSelectCommand, isAre);
                    changeable.SetIsVisible(_DisplayOptionsCommand, isAre);
                    // Measure-only hides the response switch during measuring; match keeps it
                    // shown but disabled.
                    changeable.IsCurrentFittingResponseVisible = !(IsAdvancedRealEarMeasurementInProcess && isMeasure);
                    changeable.IsCurrentFittingResponseEnabled = !IsAdvancedRealEarMeasurementInProcess;
                    // The copy commands need both ears to support the feature and match mode;
                    // whether each is enabled comes from the manager's CanCopy flags.
                    changeable.SetIsVisible(_CopyRightToLeftCommand, FeatureSupportedSide == Side.Both && isMatch);
                    changeable.SetIsVisible(_CopyLeftToRightCommand, FeatureSupportedSide == Side.Both && isMatch);
                    // Entering the graphs stage clears earlier failure messages, which also
                    // refreshes the retry command states.
                    RightRetryInstructions = null;
                    LeftRetryInstructions = null;


                    // Label priority here is: a running measurement names the current side;
                    // otherwise match mode with measured data shows the click-to-match text; in
                    // every other case Label and SubText stay null.
                    if (IsAdvancedRealEarMeasurementInProcess)
                    {
                        changeable.Label = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(isMatch
                            ? InspireStringKeys.AdvancedRealEarInProcess
                            : InspireStringKeys.AdvancedRealEarMeasureInProcess),
                            CurrentSide.GetSideString(true));
                    }
                    else if (isMatch && DoesMeasuredResponseExist(CurrentSide))
                    {
                        changeable.Label = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AdvancedRealEarLabelClickToMatch));
                        changeable.SubText = UITranslator.GetString(InspireStringKeys.AdvancedRealEarDescriptionClickToMatch);
                    }
                    break;

                // Reached when a measurement finishes. Next and Return to setup replace Close
                // here, matching CanExecuteClose, which refuses AfterMeasure.
                case AdvancedRealEarStage.AfterMeasure:
                    changeable.IsGraphDisplayed = true;
                    changeable.SetIsVisible(_CancelCommand, isAre && IsAdvancedRealEarMeasurementInProcess);
                    changeable.SetIsVisible(_DisplayOptionsCommand, isAre);
                    changeable.SetIsVisible(_ReturnToSetupCommand, isAre);
                    changeable.SetIsVisible(_NextCommand, isAre);
                    // Measure-only results have no fitted response to switch, so the switch is
                    // shown only for match.
                    changeable.IsCurrentFittingResponseVisible = isMatch;
                    changeable.IsCurrentFittingResponseEnabled = !IsAdvancedRealEarMeasurementInProcess;
                    // A retry started from this stage keeps the stage, so the in-process label is
                    // needed here as well as in InitialWithGraphs.
                    if (IsAdvancedRealEarMeasurementInProcess)
                    {
                        changeable.Label = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(isMatch
                                ? InspireStringKeys.AdvancedRealEarInProcess
                                : InspireStringKeys.AdvancedRealEarMeasureInProcess),
                                CurrentSide.GetSideString(true));
                    }
                    else
                    {
                        // Measure-only results show the gain-points label with no subtext, while
                        // match shows the click-to-match label with the view-results description.
                        changeable.Label = isMatch
                            ? string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AdvancedRealEarLabelClickToMatch))
                            : string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AdvancedRealEarLabelGainPoints));
                        changeable.SubText = isMatch 
                            ? UITranslator.GetString(InspireStringKeys.AdvancedRealEarDescriptionViewResults)
                            : null;
                    }
                    
                    changeable.SetIsVisible(_CopyRightToLeftCommand, FeatureSupportedSide == Side.Both && isMatch);
                    changeable.SetIsVisible(_CopyLeftToRightCommand, FeatureSupportedSide == Side.Both && isMatch);
                    // Retry buttons are always visible after a measurement; CanExecuteRetry
                    // decides whether each is enabled.
                    changeable.SetIsVisible(_RetryRightCommand, true);
                    changeable.SetIsVisible(_RetryBinauralCommand, true);
                    changeable.SetIsVisible(_RetryLeftCommand, true);
                    break;

                // The removal stage shows the removal animation with blinking text; Done runs the
                // same close logic as Close, and CanExecuteClose allows it here outside a run.
                case AdvancedRealEarStage.FinalAnimation:
                    changeable.SetIsVisible(_DoneCommand, isAre);
                    changeable.AdvancedRealEarAnimationType = GetAnimationType(false);
                    changeable.Label = UITranslator.GetString(InspireStringKeys.AdvancedRealEarEarShapeInstruction);
                    changeable.SubText = isAre 
                        ? UITranslator.GetString(InspireStringKeys.AdvancedRealEarStandaloneEarShapeInstruction)
                        : UITranslator.GetString(InspireStringKeys.AdvancedRealEarLabelSaveProgress);

                    changeable.IsBlinkText = true;
                    break;
            }

            // The changeable values are copied at the end so each property raises one notification
            // per refresh.
            IsSideSwitchEnabled = changeable.IsSideSwitchEnabled;
            IsGraphDisplayed = changeable.IsGraphDisplayed;
            IsCurrentFittingResponseVisible = changeable.IsCurrentFittingResponseVisible;
            IsCurrentFittingResponseEnabled = changeable.IsCurrentFittingResponseEnabled;
            Instructions = changeable.Instructions;
            Label = changeable.Label;
            SubText = changeable.SubText;
            AdvancedRealEarAnimationType = changeable.AdvancedRealEarAnimationType;
            IsBlinkText = changeable.IsBlinkText;

            foreach(var command in _Commands)
            {
                // Commands not mentioned for this stage default to hidden via GetIsVisible.
                command.IsVisible = changeable.GetIsVisible(command);
                command.FireCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// Example: with three stages starting at InitialWithGraphs, a call from AfterMeasure at
        /// index 1 moves to FinalAnimation. A call from FinalAnimation at index 2 fails the bound
        /// check and leaves the stage as it is.
        /// </summary>
        private void MoveToNextStage()
        {
            // Does nothing at the last stage or if the current stage is not in the list.
            int index = _Stages.IndexOf(CurrentStage);
            if (index >= 0 && index + 1 < _Stages.Count)
            {
                CurrentStage = _Stages[index + 1];
            }
        }

        /// <summary>
        /// Collects one stage's display values; anything left unset falls back to false, null or no
        /// animation.
        /// </summary>
        private class ChangeableParameters
        {
            /// <summary>
            /// Keyed by command reference. A later SetIsVisible for the same command in one case
            /// overwrites the earlier value.
            /// </summary>
            private Dictionary<AdvancedRealEarCommand, bool> _CommandIsVisibleMappings = new Dictionary<AdvancedRealEarCommand, bool>();

            public ChangeableParameters()
            {
                // None is set explicitly, so a stage without an animation clears the one shown
                // before.
                AdvancedRealEarAnimationType = AdvancedRealEarAnimationType.None;
            }
            public bool IsSideSwitchEnabled { get; set; }
            public bool IsGraphDisplayed { get; set; }
            public AdvancedRealEarAnimationType AdvancedRealEarAnimationType { get; set; }
            public bool IsCurrentFittingResponseVisible { get; set; }
            public bool IsCurrentFittingResponseEnabled { get; set; }
            public IEnumerable<InstructionViewModel> Instructions { get; set; }
            public string Label { get; set; }
            public string SubText { get; set; }
            public bool IsBlinkText { get; set; }

            public void SetIsVisible(AdvancedRealEarCommand command, bool isVisible)
            {
                _CommandIsVisibleMappings[command] = isVisible;
            }

            public bool GetIsVisible(AdvancedRealEarCommand command)
            {
                // Commands the stage did not mention are reported as hidden.
                if (!_CommandIsVisibleMappings.ContainsKey(command))
                {
                    return false;
                }
                return _CommandIsVisibleMappings[command];
            }
        }
        #endregion

        #region Data Binding

        /// <summary>
        /// The bindable setters below raise PropertyChanged only on a real change, except
        /// Instructions, which notifies on every assignment.
        /// </summary>
        public bool IsSideSwitchEnabled
        {
            get 
            { 
                return _IsSideSwitchEnabled; 
            }
            private set
            {
                if (_IsSideSwitchEnabled != value)
                {
                    _IsSideSwitchEnabled = value;
                    OnPropertyChanged("IsSideSwitchEnabled");
                }
            }
        }

        public bool IsGraphDisplayed
        {
            get
            {
                return _IsGraphDisplayed;
            }
            private set
            {
                if (_IsGraphDisplayed != value)
                {
                    _IsGraphDisplayed = value;
                    OnPropertyChanged("IsGraphDisplayed");
                }
            }
        }

        /// <summary>
        /// In this class it is written only by the executor's initiated and completed handlers. Its
        /// setter both moves the stage and refreshes the visible commands.
        /// </summary>
        public bool IsAdvancedRealEarMeasurementInProcess
        {
            get
            {
                return _IsAdvancedRealEarMeasurementInProcess;
            }
            private set
            {
                if (_IsAdvancedRealEarMeasurementInProcess != value)
                {
                    _IsAdvancedRealEarMeasurementInProcess = value;
                    // Clearing the in-process flag advances the stage unless already in
                    // AfterMeasure, so a finished measurement moves InitialWithGraphs to
                    // AfterMeasure; a second measurement started from AfterMeasure only refreshes
                    // and stays there.
                    if (!_IsAdvancedRealEarMeasurementInProcess 
                        && _CurrentStage != AdvancedRealEarStage.AfterMeasure)
                    {
                        MoveToNextStage();
                    }
                    else if (_IsAdvancedRealEarMeasurementInProcess && (_CurrentStage == AdvancedRealEarStage.InitialWithAnimation))
                    {
                        // Starting a run while the insertion animation shows skips straight to
                        // InitialWithGraphs, where the in-process label and Cancel are shown.
                        MoveToNextStage();
                    }
                    else
                    {
                        // Any other change, such as a run starting in InitialWithGraphs or
                        // AfterMeasure or ending in AfterMeasure, only redraws the current stage.
                        RefreshForCurrentStage();
                    }
                    // Only visible commands are re-queried; hidden ones get their state refreshed
                    // on the next RefreshForCurrentStage.
                    foreach (var command in _Commands.Where(c => c.IsVisible))
                    {
                        command.FireCanExecuteChanged();
                    }
                    // Notified last, so listeners see a stage and commands that already match the
                    // new value.
                    OnPropertyChanged("IsAdvancedRealEarMeasurementInProcess");
                }              
            }           
        }

        /// <summary>
        /// This class sets it only from RefreshForCurrentStage; None means no animation is shown.
        /// </summary>
        public AdvancedRealEarAnimationType AdvancedRealEarAnimationType
        {
            get
            {
                return _AdvancedRealEarAnimationType;
            }
            set
            {
                if (_AdvancedRealEarAnimationType != value)
                {
                    _AdvancedRealEarAnimationType = value;
                    OnPropertyChanged("AdvancedRealEarAnimationType");
                }
            }
        }

        /// <summary>
        /// The list is replaced rather than changed in place, which is why every assignment
        /// notifies.
        /// </summary>
        public IEnumerable<InstructionViewModel> Instructions
        {
            get
            {
                return _Instructions;
            }
            private set
            {
                _Instructions = value;
                OnPropertyChanged("Instructions");
            }
        }

        /// <summary>
        /// Fixed at construction from the container type, so binding reads it once.
        /// </summary>
        public bool DisplayInstructionHeader { get; private set; }

        public bool IsBlinkText 
        {
            get 
            { 
                return _IsBlinkText; 
            } 
            set
            {
                if (_IsBlinkText != value)
                {
                    _IsBlinkText = value;
                    OnPropertyChanged("IsBlinkText");
                }
            }
        }

        public string Label
        {
            get
            {
                return _Label;
            }
            private set
            {
                if (_Label != value)
                {
                    _Label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        public string SubText
        {
            get
            {
                return _SubText;
            }
            private set
            {
                if (_SubText != value)
                {
                    _SubText = value;
                    OnPropertyChanged("SubText");
                }
            }
        }

        /// <summary>
        /// Non-null text marks a failed left measurement from the last completion.
        /// CanExecuteDisplayOptions disables display options in AfterMeasure when both sides hold
        /// text, and a change here makes the left and binaural retry commands re-query.
        /// </summary>
        public string LeftRetryInstructions
        {
            get
            {
                return _LeftRetryInstructions;
            }
            set
            {
                if (_LeftRetryInstructions != value)
                {
                    _LeftRetryInstructions = value;
                    OnPropertyChanged("LeftRetryInstructions");
                    _RetryLeftCommand.FireCanExecuteChanged();
                    _RetryBinauralCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The right-ear counterpart of LeftRetryInstructions. A change here makes the right and
        /// binaural retry commands re-query.
        /// </summary>
        public string RightRetryInstructions
        {
            get
            {
                return _RightRetryInstructions;
            }
            set
            {
                if (_RightRetryInstructions != value)
                {
                    _RightRetryInstructions = value;
                    OnPropertyChanged("RightRetryInstructions");
                    _RetryRightCommand.FireCanExecuteChanged();
                    _RetryBinauralCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// In this class it is set only through RefreshForCurrentStage and shows or hides the
        /// Predicted/Measured switch.
        /// </summary>
        public bool IsCurrentFittingResponseVisible
        {
            get
            {
                return _IsCurrentFittingResponseVisible;
            }
            set
            {
                if (_IsCurrentFittingResponseVisible != value)
                {
                    _IsCurrentFittingResponseVisible = value;
                    OnPropertyChanged("IsCurrentFittingResponseVisible");
                }
            }
        }

        /// <summary>
        /// Enabled state of the same switch; apart from the insertion stage, it is false whenever a
        /// measurement is running.
        /// </summary>
        public bool IsCurrentFittingResponseEnabled
        {
            get
            {
                return _IsCurrentFittingResponseEnabled;
            }
            set
            {
                if (_IsCurrentFittingResponseEnabled != value)
                {
                    _IsCurrentFittingResponseEnabled = value;
                    OnPropertyChanged("IsCurrentFittingResponseEnabled");
                }
            }
        }

        /// <summary>
        /// An immutable pair of ordinal and display text for one setup instruction;
        /// InitialInstructions gives IDs 0 to 3.
        /// </summary>
        public class InstructionViewModel
        {
            private readonly int _id;
            private readonly string _text;
            public int ID { get { return _id; } }
            public string Text { get { return _text; } }

            public InstructionViewModel(int id, string text)
            {
                _id = id;
                _text = text;
            }
        }

        /// <summary>
        /// Created once in the constructor and reloaded in SetActive. In stand-alone mode,
        /// RunAdvancedRealEarCommand reads its soft, average and loud selections.
        /// </summary>
        public InputSelectProperties InputSelectProperties
        {
            get
            {
                return _InputSelectProperties;
            }
        }

        /// <summary>
        /// Built over the same input selection object and reloaded from user preferences after it
        /// in SetActive.
        /// </summary>
        public DisplayOptionProperties DisplayOptionProperties
        {
            get
            {
                return _DisplayOptionProperties;
            }
        }

        #region Commands        
        /// <summary>
        /// Each public command property returns the same instance created in the constructor for
        /// the life of the view model.
        /// </summary>
        public IHideableCommand CloseCommand
        {
            get
            {
                return _CloseCommand;
            }
        }

        public IHideableCommand MeasureAndMatchCommand
        {
            get
            {
                return _MeasureAndMatchCommand;
            }
        }

        public IHideableCommand MeasureOnlyCommand
        {
            get
            {
                return _MeasureOnlyCommand;
            }
        }

        public IHideableCommand NextCommand
        {
            get
            {
                return _NextCommand;
            }
        }

        public IHideableCommand CancelCommand
        {
            get
            {
                return _CancelCommand;
            }
        }

        public IHideableCommand ReturnToSetupCommand
        {
            get
            {
                return _ReturnToSetupCommand;
            }
        }

        public IHideableCommand DisplayOptionsCommand
        {
            get
            {
                return _DisplayOptionsCommand;
            }
        }

        public IHideableCommand InputSelectCommand
        {
            get
            {
                return _InputSelectCommand;
            }
        }

        public IHideableCommand DoneCommand
        {
            get
            {
                return _DoneCommand;
            }
        }

        public IHideableCommand RetryRightCommand
        {
            get
            {
                return _RetryRightCommand;
            }
        }

        public IHideableCommand RetryBinauralCommand
        {
            get
            {
                return _RetryBinauralCommand;
            }
        }

        public IHideableCommand RetryLeftCommand
        {
            get
            {
                return _RetryLeftCommand;
            }
        }

        public IHideableCommand CopyRightToLeftCommand
        {
            get
            {
                return _CopyRightToLeftCommand;
            }
        }

        public IHideableCommand CopyLeftToRightCommand
        {
            get
            {
                return _CopyLeftToRightCommand;
            }
        }
        #endregion

        #endregion

        #region Field Declaration
        /// <summary>
        /// May be null; CreateCurrentSettingUndoTransaction reaches it through a null-conditional
        /// call.
        /// </summary>
        private IBinauralTransactionManager _BinauralTransactionManager;
        private Dictionary<Side, FittingAdjustment> _ResponseFittingAdjustments;
        private List<AdvancedRealEarStage> _Stages;
        /// <summary>
        /// Holds the enum default InitialWithAnimation until the constructor assigns the first
        /// entry of _Stages.
        /// </summary>
        private AdvancedRealEarStage _CurrentStage;
        private readonly IAdvancedRealEarServicesProvider _AdvancedRealEarServices;
        private IEnumerable<InstructionViewModel> _InitialInstructions;
        private List<string> _PlaceholderInstructions;
        /// <summary>
        /// True only for the span of each per-ear position update in UpdateMeasuredStatus;
        /// ShouldApplyChangesBinaurally reads it.
        /// </summary>
        private bool _DisableBinauralAdjustmentBinding;
        /// <summary>
        /// Option indexes in the response adjustments, matching the Predicted then Measured order
        /// given in the constructor.
        /// </summary>
        const int PredictedAdjustmentPosition = 0;
        const int MeasuredAdjustmentPosition = 1;

        #region Data Binding Fields

        bool _IsSideSwitchEnabled;
        bool _IsGraphDisplayed;
        bool _IsAdvancedRealEarMeasurementInProcess;
        /// <summary>
        /// The side of the run in progress or of the last run. It is set when a run starts and not
        /// reset in this class, so later curve events still intersect with it.
        /// </summary>
        Side _FeatureExecutionSide = Side.None;
        AdvancedRealEarAnimationType _AdvancedRealEarAnimationType = AdvancedRealEarAnimationType.None;
        IEnumerable<InstructionViewModel> _Instructions;
        bool _IsBlinkText;
        string _Label;
        string _SubText;
        string _LeftRetryInstructions;
        string _RightRetryInstructions;
        bool _IsCurrentFittingResponseVisible;
        bool _IsCurrentFittingResponseEnabled;

        readonly InputSelectProperties _InputSelectProperties;
        readonly DisplayOptionProperties _DisplayOptionProperties;

        /// <summary>
        /// Every command made by CreateCommand, in creation order. RefreshForCurrentStage and the
        /// re-query loops walk this list.
        /// </summary>
        List<AdvancedRealEarCommand> _Commands = new List<AdvancedRealEarCommand>();
        AdvancedRealEarCommand _CloseCommand;
        AdvancedRealEarCommand _MeasureAndMatchCommand;
        AdvancedRealEarCommand _MeasureOnlyCommand;
        AdvancedRealEarCommand _NextCommand;
        AdvancedRealEarCommand _CancelCommand;
        AdvancedRealEarCommand _ReturnToSetupCommand;
        AdvancedRealEarCommand _DisplayOptionsCommand;
        AdvancedRealEarCommand _InputSelectCommand;
        AdvancedRealEarCommand _DoneCommand;
        AdvancedRealEarCommand _RetryRightCommand;
        AdvancedRealEarCommand _RetryBinauralCommand;
        AdvancedRealEarCommand _RetryLeftCommand;
        AdvancedRealEarCommand _CopyRightToLeftCommand;
        AdvancedRealEarCommand _CopyLeftToRightCommand;
        #endregion
        #endregion

        #region Support Methods
        /// <summary>
        /// True if any single ear in side has measured data; Side.None yields false.
        /// </summary>
        private bool DoesMeasuredResponseExist(Side side)
        {
            // Checks each single ear of side and returns at the first with measured data. An empty
            // iteration, as for None, returns false.
            foreach(var ear in new SideHelper(side).SingleSideIterator)
            {
                if (AdvancedRealEarManager.GetIsAdvancedRealEarMeasuredDataAvailable(ear))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolved from the services provider on each access rather than cached in a field.
        /// </summary>
        private AdvancedRealEarMeasurementManager AdvancedRealEarManager
        {
            get
            {
                return _AdvancedRealEarServices.AdvancedRealEarMeasurementManager;
            }
        }

        /// <summary>
        /// True when the executor reports it can run for the given side. The measure,
        /// return-to-setup, input and display commands all depend on it.
        /// </summary>
        private bool GetIsARECommandAvailable(Side side)
        {
            return _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.IsCommandAvailable(side);
        }

        /// <summary>
        /// Syncs each single ear of the given side; for Side.None the loop does nothing. For an ear
        /// in real-ear mode it also clears that ear's failure message.
        /// </summary>
        private void UpdateMeasuredStatus(Side side)
        {
            foreach(var currentside in new SideHelper(side).SingleSideIterator)
            {
                // Only RealEarMode.RealEar counts as measured; any other mode puts the switch on
                // Predicted.
                var isActualMeasurement = GetInstrument(currentside).ModelAndTargetParameters.RealEarMode == RealEarMode.RealEar;
                if (isActualMeasurement)
                {
                    // A successful real-ear mode clears any earlier failure message for that ear,
                    // which also re-enables display options through CanExecuteDisplayOptions.
                    if (currentside == Side.Left)
                    {
                        LeftRetryInstructions = null;
                    }
                    else if (currentside == Side.Right)
                    {
                        RightRetryInstructions = null;
                    }
                    _DisplayOptionsCommand.FireCanExecuteChanged();
                }

                // Suppresses binaural binding while the position is set programmatically, so
                // updating one ear does not push the same position to the other ear.
                _DisableBinauralAdjustmentBinding = true;
                // The position mirrors the instrument's actual mode: 1 for measured, 0 for
                // predicted.
                _ResponseFittingAdjustments[currentside].Position = isActualMeasurement ? MeasuredAdjustmentPosition : PredictedAdjustmentPosition;
                // The measured option is enabled only when measured data exists for this ear, so
                // the clinician cannot pick measured without a curve.
                _ResponseFittingAdjustments[currentside].Enable(MeasuredAdjustmentPosition, DoesMeasuredResponseExist(currentside));
                _DisableBinauralAdjustmentBinding = false;               
            }
        }

        /// <summary>
        /// Returns the combined side of ears in real-ear mode, or None when neither is.
        /// </summary>
        private Side GetMeasuredSide(Side side)
        {
            // Starts empty and adds each single ear found in real-ear mode; for example, finding
            // both Right and Left yields Both.
            var usedSides = new SideHelper();
            foreach (var currentside in side.GetSingleSideIterator())
            {
                if (GetInstrument(currentside).ModelAndTargetParameters.RealEarMode == RealEarMode.RealEar)
                {
                    usedSides.Add(currentside);
                }
            }
            return usedSides.Side;
        }
        #endregion

        #region Event Handling/Raising       
        /// <summary>
        /// Runs when the clinician tries to move a Predicted/Measured switch. Position 1 asks for
        /// RealEar mode and any other position for Average.
        /// </summary>
        private void ResponseFittingAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Finds which ear the changed adjustment belongs to by reference; the dictionary holds
            // one adjustment per ear, so at most one entry matches.
            foreach(var side in _ResponseFittingAdjustments.Where(r => sender.Equals(r.Value)))
            {
                // The view does not move the position itself; it asks the manager to change the
                // mode, and the resulting RealEarModeChanged event calls UpdateMeasuredStatus to
                // set the position.
                AdvancedRealEarManager.SetRealEarMeasurementMode(side.Key, 
                    e.NewPosition == MeasuredAdjustmentPosition 
                    ? RealEarMode.RealEar : RealEarMode.Average);
            }           
        }

        /// <summary>
        /// A mode change on any feature-supported ear re-syncs all feature-supported ears, not only
        /// the one that raised it.
        /// </summary>
        private void ModelAndTargetParameters_RealEarModeChanged(object sender, EventArgs e)
        {
            UpdateMeasuredStatus(FeatureSupportedSide);
        }

        /// <summary>
        /// Example: after a run on Right, a curve change reported for Both refreshes only Right,
        /// and one reported for Left refreshes nothing.
        /// </summary>
        private void AdvancedRealEarManager_AdvancedRealEarCurvesChanged(object sender, AdvancedRealEarMeasurementManager.RealEarMeasuredCurveChangedEventArgs e)
        {
            // Only the intersection of the changed side and the side being measured is refreshed;
            // before any run _FeatureExecutionSide is None, so nothing is updated.
            UpdateMeasuredStatus(new SideHelper(_FeatureExecutionSide).GetIntersection(e.Side));
        }

        /// <summary>
        /// The manager's copy flags are read when the command re-queries; this handler only
        /// triggers that re-query.
        /// </summary>
        private void AdvancedRealEarMeasurementManager_CanCopyRtoLChanged(object sender, EventArgs e)
        {
            _CopyRightToLeftCommand.FireCanExecuteChanged();
        }

        private void AdvancedRealEarMeasurementManager_CanCopyLtoRChanged(object sender, EventArgs e)
        {
            _CopyLeftToRightCommand.FireCanExecuteChanged();
        }

        private void AdvancedRealEarCommandExecutor_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            // The completed handler is attached per run and detached in the handler itself, so
            // exactly one completion is consumed per initiated command; a run that never completes
            // leaves it attached.
            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.FeatureCommandCompleted += AdvancedRealEarMeasurementManager_FeatureCommandCompleted;
            // The executing side is remembered so curve-change events and retry messages only
            // touch ears that took part in this run.
            _FeatureExecutionSide = e.Side;
            // Setting this last triggers the stage transition after the side is known, since the
            // stage refresh reads the measured state.
            IsAdvancedRealEarMeasurementInProcess = true;
        }

        private void AdvancedRealEarMeasurementManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Detach first so a nested or repeated completion cannot run this handler twice for
            // one run.
            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.FeatureCommandCompleted -= AdvancedRealEarMeasurementManager_FeatureCommandCompleted;
            // Retry text is set only for ears that were measured and are still reachable live; a
            // disconnected ear keeps its previous retry text.
            if (_FeatureExecutionSide.IsSideIncluded(Side.Right) && GetInstrument(Side.Right).CanCommunicateWithLiveInstrument)
            {
                // A null or non-failed completion sets the text to null, so a successful retry
                // removes an earlier failure message.
                RightRetryInstructions = GetRetryInstructions(e.RightCompletedInfo);
            }
            if (_FeatureExecutionSide.IsSideIncluded(Side.Left) && GetInstrument(Side.Left).CanCommunicateWithLiveInstrument)
            {
                LeftRetryInstructions = GetRetryInstructions(e.LeftCompletedInfo);
            }
            // Cleared after the retry text is set, so the AfterMeasure refresh and
            // CanExecuteDisplayOptions already see both ears' results.
            IsAdvancedRealEarMeasurementInProcess = false;
        }

        /// <summary>
        /// When either feature-supported ear reports a connection change, visible commands re-query
        /// their can-execute state; hidden ones wait for the next stage refresh.
        /// </summary>
        private void AdvancedRealEarViewModel_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            foreach(var command in _Commands.Where(c => c.IsVisible))
            {
                command.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns the try-again text only for a Failed status; null info or any other status
        /// yields null.
        /// </summary>
        private string GetRetryInstructions(FeatureCommandCompletionInfo completionInfo)
        {
            if (completionInfo != null && completionInfo.CompletedStatus == FeatureCommandCompletedStatus.Failed)
            {
                return UITranslator.GetString(InspireStringKeys.AdvancedRealEarMeasurementTryAgain);
            }
            return null;
        }
        #endregion

        #region Commands Implementation
        private bool CanExecuteClose()
        {
            // Close is offered only in stand-alone mode, outside AfterMeasure, and when no
            // measurement is running; AfterMeasure uses Next instead.
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone && CurrentStage != AdvancedRealEarStage.AfterMeasure && !IsAdvancedRealEarMeasurementInProcess)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Each Execute method checks its own CanExecute first, so invoking a command that is
        /// currently disabled does nothing.
        /// </summary>
        private void ExecuteClose()
        {
            if (!CanExecuteClose())
            {
                return;
            }

            // Raises CloseCommandExecuted for the host to handle; the view model does not close or
            // change stage itself.
            CloseCommandExecuted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by both measure commands. In AutoPath it returns false, so neither command can
        /// start a measurement there.
        /// </summary>
        private bool CanExecuteEitherMeasure()
        {
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone)
            {
                // Measuring can start only from the two initial stages and needs the executor to
                // report the current side as available.
                if ((CurrentStage == AdvancedRealEarStage.InitialWithAnimation || CurrentStage == AdvancedRealEarStage.InitialWithGraphs) && !IsAdvancedRealEarMeasurementInProcess)
                {
                    return GetIsARECommandAvailable(CurrentSide);
                }
            }
            return false;
        }

        private bool CanExecuteMeasureAndMatch()
        {
            return CanExecuteEitherMeasure();
        }
        private void ExecuteMeasureAndMatch()
        {
            if (!CanExecuteMeasureAndMatch())
            {
                return;
            }
            // The measure type is set before running, because tracking and the stage labels read
            // it.
            CurrentAdvancedRealEarMeasureType = AdvancedRealEarMeasureType.Match;
            RunAdvancedRealEarCommand(CurrentSide, false);
        }

        private bool CanExecuteMeasureOnly()
        {
            return CanExecuteEitherMeasure();
        }
        private void ExecuteMeasureOnly()
        {
            if (!CanExecuteMeasureOnly())
            {
                return;
            }
            CurrentAdvancedRealEarMeasureType = AdvancedRealEarMeasureType.REM;
            RunAdvancedRealEarCommand(CurrentSide, false);
        }

        /// <summary>
        /// Records the measure type for tracking and then starts the executor. The running state is
        /// not set here; it follows from the executor's FeatureCommandInitiated event handled
        /// above.
        /// </summary>
        private void RunAdvancedRealEarCommand(Side side, bool isRetry)
        {
            TrackData.AdvancedRealEarCommandExecuted(CurrentAdvancedRealEarMeasureType.ToString());
            // Only stand-alone passes the chosen inputs, target levels and each ear's current
            // memory to the manager before starting.
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone)
            {
                // The target levels come from the user preference facade, and the current memory
                // indexes are passed right ear first, then left.
                var targetsUserPreferences = new TargetAccessUserPreferencesFacade();
                AdvancedRealEarManager.SetAdvancedRealEarParameters(
                    InputSelectProperties.SoftSpeech.IsSelected,
                    InputSelectProperties.AverageSpeech.IsSelected,
                    InputSelectProperties.LoudSpeech.IsSelected,
                    targetsUserPreferences.TargetLevelSoft,
                    targetsUserPreferences.TargetLevelMedium,
                    GetInstrument(Side.Right).CurrentMemoryIndex,
                    GetInstrument(Side.Left).CurrentMemoryIndex);
            }
            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.Begin(side);
        }

        /// <summary>
        /// Stand-alone allows Next only in AfterMeasure, and AutoPath in every stage but
        /// FinalAnimation; neither allows it during a run.
        /// </summary>
        private bool CanExecuteNext()
        {
            if (!IsAdvancedRealEarMeasurementInProcess)
            {
                if (AREContainerType == AdvancedRealEarContainerType.StandAlone && CurrentStage == AdvancedRealEarStage.AfterMeasure)
                {
                    return true;
                }
                else if (AREContainerType == AdvancedRealEarContainerType.AutoPath && CurrentStage != AdvancedRealEarStage.FinalAnimation)
                {
                    return true;
                }
            }

            return false;
        }
        private void ExecuteNext()
        {
            if (!CanExecuteNext())
            {
                return;
            }
            MoveToNextStage();
        }

        /// <summary>
        /// Cancel only asks the executor to stop. The in-process flag is cleared later by the
        /// completion handler, not here.
        /// </summary>
        private bool CanExecuteCancel()
        {
            return IsAdvancedRealEarMeasurementInProcess;
        }
        private void ExecuteCancel()
        {
            if (!CanExecuteCancel())
            {
                return;
            }
            _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.Cancel();
        }
        
        /// <summary>
        /// Allowed only in stand-alone AfterMeasure with no run in process and the executor
        /// available for CurrentSide.
        /// </summary>
        private bool CanExecuteReturnToSetup()
        {
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone && CurrentStage == AdvancedRealEarStage.AfterMeasure && !IsAdvancedRealEarMeasurementInProcess && GetIsARECommandAvailable(CurrentSide))
            {
                return true;
            }

            return false;
        }
        private void ExecuteReturnToSetup()
        {
            if (!CanExecuteReturnToSetup())
            {
                return;
            }
            // The screen goes back to match mode whichever type the last run used.
            CurrentAdvancedRealEarMeasureType = AdvancedRealEarMeasureType.Match;
            // Returns to the graphs if measured data exists, otherwise to the insertion animation.
            if (!DoesMeasuredResponseExist(CurrentSide) && !_Stages.Contains(AdvancedRealEarStage.InitialWithAnimation))
            {
                // Inserting at index 0 makes the animation the first stage again, so
                // MoveToNextStage later goes from it to InitialWithGraphs. The Contains check
                // keeps it from being added twice.
                _Stages.Insert(0, AdvancedRealEarStage.InitialWithAnimation);
            }
            // Example: with no measured data for either ear of CurrentSide the stage becomes
            // InitialWithAnimation; with data for either ear it becomes InitialWithGraphs.
            CurrentStage = (DoesMeasuredResponseExist(CurrentSide)) ? AdvancedRealEarStage.InitialWithGraphs : AdvancedRealEarStage.InitialWithAnimation;
            // Lets listeners redraw curves after setup options may have changed.
            AdvancedRealEarManager.NotifyAdvancedRealEarCurveOptionsRefreshed();
        }

        private bool CanExecuteDisplayOptions()
        {
            // When both ears failed after a measurement there are no results, so display options
            // are disabled.
            if (CurrentStage == AdvancedRealEarStage.AfterMeasure && RightRetryInstructions != null && LeftRetryInstructions != null)
            {
                return false;
            }
            // Otherwise display options are offered only in stand-alone mode, in the graph or
            // results stage, outside a run, and with the executor available.
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone)
            {
                if ((CurrentStage == AdvancedRealEarStage.AfterMeasure || CurrentStage == AdvancedRealEarStage.InitialWithGraphs) && !IsAdvancedRealEarMeasurementInProcess && GetIsARECommandAvailable(CurrentSide))
                {
                    return true;
                }
            }
            return false;
        }
        private void ExecuteDisplayOptions()
        {
            CanExecuteDisplayOptions();
        }

        /// <summary>
        /// Input selection is tied to the two initial stages, so inputs cannot be changed once
        /// results are shown.
        /// </summary>
        private bool CanExecuteInputSelect()
        {
            if (AREContainerType == AdvancedRealEarContainerType.StandAlone)
            {
                if ((CurrentStage == AdvancedRealEarStage.InitialWithAnimation || CurrentStage == AdvancedRealEarStage.InitialWithGraphs) && !IsAdvancedRealEarMeasurementInProcess && GetIsARECommandAvailable(CurrentSide))
                {
                    return true;
                }
            }
            return false;
        }
        private void ExecuteInputSelect()
        {
            CanExecuteInputSelect();
        }

        /// <summary>
        /// Example: with CurrentSide Right, Retry Right can pass, while Retry Left fails
        /// IsSideIncluded.
        /// </summary>
        private bool CanExecuteRetry(Side side)
        {
            // A retry needs the current side to cover the requested side and the executor to
            // accept that exact side; Both passes only when CurrentSide is Both.
            return CurrentStage == AdvancedRealEarStage.AfterMeasure
                && CurrentSide.IsSideIncluded(side)
                && !IsAdvancedRealEarMeasurementInProcess
                && _AdvancedRealEarServices.AdvancedRealEarCommandExecutor.DetermineValidSideForFeature(side) == side;
        }

        private bool CanExecuteRetryRight()
        {
            return CanExecuteRetry(Side.Right);
        }
        /// <summary>
        /// Each retry runs on the fixed side named by its command, not on CurrentSide, and uses the
        /// measure type already set.
        /// </summary>
        private void ExecuteRetryRight()
        {
            if (!CanExecuteRetryRight())
            {
                return;
            }
            RunAdvancedRealEarCommand(Side.Right, true);
        }

        private bool CanExecuteRetryBinaural()
        {
            return CanExecuteRetry(Side.Both);
        }
        private void ExecuteRetryBinaural()
        {
            if (!CanExecuteRetryBinaural())
            {
                return;
            }
            RunAdvancedRealEarCommand(Side.Both, true);
        }

        private bool CanExecuteRetryLeft()
        {
            return CanExecuteRetry(Side.Left);
        }
        private void ExecuteRetryLeft()
        {
            if (!CanExecuteRetryLeft())
            {
                return;
            }
            RunAdvancedRealEarCommand(Side.Left, true);
        }

        private bool CanExecuteCopyRightToLeft()
        {
            // Copying is blocked while measuring; the manager's flags change through CanCopy
            // events, which refresh these commands.
            return !IsAdvancedRealEarMeasurementInProcess && AdvancedRealEarManager.CanCopyRtoL;
        }
        private void ExecuteCopyRightToLeft()
        {
            if(!CanExecuteCopyRightToLeft())
            {
                return;
            }
            AdvancedRealEarManager.CopyRtoL();
        }

        /// <summary>
        /// Same rule as the right-to-left copy, using the manager's left-to-right flag.
        /// </summary>
        private bool CanExecuteCopyLeftToRight()
        {
            return !IsAdvancedRealEarMeasurementInProcess && AdvancedRealEarManager.CanCopyLtoR;
        }
        private void ExecuteCopyLeftToRight()
        {
            if (!CanExecuteCopyLeftToRight())
            {
                return;
            }
            AdvancedRealEarManager.CopyLtoR();
        }

        /// <summary>
        /// Raised by ExecuteClose, which backs both the Close and Done commands.
        /// </summary>
        public event EventHandler<EventArgs> CloseCommandExecuted;
        #endregion
    }
}
