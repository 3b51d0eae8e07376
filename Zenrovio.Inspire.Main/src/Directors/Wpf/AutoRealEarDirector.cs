/*
 * Runs an automatic real-ear measurement session inside a fitting dialog. It builds one fitting
 * graph per supported ear, or a CROS watermark placeholder on the transmitter side, and hands them
 * to an AutoRealEarViewModel. Show opens an undo transaction, then saves and overrides instrument
 * state: it moves each ear to its star-normal memory, zeroes expansion, directionality, tinnitus
 * stimulus and frequency translation in that memory, and mutes both instruments. Hide restores
 * these values in reverse order, then rolls back or ends the undo transaction depending on whether
 * the view model reported a cancel. The GenericPair fields carry the saved values from Show to
 * Hide, so each Hide relies on the Show before it.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Defines the <see cref="AutoRealEarDirector" />
    /// </summary>
    public class AutoRealEarDirector : FittingDirector, ICurrentGraphTypeProvider
    {
        /// <summary>
        /// Each graph view model stays null when its side is not included in State.SupportedSide.
        /// The constructor links the two to each other only when both exist.
        /// </summary>
        private FittingGraphViewModel _rightFittingGraphViewModel;

        private FittingGraphViewModel _leftFittingGraphViewModel;

        /// <summary>
        /// These hold only real fitting graphs. A CROS watermark graph is never stored here; it is
        /// assigned only to the view and the view model.
        /// </summary>
        private FittingGraph _rightFittingGraph;

        private FittingGraph _leftFittingGraph;
        /// <summary>
        /// Set from the view model's CloseRequested event and read by Hide to choose between
        /// rolling back and ending the undo transaction. Hide clears it after a rollback, so the
        /// next session starts out as not canceled.
        /// </summary>
        private bool _wasAutoRealEarCanceled;
        /// <summary>
        /// True when Show found TargetLevelMedium at -1 and replaced it, which tells Hide to write
        /// -1 back.
        /// </summary>
        private bool _initialTargetLevelMediumIsNone;

        /// <summary>
        /// Per-side values saved by Show and written back by Hide. They start at false or 0. When a
        /// setting is absent on a side, the pair keeps whatever it held before, but the restore
        /// step also skips an absent setting.
        /// </summary>
        private GenericPair<bool> _initialMuteState = new(false, false);
        private GenericPair<int> _initialMemoryIndex = new(0, 0);
        private GenericPair<int> _initialQuietGainReduction = new(0, 0);
        private GenericPair<int> _initialDirectionality = new(0, 0);
        private GenericPair<int> _initialDirectionalityPlus = new(0, 0);
        private GenericPair<int> _initialNaturalEarEnabled = new(0, 0);
        private GenericPair<bool> _initialTinnitusEnabled = new(false, false);
        private GenericPair<int> _initialFrequencyTranslationEnabled = new(0, 0);
        /// <summary>
        /// Source of the TargetLevelMedium preference, which Show may change and Hide may put back
        /// for the length of a session.
        /// </summary>
        private TargetTabUserPreferencesFacade _targetTabUserPreferencesFacade = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoRealEarDirector"/> class.
        /// </summary>
        public AutoRealEarDirector(Dialogs.WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringKeys.AutoRealEarTitle);

            // The view model receives State wrapped in a DataContextServiceProvider, plus the
            // application controller's BeginInvoke method as a delegate.
            DataContextServiceProvider state = new(State);
            ViewModel = new AutoRealEarViewModel(state, AppController.Instance.BeginInvoke);

            // The view is built at a fixed 900 by 600 size and bound to the view model before any
            // graph slot is filled.
            View = new AutoRealEarView()
            {
                Width = 900,
                Height = 600
            };
            View.DataContext = ViewModel;

            // Right-only fitting with a CROS transmitter on the left: the left slot gets a
            // watermark graph marked for the left side instead of a fitting graph.
            if (State.SupportedSide == Side.Right && State.CrosTransmitterSide == Side.Left)
            {
                CrosWatermarkGraph crosWatermarkGraph = new CrosWatermarkGraph();
                CrosWatermarkGraphViewModel crosWatermarkGraphViewModel = new CrosWatermarkGraphViewModel()
                {
                    Side = Side.Left
                };
                crosWatermarkGraph.DataContext = crosWatermarkGraphViewModel;
                View.LeftGraph = crosWatermarkGraph;
                ViewModel.LeftGraph = crosWatermarkGraph;
            }

            if (State.SupportedSide.IsSideIncluded(Side.Right))
            {
                // Each side gets its own child container with that Side composed as an exported
                // value, so the FittingGraphViewModel and ContextMenuViewModel resolved from it
                // belong to that ear. The view models are kept after the using block disposes the
                // container.
                using (var container = Controller.CreateFittingChildContainer())
                {
                    AttributedModelServices.ComposeExportedValue(container, Side.Right);
                    _rightFittingGraphViewModel = container.GetExportedValue<FittingGraphViewModel>();

                    // The graph view model asks this director which graph type to draw, and
                    // GetCurrentlyDisplayedGraphType always answers Graph.
                    _rightFittingGraphViewModel.CurrentGraphTypeProvider = this;

                    ContextMenuViewModel contextMenuViewModel = container.GetExportedValue<ContextMenuViewModel>();
                    // Turns off the graph context menu for this ear during the measurement
                    // session.
                    contextMenuViewModel.IsAllowed = false;
                }

                ViewModel.RightFittingGraphViewModel = _rightFittingGraphViewModel;
                // NaN width and height make WPF size the graph automatically, so it fills whatever
                // slot the view gives it.
                _rightFittingGraph = new FittingGraph()
                {
                    Width = double.NaN,
                    Height = double.NaN,
                    DataContext = _rightFittingGraphViewModel
                };
                View.RightGraph = _rightFittingGraph;
                ViewModel.RightGraph = _rightFittingGraph;
            }

            // Mirror of the earlier CROS case: left-only fitting with the transmitter on the right
            // puts a right-side watermark graph in the right slot.
            if (State.SupportedSide == Side.Left && State.CrosTransmitterSide == Side.Right)
            {
                CrosWatermarkGraph crosWatermarkGraph = new CrosWatermarkGraph();
                CrosWatermarkGraphViewModel crosWatermarkGraphViewModel = new CrosWatermarkGraphViewModel()
                {
                    Side = Side.Right
                };
                crosWatermarkGraph.DataContext = crosWatermarkGraphViewModel;
                View.RightGraph = crosWatermarkGraph;
                ViewModel.RightGraph = crosWatermarkGraph;
            }

            if (State.SupportedSide.IsSideIncluded(Side.Left))
            {
                using (var container = Controller.CreateFittingChildContainer())
                {
                    AttributedModelServices.ComposeExportedValue(container, Side.Left);
                    _leftFittingGraphViewModel = container.GetExportedValue<FittingGraphViewModel>();

                    _leftFittingGraphViewModel.CurrentGraphTypeProvider = this;

                    ContextMenuViewModel contextMenuViewModel = container.GetExportedValue<ContextMenuViewModel>();
                    contextMenuViewModel.IsAllowed = false;
                }

                ViewModel.LeftFittingGraphViewModel = _leftFittingGraphViewModel;
                _leftFittingGraph = new FittingGraph()
                {
                    Width = double.NaN,
                    Height = double.NaN,
                    DataContext = _leftFittingGraphViewModel
                };
                View.LeftGraph = _leftFittingGraph;
                ViewModel.LeftGraph = _leftFittingGraph;
            }

            // Cross-links only when both ears have a fitting graph. In single-sided or CROS
            // fittings, OtherGraphViewModel stays unset.
            if ((_rightFittingGraphViewModel != null) && (_leftFittingGraphViewModel != null))
            {
                _rightFittingGraphViewModel.OtherGraphViewModel = _leftFittingGraphViewModel;
                _leftFittingGraphViewModel.OtherGraphViewModel = _rightFittingGraphViewModel;
            }
        }
        /// <summary>
        /// Answers for both graph view models through ICurrentGraphTypeProvider and never varies.
        /// </summary>
        public FittingGraphType GetCurrentlyDisplayedGraphType() => FittingGraphType.Graph;

        /// <summary>
        /// The Show
        /// </summary>
        public override void Show()
        {
            // Makes a repeated Show a no-op. Without it, the save steps would overwrite the saved
            // initial values with the already-overridden ones.
            if (IsShowing)
            {
                return;
            }
            // -1 marks an unset medium target level. For the session it is set to 65 and committed
            // right away, and the flag lets Hide undo exactly this change.
            _initialTargetLevelMediumIsNone = _targetTabUserPreferencesFacade.TargetLevelMedium == -1;
            if (_initialTargetLevelMediumIsNone)
            {
                _targetTabUserPreferencesFacade.TargetLevelMedium = 65;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
            }

            // The undo transaction is opened before any instrument change, so the overrides below
            // and every edit made during the session can be rolled back or closed together.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.AutoRealEarTitle), State.SupportedSide);

            // allow auto real ear viewmodel to set the state
            ViewModel.CloseRequested += ViewModel_CloseRequested;
            ((Dialogs.WPFFittingDialog)Dialog).Content = View;
            ViewModel.IsActive = true;

            SideContext rightContext = State.RightContext;
            SideContext leftContext = State.LeftContext;

            // The memory switch must come first. Every later step reads and writes the adjustments
            // of each context's CurrentMemoryIndex, so they act on the star-normal memory. Each
            // step saves the current value before overriding it.
            SetCurrentMemoriesToStarNormal(rightContext, leftContext);
            SetExpansionOff(rightContext, leftContext);
            SetDirectionalityToOmni(rightContext, leftContext); 
            SetTinnitusStimulusOff(rightContext, leftContext);
            SetFrequencyTranslationOff(rightContext, leftContext);

            // Mutes both sides whatever SupportedSide is, recording each side's prior mute state
            // first.
            MuteHearingAids();

            // Sets the graphs' default display: smooth input stimulus, a frequency-output graph
            // and the IEC coupler, with the remaining arguments false and null.
            _Controller.GraphDisplayModeMediator.SetDefaultDisplayMode(new GraphDisplayModeChange(InputStimulus.Smooth, 
                                                                                                  GraphDisplayType.FrequencyOutput, 
                                                                                                  false, 
                                                                                                  Coupler.IEC, 
                                                                                                  null, 
                                                                                                  null));

            base.Show();

        }

        /// <summary>
        /// The Hide
        /// </summary>
        public override void Hide()
        {
            // Returns when not showing, so Hide without Show neither writes back stale values nor
            // closes an undo transaction that was never opened.
            if (!IsShowing)
            {
                return;
            }
            // Detaches the handler that Show attached, so close requests stop reaching this
            // director and a later Show does not add a second handler.
            ViewModel.IsActive = false;
            ViewModel.CloseRequested -= ViewModel_CloseRequested;

            SideContext rightContext = State.RightContext;
            SideContext leftContext = State.LeftContext;

            // Restores run in the reverse order of Show's overrides. Memories come last because
            // the other restores target CurrentMemoryIndex, which stays the star-normal memory
            // until RestoreInitialMemories switches back. Swapping that order would write the
            // saved values into the user's original memory instead.
            RestoreInitialMuteState();
            RestoreInitialFrequencyTranslationSetting(rightContext, leftContext);
            RestoreInitialTinnitusStimulusSetting(rightContext, leftContext);
            RestoreInitialDirectionalitySetting(rightContext, leftContext);
            RestoreInitialExpansionSetting(rightContext, leftContext);
            RestoreInitialMemories(rightContext, leftContext);

            // On cancel, the rollback discards what the session changed inside the undo
            // transaction, and the saved measurement graph and legend images are deleted through a
            // static call.
            if (_wasAutoRealEarCanceled)
            {
                _wasAutoRealEarCanceled = false;
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();

                AutoRealEarViewModel.DeleteAllMeasurementGraphAndLegendPng();
            }
            else
            {
                // A normal close ends the transaction, so the session's changes stay as one
                // undoable step.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }

            // Writes -1 back only when Show replaced it, leaving a target level the user had set
            // untouched.
            if (_initialTargetLevelMediumIsNone)
            {
                _targetTabUserPreferencesFacade.TargetLevelMedium = -1;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
            }

            base.Hide();
        }

        /// <summary>
        /// A feature is available only when the base class allows it and it is not one of the five
        /// listed cases.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            if (base.IsFeatureAvailable(feature))
            {
                switch (feature)
                {
                    // These five are blocked during the session. For example, LiveListen returns
                    // false even when the base allows it, while any other feature the base allows
                    // returns true.
                    case FittingFeatures.CounselMeMode:
                    case FittingFeatures.DataLogging:
                    case FittingFeatures.LiveListen:
                    case FittingFeatures.PreviewMode:
                    case FittingFeatures.EnvironmentalAdaptiveBasicContrast:
                        return false;

                    default:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The cancel flag is stored before the dialog is force-closed, so the value that Hide
        /// reads matches this close request.
        /// </summary>
        private void ViewModel_CloseRequested(object sender, AutoRealEarViewModel.CloseRequestedEventArgs e)
        {
            _wasAutoRealEarCanceled = e.WasCanceled;
            Dialog?.ForceClose();
        }

        /// <summary>
        /// Gets the View
        /// </summary>
        private AutoRealEarView View { get; }

        /// <summary>
        /// Gets the ViewModel
        /// </summary>
        private AutoRealEarViewModel ViewModel { get; }

        /// <summary>
        /// Records each valid side's current memory index, then switches that side to the
        /// star-normal memory reported by its instrument.
        /// </summary>
        private void SetCurrentMemoriesToStarNormal(SideContext rightContext, SideContext leftContext)
        {
            // When both ears are valid, both memories switch without per-side events, and a single
            // FireMemoryChanged is raised with the right ear's index and Side.None.
            if (rightContext.IsValidContext && 
                leftContext.IsValidContext)
            {
                _initialMemoryIndex.SetValue(Side.Right, rightContext.CurrentMemoryIndex);
                _initialMemoryIndex.SetValue(Side.Left, leftContext.CurrentMemoryIndex);

                int starNormalIndexRight = State.RightContext.Instrument.FindStarNormalMemoryIndex();
                int starNormalIndexLeft = State.LeftContext.Instrument.FindStarNormalMemoryIndex();
                
                rightContext.SetCurrentMemoryWithoutEvents(starNormalIndexRight);
                leftContext.SetCurrentMemoryWithoutEvents(starNormalIndexLeft);
                State.FireMemoryChanged(starNormalIndexRight, Side.None);
            }
            else
            {
                // With only one valid ear, only that side is recorded and switched, through
                // SetCurrentMemory. The invalid side's saved index keeps its earlier value, 0 in
                // the first session.
                if (rightContext.IsValidContext)
                {
                    _initialMemoryIndex.SetValue(Side.Right, rightContext.CurrentMemoryIndex);
                    rightContext.SetCurrentMemory(rightContext.Instrument.FindStarNormalMemoryIndex());
                }
                if (leftContext.IsValidContext)
                {
                    _initialMemoryIndex.SetValue(Side.Left, leftContext.CurrentMemoryIndex);
                    leftContext.SetCurrentMemory(leftContext.Instrument.FindStarNormalMemoryIndex());
                }
            }
        }

        /// <summary>
        /// Mirror of SetCurrentMemoriesToStarNormal using the saved indices, with the same single
        /// notification when both ears are valid.
        /// </summary>
        private void RestoreInitialMemories(SideContext rightContext, SideContext leftContext)
        {
            if (rightContext.IsValidContext && 
                leftContext.IsValidContext)
            {
                rightContext.SetCurrentMemoryWithoutEvents(_initialMemoryIndex.GetValue(Side.Right));
                leftContext.SetCurrentMemoryWithoutEvents(_initialMemoryIndex.GetValue(Side.Left));
                State.FireMemoryChanged(_initialMemoryIndex.GetValue(Side.Right), Side.None);
            }
            else
            { 
                if (rightContext.IsValidContext)
                {
                    rightContext.SetCurrentMemory(_initialMemoryIndex.GetValue(Side.Right));
                }
                if (leftContext.IsValidContext)
                {
                    leftContext.SetCurrentMemory(_initialMemoryIndex.GetValue(Side.Left));
                }
            }
        }

        private void SaveInitialExpansionSetting(SideContext sideContext, Side side)
        {
            // If Instrument is null, the whole null-conditional chain yields null. A null
            // adjustment is skipped, which leaves the saved position unchanged.
            IMemoryAdjustment expansionSetting = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments["QuietGainReduction"];
            if (expansionSetting != null)
            {
                _initialQuietGainReduction.SetValue(side, ((IPositionAdjustment)expansionSetting).Position);
            }
        }

        /// <summary>
        /// Zeroes the QuietGainReduction position in the current memory, if that adjustment exists.
        /// </summary>
        private void SetExpansionOff(SideContext sideContext, Side side)
        {
            IMemoryAdjustment expansionSetting = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments["QuietGainReduction"];
            if (expansionSetting != null)
            {
                ((IPositionAdjustment)expansionSetting).Position = 0;
            }
        }

        /// <summary>
        /// Both sides are saved before either is changed, so each side's saved value is its state
        /// before any override.
        /// </summary>
        private void SetExpansionOff(SideContext rightContext, SideContext leftContext)
        {
            SaveInitialExpansionSetting(rightContext, Side.Right);
            SaveInitialExpansionSetting(leftContext, Side.Left);
            SetExpansionOff(rightContext, Side.Right);
            SetExpansionOff(leftContext, Side.Left);
        }

        /// <summary>
        /// Writes the saved QuietGainReduction position into the current memory. At Hide time this
        /// is still the star-normal memory.
        /// </summary>
        private void RestoreInitialExpansionSetting(SideContext sideContext, Side side)
        {
            IMemoryAdjustment expansionSetting = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments["QuietGainReduction"];
            if (expansionSetting != null)
            {
                ((IPositionAdjustment)expansionSetting).Position = _initialQuietGainReduction.GetValue(side);
            }
        }

        private void RestoreInitialExpansionSetting(SideContext rightContext, SideContext leftContext)
        {
            RestoreInitialExpansionSetting(rightContext, Side.Right);
            RestoreInitialExpansionSetting(leftContext, Side.Left);
        }

        /// <summary>
        /// Saves three positions, NaturalEarEnabled, Directionality and DirectionalityPlus, each
        /// only when that adjustment exists in the current memory.
        /// </summary>
        private void SaveInitialDirectionalitySetting(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment naturalEarEnabledSetting = adjustments?["NaturalEarEnabled"];
            if (naturalEarEnabledSetting != null)
            {
                _initialNaturalEarEnabled.SetValue(side, ((IPositionAdjustment)naturalEarEnabledSetting).Position);
            }
            IMemoryAdjustment directionalSetting = adjustments?["Directionality"];
            if (directionalSetting != null)
            {
                _initialDirectionality.SetValue(side, ((IPositionAdjustment)directionalSetting).Position);
            }
            IMemoryAdjustment directionalPlusSetting = adjustments?["DirectionalityPlus"];
            if (directionalPlusSetting != null)
            {
                _initialDirectionalityPlus.SetValue(side, ((IPositionAdjustment)directionalPlusSetting).Position);
            }
        }
        /// <summary>
        /// Omni here means NaturalEarEnabled and Directionality set to 0. DirectionalityPlus is not
        /// changed by this method, although it is saved and restored.
        /// </summary>
        private void SetDirectionalityToOmni(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment naturalEarEnabledSetting = adjustments?["NaturalEarEnabled"];
            if (naturalEarEnabledSetting != null)
            {
                ((IPositionAdjustment)naturalEarEnabledSetting).Position = 0;
            }
            IMemoryAdjustment directionalSetting = adjustments?["Directionality"];
            if (directionalSetting != null)
            {
                ((IPositionAdjustment)directionalSetting).Position = 0;
            }
        }

        /// <summary>
        /// Saves both sides first, then sets both to omni, in the same pattern as the expansion
        /// steps.
        /// </summary>
        private void SetDirectionalityToOmni(SideContext rightContext, SideContext leftContext)
        {
            SaveInitialDirectionalitySetting(rightContext, Side.Right);
            SaveInitialDirectionalitySetting(leftContext, Side.Left);
            SetDirectionalityToOmni(rightContext, Side.Right);
            SetDirectionalityToOmni(leftContext, Side.Left);
        }

        /// <summary>
        /// Restores Directionality, then DirectionalityPlus, then NaturalEarEnabled from the saved
        /// pairs, skipping any adjustment the current memory lacks.
        /// </summary>
        private void RestoreInitialDirectionalitySetting(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment directionalSetting = adjustments?["Directionality"];
            if (directionalSetting != null)
            {
                ((IPositionAdjustment)directionalSetting).Position = _initialDirectionality.GetValue(side);
            }
            IMemoryAdjustment directionalPlusSetting = adjustments?["DirectionalityPlus"];
            if (directionalPlusSetting != null)
            {
                ((IPositionAdjustment)directionalPlusSetting).Position = _initialDirectionalityPlus.GetValue(side);
            }
            IMemoryAdjustment naturalEarEnabledSetting = adjustments?["NaturalEarEnabled"];
            if (naturalEarEnabledSetting != null)
            {
                ((IPositionAdjustment)naturalEarEnabledSetting).Position = _initialNaturalEarEnabled.GetValue(side);
            }
        }
        private void RestoreInitialDirectionalitySetting(SideContext rightContext, SideContext leftContext)
        {
            RestoreInitialDirectionalitySetting(rightContext, Side.Right);
            RestoreInitialDirectionalitySetting(leftContext, Side.Left);
        }

        /// <summary>
        /// The tinnitus stimulus is read through the instrument's tinnitus feature for the current
        /// memory. Sides with no instrument or no tinnitus support are skipped, and their saved
        /// value stays as it was.
        /// </summary>
        private void SaveInitialTinnitusSetting(SideContext sideContext, Side side)
        {
            IAudiologyInstrument instrument = sideContext.Instrument;
            if (instrument == null)
            {
                return;
            }
            if (!instrument.SupportsTinnitusFeature())
            {
                return;
            }
            ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
            ITinnitusMemoryController tinnitusMemoryController = tinnitusFeature.GetMemoryController(sideContext.CurrentMemoryIndex);
            _initialTinnitusEnabled.SetValue(side, tinnitusMemoryController.StimulusEnabled);
        }

        /// <summary>
        /// Disables the tinnitus stimulus in the current memory, with the same skip rules as the
        /// save step.
        /// </summary>
        private void SetTinnitusStimulusOff(SideContext sideContext, Side side)
        {
            IAudiologyInstrument instrument = sideContext.Instrument;
            if (instrument == null)
            {
                return;
            }
            if (!instrument.SupportsTinnitusFeature())
            {
                return;
            }
            ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
            ITinnitusMemoryController tinnitusMemoryController = tinnitusFeature.GetMemoryController(sideContext.CurrentMemoryIndex);
            tinnitusMemoryController.StimulusEnabled = false;
        }

        /// <summary>
        /// Saves both sides first, then disables the stimulus on both.
        /// </summary>
        private void SetTinnitusStimulusOff(SideContext rightContext, SideContext leftContext)
        {
            SaveInitialTinnitusSetting(rightContext, Side.Right);
            SaveInitialTinnitusSetting(leftContext, Side.Left);
            SetTinnitusStimulusOff(rightContext, Side.Right);
            SetTinnitusStimulusOff(leftContext, Side.Left);
        }

        /// <summary>
        /// Writes the saved StimulusEnabled value back through the current memory's controller. It
        /// skips sides with no instrument or no tinnitus support, as the save step does.
        /// </summary>
        private void RestoreInitialTinnitusStimulusSetting(SideContext sideContext, Side side)
        {
            IAudiologyInstrument instrument = sideContext.Instrument;
            if (instrument == null)
            {
                return;
            }
            if (!instrument.SupportsTinnitusFeature())
            {
                return;
            }
            ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
            ITinnitusMemoryController tinnitusMemoryController = tinnitusFeature.GetMemoryController(sideContext.CurrentMemoryIndex);
            tinnitusMemoryController.StimulusEnabled = _initialTinnitusEnabled.GetValue(side);
        }

        private void RestoreInitialTinnitusStimulusSetting(SideContext rightContext, SideContext leftContext)
        {
            RestoreInitialTinnitusStimulusSetting(rightContext, Side.Right);
            RestoreInitialTinnitusStimulusSetting(leftContext, Side.Left);
        }

        /// <summary>
        /// Saves the FrequencyTranslationEnabled position of the current memory, or leaves the pair
        /// unchanged when the adjustment is missing.
        /// </summary>
        private void SaveInitialFrequencyTranslationSetting(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment frequencyTranslationEnabledSetting = adjustments?["FrequencyTranslationEnabled"];
            if (frequencyTranslationEnabledSetting != null)
            {
                _initialFrequencyTranslationEnabled.SetValue(side, ((IPositionAdjustment)frequencyTranslationEnabledSetting).Position);
            }
        }

        /// <summary>
        /// Sets FrequencyTranslationEnabled to 0 in the current memory, if that adjustment exists.
        /// </summary>
        private void SetFrequencyTranslationOff(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment frequencyTranslationEnabledSetting = adjustments?["FrequencyTranslationEnabled"];
            if (frequencyTranslationEnabledSetting != null)
            {
                ((IPositionAdjustment)frequencyTranslationEnabledSetting).Position = 0;
            }
        }

        /// <summary>
        /// Saves both sides first, then switches frequency translation off on both.
        /// </summary>
        private void SetFrequencyTranslationOff(SideContext rightContext, SideContext leftContext)
        {
            SaveInitialFrequencyTranslationSetting(rightContext, Side.Right);
            SaveInitialFrequencyTranslationSetting(leftContext, Side.Left);
            SetFrequencyTranslationOff(rightContext, Side.Right);
            SetFrequencyTranslationOff(leftContext, Side.Left);
        }

        /// <summary>
        /// Writes the saved position back into the current memory, which at Hide time is still the
        /// star-normal memory.
        /// </summary>
        private void RestoreInitialFrequencyTranslationSetting(SideContext sideContext, Side side)
        {
            MemoryAdjustments adjustments = sideContext.Instrument?.GetMemory(sideContext.CurrentMemoryIndex).Adjustments;
            IMemoryAdjustment settingFrequencyTranslation = adjustments?["FrequencyTranslationEnabled"];
            if (settingFrequencyTranslation != null)
            {
                ((IPositionAdjustment)settingFrequencyTranslation).Position = _initialFrequencyTranslationEnabled.GetValue(side);
            }
        }

        private void RestoreInitialFrequencyTranslationSetting(SideContext rightContext, SideContext leftContext)
        {
            RestoreInitialFrequencyTranslationSetting(rightContext, Side.Right);
            RestoreInitialFrequencyTranslationSetting(leftContext, Side.Left);
        }
        /// <summary>
        /// Finds the instrument through FittingDataManager rather than the side context, and is
        /// called for both sides.
        /// </summary>
        private void MuteHearingAid(Side side)
        {
            MuteSideManager muteSideManager = State.FittingDataManager.GetInstrument(side).MuteSideManager;
            // The prior mute state is captured before muting, so Hide can return the instrument to
            // exactly that state.
            _initialMuteState.SetValue(side, muteSideManager.InstrumentMuted);
            muteSideManager.SetMuteState(true);
        }
        private void MuteHearingAids()
        {
            MuteHearingAid(Side.Right);
            MuteHearingAid(Side.Left);
        }

        /// <summary>
        /// Sets each side's mute state back to the value MuteHearingAid recorded during Show.
        /// </summary>
        private void RestoreInitialMuteState(Side side)
        {
            MuteSideManager muteSideManager = State.FittingDataManager.GetInstrument(side).MuteSideManager;
            muteSideManager.SetMuteState(_initialMuteState.GetValue(side));
        }

        private void RestoreInitialMuteState()
        {
            RestoreInitialMuteState(Side.Right);
            RestoreInitialMuteState(Side.Left);
        }
    }
}
