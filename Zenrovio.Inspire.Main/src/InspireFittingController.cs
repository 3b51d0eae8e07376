/*
 * Runs a hearing-aid fitting session's UI layer on top of FittingController. It publishes the
 * model, both instruments and shared services as MEF exports, and builds child containers that
 * fitting views compose against. It also keeps registries of WinForms controls and memory-bound
 * objects: adjustment controls, compression-ratio labels, reserve-gain labels, volume controls and
 * controls gated on read completion. These are rebound or refreshed whenever the model raises
 * memory, binaural-data, environment, instrument or read-complete events. OnStateInitialized must
 * run before any of that event-driven work, because it creates the graph mediator, the graphing
 * data, the subscriptions and the container. Dispose undoes that wiring and empties the
 * registries. The class also sequences the asynchronous AFI check over one or both sides, toggles
 * time constants around ISTS playback, and pushes the memory-linking preference to each
 * instrument.
 */
using Zenrovio.DataTracking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.FittingDataManager;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Inspire.Main.Autofit.WPF;
using Zenrovio.Inspire.Main.CommonControls;
using Zenrovio.Inspire.Main.Dialogs.SelfCheck;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.Main.FittingViewsServices;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main
{

    /// <summary>
    /// Type-level export so the catalog built in ComposeParts knows this contract. The instance
    /// that actually satisfies imports is the live controller, which ComposeParts adds to the
    /// batch.
    /// </summary>
    [Export]
    public class InspireFittingController : FittingController
    {
        /// <summary>
        /// Root container created by ComposeParts at the end of OnStateInitialized. It is null
        /// before that and after Dispose. Every container returned by CreateFittingChildContainer
        /// uses it as its parent export provider.
        /// </summary>
        private CompositionContainer _Container;
        /// <summary>
        /// Receives a single TypeCatalog in ComposeParts and backs _Container.
        /// </summary>
        private AggregateCatalog _Catalog = new AggregateCatalog();
        /// <summary>
        /// Per-side frequency-range selections. Both entries start null, and the whole pair is set
        /// to null at the end of Dispose.
        /// </summary>
        private GenericPair<List<FrequencyRange>> _SelectedFrequencyRanges = new GenericPair<List<FrequencyRange>>(null, null);
        /// <summary>
        /// Holds at most one director per FittingDirectorType. Directors of type Other are never
        /// stored or looked up.
        /// </summary>
        private Dictionary<FittingDirectorType, FittingDirector> _MostRecentlyCreatedCompatibleDirector = new Dictionary<FittingDirectorType, FittingDirector>();
        /// <summary>
        /// Side requested for the AFI check by DoFeedbackCancellationFirmwareCheckAndFix.
        /// DoAFICheck resets it to None once it reaches a decision, so later callbacks fall into
        /// the None case.
        /// </summary>
        private Side _sideToCheckForAFIIssue = Side.None;
        /// <summary>
        /// Outcome of the last completed AFI check: Left, Right, Both or None. It is exposed
        /// through SideForAFINeedsReinitialization, and the AFI dialog is navigated to only when it
        /// is not None.
        /// </summary>
        private Side _sideForAFINeedsReinitialization = Side.None;
        /// <summary>
        /// For a binaural AFI check, the side whose DoAFICheck callback is still awaited. It is
        /// None until the first side's callback arrives.
        /// </summary>
        private Side _pendingBinauralAFICheckSide = Side.None;
        private ICopyHelper _CopyHelper;
        private Dictionary<string, IGraphDisplayModeChangeMenuItem> _GraphContextMenuItems;
        /// <summary>
        /// At most one monaural ThresholdSpectrumType adjustment per side, kept so its
        /// PositionChangeAttempted handler can be detached before a new one is bound.
        /// </summary>
        private Dictionary<Side, IAdjustment> _monauralThresholdAdjustmentMap = new Dictionary<Side, IAdjustment>(2);
        /// <summary>
        /// Created in OnStateInitialized and reactivated whenever an instrument is bound or a graph
        /// decorator is requested. Disposed and nulled in Dispose.
        /// </summary>
        private IGraphingData _leftGraphingData = null;
        private IGraphingData _rightGraphingData = null;
        private GraphDisplayModeMediator _GraphDisplayModeMediator;
        /// <summary>
        /// Set in the finally block after an attempt to switch to fast time constants for ISTS
        /// playback, even if that attempt threw. The next play-state change that is not ISTS
        /// playback then restores the original constants and clears the flag.
        /// </summary>
        private bool _restoreSlowTimeConstants = false;
        private GeneralTabUserPreferencesFacade _generalUserPreferences;
        private TargetTabUserPreferencesFacade _targetUserPreferences;
        /// <summary>
        /// Backing store for the AFIEnabledStateUpdate weak event. It is null while nobody is
        /// subscribed.
        /// </summary>
        private WeakMulticastDelegate<EventHandler> _AFIEnabledStateUpdate;
        /// <summary>
        /// Left child adjustment of the binaural ThresholdSpectrumType control, remembered so it is
        /// subscribed only once and can be unsubscribed in Dispose.
        /// </summary>
        private IAdjustment _rightThresholdAdjustment;
        private IAdjustment _leftThresholdAdjustment;
        /// <summary>
        /// The ArrayList registries below hold binder objects, not bare controls. Fields without an
        /// initializer are created lazily by the matching private properties, so they may still be
        /// null when Dispose clears them.
        /// </summary>
        private ArrayList _ReserveGainControls;
        private ArrayList _MonauralAdjustmentControls;
        private ArrayList _BinauralAdjustmentControls;
        private ArrayList _BinauralInstrumentAdjustmentControls;
        private ArrayList _VolumeControlMonauralAdjustments;
        /// <summary>
        /// MonauralCompressionRatioControlBinder entries, refreshed after binaural-data and memory
        /// changes.
        /// </summary>
        private ArrayList _MonauralCompressionRatioLabels = new ArrayList(4);
        /// <summary>
        /// BinauralCompressionRatioControlBinder entries. Their labels are also shown or hidden by
        /// the focus handlers of expanding binaural adjustment controls.
        /// </summary>
        private ArrayList _BinauralCompressionRatioLabels = new ArrayList(4);
        /// <summary>
        /// MemoryBoundEntity objects that are rebound to the current left and right memories after
        /// data or memory changes.
        /// </summary>
        private ArrayList _MemoryBoundEntities = new ArrayList(4);
        /// <summary>
        /// Backing value for FeatureValidationActive. Real-time demo mode is started or stopped
        /// only when this value actually flips.
        /// </summary>
        private bool _FeatureValidationActive;
        /// <summary>
        /// Mediator this controller owns. SetRealTimePresentationMediator disposes it and sets it
        /// to null when a mediator from elsewhere is adopted.
        /// </summary>
        private RealTimePresentationMediator _RealTimePresentationMediator = new RealTimePresentationMediator();
        /// <summary>
        /// Mediator adopted through SetRealTimePresentationMediator. The
        /// RealTimePresentationMediator property falls back to it once the own mediator is null,
        /// and Dispose disposes it too.
        /// </summary>
        private RealTimePresentationMediator _SomebodyElsesRealTimePresentationMediator;
        private ViewGraphsDialog _ViewGraphsDialog = null;
        private bool _IsViewGraphsDisplayed = false;
        public delegate void AFICheckEventHandler(Side side);
        private WeakMulticastDelegate<EventHandler> _ThresholdSpectrumTypeChanged;
        private ArrayList _VolumeControlBinauralAdjustmentControls;
        /// <summary>
        /// MemoryBasedControlBinder entries whose Enabled state follows Model.GetIsMemoryReady for
        /// their side and memory index.
        /// </summary>
        private ArrayList _MemoryReadCompleteBoundControls = new ArrayList(2);
        /// <summary>
        /// InstrumentBasedControlBinder entries kept disabled until both instruments are read far
        /// enough to allow best fit.
        /// </summary>
        private ArrayList _ControlsDisabledUntilBestFitMemoryBlocksRead = new ArrayList(2);
        private const int MAX_NUMBER_OF_MEMORIES = 5;
        /// <summary>
        /// Cache of graph decorators, one per side and decorator type. GetGraphDecorator fills it,
        /// and Dispose undecorates and clears every entry.
        /// </summary>
        private Dictionary<GraphDecoratorKey, GraphDecoratorBase> _graphDecoratorBases = new Dictionary<GraphDecoratorKey, GraphDecoratorBase>(3);

        /// <summary>
        /// Dictionary key pairing a side with a decorator type. As a struct it uses ValueType's
        /// field-wise equality, so two keys with the same side and type find the same cached
        /// decorator.
        /// </summary>
        private struct GraphDecoratorKey
        {
            public readonly Type Type;
            public readonly Side Side;

            public GraphDecoratorKey(Side side, Type type)
            {
                Type = type;
                Side = side;
            }
        }

        /// <summary>
        /// Sets up only the pieces that do not need the model: the two preference facades, the
        /// environment observer and the copy helper. It also removes stale Auto Real Ear
        /// measurement images. All model wiring waits for OnStateInitialized.
        /// </summary>
        public InspireFittingController(SessionControllerBase parent, ICommunicationsServiceProvider commServices)
            : base(parent, commServices)
        {
            _generalUserPreferences = new GeneralTabUserPreferencesFacade();
            _targetUserPreferences = new TargetTabUserPreferencesFacade();
            EnvironmentChangeObserver = new EnvironmentChangeObserver(this);
            _CopyHelper = new CopyHelper();
            AutoRealEarViewModel.DeleteAllMeasurementGraphAndLegendPng();
        }

        /// <summary>
        /// Null until ComposeParts runs in OnStateInitialized, and null again after Dispose.
        /// </summary>
        public CompositionContainer Container
        {
            get { return _Container; }
        }

        /// <summary>
        /// Named contract "left" lets importers choose a side by name. The getter reads the model's
        /// current left instrument on each call, so it must not be evaluated before the model
        /// exists.
        /// </summary>
        [Export("left", typeof(FittingInstrument))]
        public FittingInstrument LeftInstrument
        {
            get { return Model.LeftFittingInstrument; }
        }

        [Export("right", typeof(FittingInstrument))]
        public FittingInstrument RightInstrument
        {
            get { return Model.RightFittingInstrument; }
        }

        /// <summary>
        /// Named contracts for the swap-fit session instruments, resolved from the model the same
        /// way as the left and right exports.
        /// </summary>
        [Export("rightSwapFitSessionInstrument", typeof(IAudiologyInstrument))]
        public IAudiologyInstrument RightSwapFitSessionInstrument
        {
            get { return Model.RightSwapFitSessionInstrument; }
        }

        [Export("leftSwapFitSessionInstrument", typeof(IAudiologyInstrument))]
        public IAudiologyInstrument LeftSwapFitSessionInstrument
        {
            get { return Model.LeftSwapFitSessionInstrument; }
        }

        /// <summary>
        /// Exports the base class's Model under the FittingModel contract.
        /// </summary>
        [Export]
        public FittingModel FittingModel
        {
            get { return Model; }
        }

        /// <summary>
        /// The real-time manager, communications provider and fitting services below are all
        /// reached through Model.FittingDataManager. They therefore fail if evaluated before the
        /// model and its data manager exist.
        /// </summary>
        [Export]
        public RealTimeManager RealTimeManager
        {
            get { return Model.FittingDataManager.RealTimeManager; }
        }

        [Export]
        public ICommunicationsServiceProvider CommunicationsServiceProvider
        {
            get { return Model.FittingDataManager.CommServices; }
        }

        /// <summary>
        /// Fetches IFittingServices from the communications provider on every read. Nothing is
        /// cached here.
        /// </summary>
        [Export]
        public IFittingServices FittingServices
        {
            get { return Model.FittingDataManager.CommServices.GetInterface<IFittingServices>(); }
        }

        /// <summary>
        /// Exports the process-wide undo manager from GlobalFittingData rather than a
        /// per-controller instance.
        /// </summary>
        [Export]
        public IUndoManager UndoManager
        {
            get { return Zenrovio.Inspire.Framework.FittingLogicCore.GlobalFittingData.Instance.UndoMgr; }
        }

        /// <summary>
        /// The general-tab preferences facade is exported under IDefaultViewHelper, so default-view
        /// decisions read the same preference object that drives memory linking.
        /// </summary>
        [Export]
        public IDefaultViewHelper DefaultViewHelper
        {
            get { return _generalUserPreferences; }
        }

        [Export]
        public ICopyHelper CopyHelper
        {
            get { return _CopyHelper; }
        }

        /// <summary>
        /// Built on first read and returned unchanged afterwards. It always holds the same five
        /// display-mode menu items under the lowercase keys multicurve, speech, sinusoid,
        /// displayinput and displaydevicegain.
        /// </summary>
        [Export]
        public Dictionary<string, IGraphDisplayModeChangeMenuItem> GraphContextMenuItems
        {
            get
            {
                if (_GraphContextMenuItems == null)
                {
                    _GraphContextMenuItems = new Dictionary<string, IGraphDisplayModeChangeMenuItem>();
                    MenuItem_Display_GV_Multicurve multiCurve = new MenuItem_Display_GV_Multicurve();
                    _GraphContextMenuItems.Add("multicurve", multiCurve);
                    MenuItem_Display_Speech speech = new MenuItem_Display_Speech();
                    _GraphContextMenuItems.Add("speech", speech);
                    MenuItem_Display_Sinusoid sinusoid = new MenuItem_Display_Sinusoid();
                    _GraphContextMenuItems.Add("sinusoid", sinusoid);
                    MenuItem_DisplayInput displayInput = new MenuItem_DisplayInput();
                    _GraphContextMenuItems.Add("displayinput", displayInput);
                    MenuItem_Display_DisplayDeviceGain displayDeviceGain = new MenuItem_Display_DisplayDeviceGain();
                    _GraphContextMenuItems.Add("displaydevicegain", displayDeviceGain);
                }
                return _GraphContextMenuItems;
            }
        }

        [Export]
        public VoiceIndicatorsDownloadManager VoiceDownloadManager
        {
            get { return Model.FittingDataManager.VoiceIndicatorsDownloadManager; }
        }

        /// <summary>
        /// Delegates to the global CurrentViewManager, not to any state held by this controller.
        /// </summary>
        public override bool IsInFitting
        {
            get { return CurrentViewManager.Instance.IsInFitting; }
        }

        /// <summary>
        /// Built once, at type initialization, and shared by every child container. It covers the
        /// public types of the assembly that defines BinauralFittingViewModel, but only those
        /// carrying a type-level ExportAttribute. Types that export only through members are left
        /// out.
        /// </summary>
        private static readonly ComposablePartCatalog _FittingAssemblyCatalog = CreateFittingAssemblyCatalog();
        private static ComposablePartCatalog CreateFittingAssemblyCatalog()
        {
            IEnumerable<Type> exportedFittingViewTypes = typeof(BinauralFittingViewModel).Assembly.GetExportedTypes().Where(type => Attribute.IsDefined(type, typeof(ExportAttribute)));
            return new TypeCatalog(exportedFittingViewTypes);
        }

        /// <summary>
        /// Each call returns a new container that the caller owns and must dispose. Parts come from
        /// the shared fitting-view catalog plus the fixed list of service types below. Any import
        /// these parts cannot satisfy locally is looked up in _Container, which supplies this
        /// controller's instrument, model and service exports.
        /// </summary>
        public CompositionContainer CreateFittingChildContainer()
        {
            var fittingViewExportsBuilderTypeCatalog = new TypeCatalog(new Type[]
                {
                    typeof(DataContextServiceProvider),
                    typeof(IVisualCuesMediatorService),
                    typeof(IGenerateToneSequenceProvider),
                    typeof(CommonReportDataProvider),
                    
                    // fitting views services
                    typeof(FittingViewsServices.AcousticOptionsService),
                    typeof(FittingViewsServices.VisibilityManagerFactory),
                    typeof(FittingViewsServices.FittingModelShowingRMSValue),
                    typeof(FittingViewsServices.WasSideOriginallyLiveProvider),
                    typeof(FittingViewsServices.IsAudiogramInSituProvider),
                    typeof(FittingViewsServices.PromptToFlattenResponse),
                    typeof(FittingViewsServices.PromptForFrequencyLoweringBnrConflict),
                    typeof(FittingViewsServices.PromptForAutoSleepTinnitusConflict),

                    typeof(DummyBinauralFittingDataProvider),

                    typeof(EarToEarServices),
                    typeof(FittingViewsServices.MemoryEnvironmentService),

                    // wpf specific types for winforms directors
                    typeof(Autofit.WPF.AutoPathWizardViewModel),
                    typeof(SelfCheckDialogViewModel),
                    typeof(WinFormsNonGraphFittingPanelViewModel)
                });

            // The aggregate puts the assembly-wide fitting-view parts next to the listed service
            // types, so parts from either source can import from each other.
            var aggregateCatalog = new AggregateCatalog(_FittingAssemblyCatalog, fittingViewExportsBuilderTypeCatalog);

            // Passing _Container as the parent is what lets child parts see the exports declared
            // on this controller.
            var container = new CompositionContainer(aggregateCatalog, _Container);

            return container;
        }

        /// <summary>
        /// Same as the parameterless overload, but also registers one provider object under every
        /// service contract it implements. Parts that import any of these interfaces in the child
        /// container then all receive that same instance. With a null provider the bare container
        /// is returned.
        /// </summary>
        public CompositionContainer CreateFittingChildContainer(DataContextServiceProvider provider)
        {
            var container = CreateFittingChildContainer();

            if (provider != null)
            {
                // Exports hoisted from the DataContext ServiceProvider acting as a service provider facade
                container.ComposeExportedValue<DataContextServiceProvider>(provider);
                container.ComposeExportedValue<IServiceProvider>(provider);
                container.ComposeExportedValue<IIsActive>(provider);
                container.ComposeExportedValue<IBinauralTransactionManager>(provider);
                container.ComposeExportedValue<ICurrentSideProvider>(provider);
                container.ComposeExportedValue<ICurrentMemoryIndexProvider>(provider);
                container.ComposeExportedValue<INavigationCommands>(provider);
                container.ComposeExportedValue<IDisplayServices>(provider);
                container.ComposeExportedValue<IConfirmResetDataLogServices>(provider);
                container.ComposeExportedValue<IPendingNavigationStateService>(provider);
                container.ComposeExportedValue<IFittingCommentsStorageService>(provider);
                container.ComposeExportedValue<IBinauralFittingDataProvider>(provider);
                container.ComposeExportedValue<IFittingSourceService>(provider);
                container.ComposeExportedValue<IFirmwareUpgradeProvider>(provider);
                container.ComposeExportedValue<IReceiverChangeProvider>(provider);
                container.ComposeExportedValue<IReceiverChangeCompletedProvider>(provider);
                container.ComposeExportedValue<IInitialNavigationProvider>(provider);
                container.ComposeExportedValue<IT2RemoteProgrammerService>(provider);
                container.ComposeExportedValue<IBestFitProvider>(provider);
                container.ComposeExportedValue<IRealEarProvider>(provider);
                container.ComposeExportedValue<IViewChanged>(provider);
                container.ComposeExportedValue<IAudiogramProvider>(provider);
                container.ComposeExportedValue<IWinningTranslatedSynonymProvider>(provider);
                container.ComposeExportedValue<IMemoryEnvironmentProvider>(provider);
                container.ComposeExportedValue<IRealTimeProvider>(provider);
                container.ComposeExportedValue<ISwapFitServiceProvider>(provider);
                container.ComposeExportedValue<IFittingViewModelContext>(provider);
                container.ComposeExportedValue<IE2EBehavior>(provider);
                container.ComposeExportedValue<IEditHALockCodeKey>(provider);
                container.ComposeExportedValue<ISuspendGraphAutoCentering>(provider);
                container.ComposeExportedValue<IUndoService>(provider);
                container.ComposeExportedValue<IMediaPlayerService>(provider);
                container.ComposeExportedValue<IAlertPostMemoryCopy>(provider);
                container.ComposeExportedValue<INavigateToFeedbackCanceller>(provider);
                container.ComposeExportedValue<IUserControlProvider>(provider);
                container.ComposeExportedValue<ILeftPaneController>(provider);
                container.ComposeExportedValue<ICrosDemoMode>(provider);
                container.ComposeExportedValue<IPromptToAcceptCloudProgramming>(provider);
            }

            return container;
        }

        /// <summary>
        /// Adds a catalog for this type and creates _Container over it. The live controller is then
        /// composed into that container as a part, so every [Export] member resolves from this
        /// instance. It runs last in OnStateInitialized, once the mediator and graphing data those
        /// exports return have been assigned.
        /// </summary>
        private void ComposeParts()
        {
            _Catalog.Catalogs.Add(new TypeCatalog(new[] { typeof(InspireFittingController) }));
            _Container = new CompositionContainer(_Catalog);
            CompositionBatch batch = new CompositionBatch();
            batch.AddPart(this);
            _Container.Compose(batch);
        }

        /// <summary>
        /// Method export: importers of Func&lt;CommonReportData&gt; get a delegate that builds
        /// fresh report data from the current model each time it is invoked.
        /// </summary>
        [Export(typeof(Func<CommonReportData>))]
        public CommonReportData GetReportData()
        {
            return GetCommonReportData(Model, new VersionNumberProvider(), GetCommonReportDataHeaderImage);
        }

        /// <summary>
        /// The report controller must be an InspireFittingController, or the cast throws. With
        /// switchToRealEarResponse it just switches the report graph to real-ear response.
        /// Otherwise it copies this controller's input stimulus, coupler and current display type
        /// into the report mediator's default display mode.
        /// </summary>
        protected override void SyncGraphDisplayModeForReport(FittingController fittingReportController, bool switchToRealEarResponse)
        {
            InspireFittingController inspireCtrl = (InspireFittingController)fittingReportController;
            if (switchToRealEarResponse)
            {
                inspireCtrl.GraphDisplayModeMediator.SwitchToRealEarResponse();                
            }
            else
            {
                InputStimulus inputStimulus = Model.FittingDataManager.InputStimulus;
                GraphDisplayType graphDisplayType = this.GraphDisplayModeMediator.CurrentGraphDisplayType;
                Coupler coupler = Model.FittingDataManager.Coupler;
                inspireCtrl.GraphDisplayModeMediator.SetDefaultDisplayMode(new GraphDisplayModeChange(inputStimulus, graphDisplayType, false, coupler, null, null));
            }
        }

        /// <summary>
        /// Created in the constructor and attached to the environment manager and both instruments
        /// in OnStateInitialized. Set to null at the end of Dispose.
        /// </summary>
        internal EnvironmentChangeObserver EnvironmentChangeObserver
        {
            get;
            private set;
        }

        /// <summary>
        /// Wiring order matters here. The observer is attached, the graph mediator is created,
        /// model and communications events are subscribed, the real-time mediator is initialized,
        /// the linking preference is pushed, and graphing data is created. Only then does
        /// ComposeParts publish exports that depend on all of these.
        /// </summary>
        protected override void OnStateInitialized()
        {
            base.OnStateInitialized();
            // The same observer instance is shared by the environment manager and both side
            // instruments, so environment changes from any source reach one place.
            Model.FittingDataManager.EnvironmentManager.EnvironmentChangeObserver = EnvironmentChangeObserver;
            Model.FittingDataManager.GetInstrument(Side.Right).EnvironmentChangeObserver = EnvironmentChangeObserver;
            Model.FittingDataManager.GetInstrument(Side.Left).EnvironmentChangeObserver = EnvironmentChangeObserver;
            // Must exist before ComposeParts, because GraphDisplayModeMediator is exported under
            // six contracts.
            _GraphDisplayModeMediator = new GraphDisplayModeMediator(this);
            Model.FittingDataManager.BinauralFittingDataChanged += new EventHandler<BinauralFittingDataChangedEventArgs>(FittingDataManager_BinauralFittingDataChanged);
            Model.MemoryChanged += new FittingModel.MemoryChangedEventHandler(state_MemoryChanged);
            Model.LeftContext.AnyMemoryEnvironmentChanged += LeftContext_AnyMemoryEnvironmentChanged;
            Model.RightContext.AnyMemoryEnvironmentChanged += RightContext_AnyMemoryEnvironmentChanged;
            Model.FittingDataManager.RightInstrumentChanged += OnInstrumentChanged;
            Model.FittingDataManager.LeftInstrumentChanged += OnInstrumentChanged;
            // Initial-read completion drives the enabled state of read-gated controls and session
            // tracking. Every later read completion re-pushes the memory-linking preference.
            Model.FittingDataManager.CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged += CommunicationsMgr_InitialReadCompleteChanged;
            Model.FittingDataManager.CommServices.GetInterface<IConnectionStatusServices>().ReadCompleteChanged += CommunicationsMgr_ReadCompleteChanged;
            // Updates the display manager's view mode first, then initializes the mediator against
            // this controller.
            RealTimePresentationMediator.RealTimeDisplayManager.UpdateViewMode();
            RealTimePresentationMediator.Initialize(this);
            MediaPlayer.MediaPlayerManager.Instance.PlayStateChanged += new EventHandler(MediaPlayerManager_PlayStateChanged);
            _generalUserPreferences.EnableOneWayMemoryLinkingChanged += GeneralUserPreferences_EnableOneWayMemoryLinkingChanged;
            // Applies the current one-way linking preference to instruments that are already
            // present. Later instruments get it in OnInstrumentBound and
            // CommunicationsMgr_ReadCompleteChanged.
            PushMemoryLinkingStyleUserPreferenceToInstrument(LeftInstrument);
            PushMemoryLinkingStyleUserPreferenceToInstrument(RightInstrument);

            // One graphing-data object per side, later handed to graph decorators through
            // GetGraphingDataForSide.
            _leftGraphingData = new StandardGraphingData(this, Side.Left);
            _rightGraphingData = new StandardGraphingData(this, Side.Right);
            if (ReceiverUpdateDialog.ActiveInstance != null)
            {
                // In case the dialog open request was received while doing the re-init
                // from binding, we need to let the dialog know so it can update properly.
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    // Checked again inside the queued callback, because the dialog may have closed
                    // between queuing and execution.
                    if (ReceiverUpdateDialog.ActiveInstance != null)
                    {
                        ReceiverUpdateDialog.ActiveInstance.GestureInstrumentConnectedChanged();
                    }
                }));
            }
            ComposeParts();
        }
        
        /// <summary>
        /// Re-applies the memory-linking preference to the newly bound side's instrument. Both
        /// graphing-data objects are then reactivated, not just the bound side's.
        /// </summary>
        protected override void OnInstrumentBound(MonauralFittingCondition fittingCondition)
        {
            PushMemoryLinkingStyleUserPreferenceToInstrument(fittingCondition.Side == Side.Left ? LeftInstrument : RightInstrument);
            (_rightGraphingData as StandardGraphingData).ReActivate();
            (_leftGraphingData as StandardGraphingData).ReActivate();            
        }

        /// <summary>
        /// A null view is ignored. Otherwise the mediator recomputes the display mode for that
        /// view.
        /// </summary>
        public override void UpdateGraphDisplay(IFittingView currentFittingView)
        {
            if (currentFittingView != null)
            {
                _GraphDisplayModeMediator.RefreshGraphDisplayMode(currentFittingView);
            }
        }

        public IGraphingData LeftGraphingData
        {
            get
            {
                return _leftGraphingData;
            }
        }

        public IGraphingData RightGraphingData
        {
            get
            {
                return _rightGraphingData;
            }
        }

        /// <summary>
        /// Any side other than Left, including Both and None, yields the right-side graphing data.
        /// </summary>
        public IGraphingData GetGraphingDataForSide(Side side)
        {
            return side == Side.Left ? LeftGraphingData : RightGraphingData;
        }

        [Export(typeof(IShowingGain))]
        [Export(typeof(ICouplerChanged))]
        [Export(typeof(IInputStimulusChanged))]
        [Export(typeof(IShowingMulticurve))]
        [Export(typeof(IShowingInputStimulus))]
        [Export(typeof(IShowingDeviceGain))]
        public GraphDisplayModeMediator GraphDisplayModeMediator
        {
            get
            {
                return _GraphDisplayModeMediator;
            }
        }

        protected override string GetGraphDisplayModeTitle(Side side)
        {
            return GraphDisplayModeMediator.GetGraphDisplayModeTitle(side);
        }

        /// <summary>
        /// Returns whatever StoreSelectedFrequencyRanges last stored for the side, or null if
        /// nothing has been stored yet.
        /// </summary>
        public List<FrequencyRange> RetrieveSelectedFrequencyRanges(Side side)
        {
            return this._SelectedFrequencyRanges.GetValue(side);
        }

        public void StoreSelectedFrequencyRanges(Side side, List<FrequencyRange> ranges)
        {
            this._SelectedFrequencyRanges.SetValue(side, ranges);
        }

        /// <summary>
        /// Start of ISTS playback switches the supported side or sides to fast time constants and
        /// sets _restoreSlowTimeConstants. Any later play-state change that is not ISTS playback,
        /// while the flag is set, restores the original constants and clears it. Trace: Playing
        /// with ISTS gives fast constants and flag true; Stopped then restores and sets the flag
        /// false; a further Stopped does nothing. Communication errors are logged and swallowed so
        /// playback is not interrupted.
        /// </summary>
        void MediaPlayerManager_PlayStateChanged(object sender, EventArgs e)
        {
            if (Zenrovio.Inspire.Main.MediaPlayer.MediaPlayerManager.Instance.PlayState == Zenrovio.Inspire.Main.MediaPlayer.PlayState.Playing && RealTimeCaptureGraphics.IsISTSFileCurrentlyPlaying)
            {
                try
                {
                    InspireController.Instance.View.SetCursor(Zenrovio.Shared.Controls.WPF.CursorType.WaitCursor);
                    CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(Model.SupportedSide);
                }
                catch (Exception exception)
                {
                    BasicLogManager.GetLogger(GetType()).Error("Eating exception during ISTS sound playback, probably due to a 'sync write' of fast time constants");
                    BasicLogManager.GetLogger(GetType()).Error(exception.Message);
                    BasicLogManager.GetLogger(GetType()).Error(exception.StackTrace);
                }
                finally
                {
                    InspireController.Instance.View.RestoreCursor(Zenrovio.Shared.Controls.WPF.CursorType.WaitCursor);
                    // Set in finally, so a restore is still attempted later even if the switch to
                    // fast constants threw.
                    _restoreSlowTimeConstants = true;
                }
            }

            else if (_restoreSlowTimeConstants)
            {
                try
                {
                    InspireController.Instance.View.SetCursor(Zenrovio.Shared.Controls.WPF.CursorType.WaitCursor);
                    CommServices.GetInterface<ITimeConstantsServices>().RestoreAidToOriginalTimeConstants(Model.SupportedSide);
                }
                catch (Exception exception)
                {
                    BasicLogManager.GetLogger(GetType()).Error("Eating exception during ISTS sound playback, probably due to a 'sync write' of restore time constants");
                    BasicLogManager.GetLogger(GetType()).Error(exception.Message);
                    BasicLogManager.GetLogger(GetType()).Error(exception.StackTrace);
                }
                finally
                {
                    InspireController.Instance.View.RestoreCursor(Zenrovio.Shared.Controls.WPF.CursorType.WaitCursor);
                    // Cleared even if the restore threw, so a failed restore is not retried on the
                    // next event.
                    _restoreSlowTimeConstants = false;
                }

            }
        }

        /// <summary>
        /// Teardown runs in this order: delete the measurement images, detach the model and
        /// communications handlers, clear the control registries, dispose the mediators,
        /// decorators, graphing data and container, then call base.Dispose. Fields are nulled only
        /// after base.Dispose has run.
        /// </summary>
        public override void Dispose()
        {
            AutoRealEarViewModel.DeleteAllMeasurementGraphAndLegendPng();

            // The model or its data manager may be missing if the controller never got past
            // initialization, so these handlers are removed only when both exist.
            if (Model != null && Model.FittingDataManager != null)
            {
                Model.FittingDataManager.BinauralFittingDataChanged -= new EventHandler<BinauralFittingDataChangedEventArgs>(FittingDataManager_BinauralFittingDataChanged);
                Model.FittingDataManager.RightInstrumentChanged -= OnInstrumentChanged;
                Model.FittingDataManager.LeftInstrumentChanged -= OnInstrumentChanged;
                Model.FittingDataManager.CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged -= CommunicationsMgr_InitialReadCompleteChanged;
                Model.FittingDataManager.CommServices.GetInterface<IConnectionStatusServices>().ReadCompleteChanged -= CommunicationsMgr_ReadCompleteChanged;
            }

            // Detaches the handlers attached to the binaural ThresholdSpectrumType child
            // adjustments in ManageBinauralAdjustmentUI.
            if (_leftThresholdAdjustment != null)
            {
                _leftThresholdAdjustment.PositionChangeAttempted -= ThresholdSpectrumType_PositionChangeAttempted;
            }

            if (_rightThresholdAdjustment != null)
            {
                _rightThresholdAdjustment.PositionChangeAttempted -= ThresholdSpectrumType_PositionChangeAttempted;
            }

            // Empties the binder lists and resets the static data-logging controls. The WinForms
            // controls themselves are not disposed here.
            ClearAllManagedTablesAndControlsInFittingProcess();
            if (_RealTimePresentationMediator != null)
            {
                _RealTimePresentationMediator.Dispose();
            }
            if (_SomebodyElsesRealTimePresentationMediator != null)
            {
                _SomebodyElsesRealTimePresentationMediator.Dispose();
            }

            // UnDecorate(true) is called on every cached decorator before the cache is cleared, so
            // no decorator stays attached to a graph control after disposal.
            foreach (GraphDecoratorBase gdb in _graphDecoratorBases.Values)
            {
                gdb.UnDecorate(true);
            }
            _graphDecoratorBases.Clear();

            if (_GraphDisplayModeMediator != null)
            {
                _GraphDisplayModeMediator.Dispose();
            }
            // HasInstance is checked first so that unsubscribing does not touch a media player
            // manager that was never created.
            if (MediaPlayer.MediaPlayerManager.HasInstance)
            {
                MediaPlayer.MediaPlayerManager.Instance.PlayStateChanged -= new EventHandler(MediaPlayerManager_PlayStateChanged);
            }
            if (_generalUserPreferences != null)
            {
                _generalUserPreferences.EnableOneWayMemoryLinkingChanged -= GeneralUserPreferences_EnableOneWayMemoryLinkingChanged;
            }
            _MostRecentlyCreatedCompatibleDirector.Clear();
            if (LeftGraphingData != null)
            {
                LeftGraphingData.Dispose();
            }
            if (RightGraphingData != null)
            {
                RightGraphingData.Dispose();
            }
            if (_Container != null)
            {
                _Container.Dispose();
            }
            AutoRealEarViewModel.DeleteAllMeasurementGraphAndLegendPng();

            // base.Dispose runs while the fields below are still set, and they are nulled only
            // afterwards.
            base.Dispose();
            _Container = null;
            _leftGraphingData = null;
            _rightGraphingData = null;
            _GraphDisplayModeMediator = null;
            _rightThresholdAdjustment = null;
            _RealTimePresentationMediator = null;
            _SomebodyElsesRealTimePresentationMediator = null;
            EnvironmentChangeObserver = null;
            _SelectedFrequencyRanges = null;
        }

        /// <summary>
        /// Lazily yields four director base types. The last one comes from
        /// GetDataLoggingWPFDirectorType.
        /// </summary>
        private IEnumerable<Type> GetCompatibleBaseDirectorTypes()
        {
            yield return typeof(FittingMainDirector);
            yield return typeof(DataLogging.DataLoggingFormDirectorBase);
            yield return typeof(NonGraphFittingScreenDirector);
            yield return GetDataLoggingWPFDirectorType();
        }

        private static Type GetDataLoggingWPFDirectorType()
        {
            return typeof(DataLoggingDirector);
        }

        /// <summary>
        /// Returns null when the director's type is Other or when no director of that type has been
        /// stored. Otherwise it returns the last director stored for that type.
        /// </summary>
        public Director GetMostRecentlyCreatedCompatibleDirector(FittingDirector director)
        {
            FittingDirector returnMe = null;
            if (director.FittingDirectorType != FittingDirectorType.Other)
            {
                _MostRecentlyCreatedCompatibleDirector.TryGetValue(director.FittingDirectorType, out returnMe);
            }
            return returnMe;
        }

        /// <summary>
        /// Overwrites any earlier director of the same type. Directors of type Other are ignored.
        /// </summary>
        public void SetMostRecentlyCreatedCompatibleDirector(FittingDirector director)
        {
            if (director.FittingDirectorType != FittingDirectorType.Other)
            {
                _MostRecentlyCreatedCompatibleDirector[director.FittingDirectorType] = director;
            }
        }

        /// <summary>
        /// Records the requested side and starts the check. The actual AFI decision happens later,
        /// on the callbacks that RefreshAFICheck queues. Exceptions raised while queuing are logged
        /// and not rethrown.
        /// </summary>
        public override void DoFeedbackCancellationFirmwareCheckAndFix(Side sideToCheck)
        {
            IBasicLog logger = BasicLogManager.GetLogger(this.GetType());

            try
            {
                logger.Info(string.Format(CultureInfo.InvariantCulture,"Performing Feedback Cancellation Firmware fix for side: {0}", sideToCheck));
                this._sideToCheckForAFIIssue = sideToCheck;
                
                ForceCheckForAFIIssue();
               
            }
            catch(Exception exe)
            {
                logger.Error("Error during the Feedback cancellation fix", exe);
            }            
        }
        
        /// <summary>
        /// For Both, Right is queued before Left, so DoAFICheck(Right) normally arrives first and
        /// marks Left as pending. Any other side is passed straight through.
        /// </summary>
        private void ForceCheckForAFIIssue()
        {
            switch (_sideToCheckForAFIIssue)
            {
                case Side.Both:
                {
                    RefreshAFICheck(Side.Right);
                    RefreshAFICheck(Side.Left);
                    break;
                }
                default:
                {
                    RefreshAFICheck(_sideToCheckForAFIIssue);
                    break;
                }
            }
        }

        /// <summary>
        /// A side the model reports as invalid returns immediately, and no AFIEnabledStateUpdate is
        /// raised for it. For a valid side, DoAFICheck is queued only when the read-complete state
        /// allows the AFI check, but the event is raised either way.
        /// </summary>
        private void RefreshAFICheck(Side side)
        {
            if (!Model.IsSideValid(side))
            {
                return;
            }

            if (side == Side.Right && side == Side.Left)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "RefreshAFICheck - Invalid Side: {0}", side));
            }

            if (Model.IsInstrumentReadComplete(side, rc => rc.CanStartCheckForAFIBug))
            {
                // Posted through BeginInvoke, so DoAFICheck runs after the current call stack
                // unwinds rather than inline.
                AppController.Instance.BeginInvoke.BeginInvoke<Side>(DoAFICheck, side);
            }

            OnAFIEnabledStateUpdate();
        }

        /// <summary>
        /// Subscribers are held weakly, so listening to this event does not keep a view alive. The
        /// event is raised with a null sender.
        /// </summary>
        [WeakEvent("_AFIEnabledStateUpdate")]
        public event EventHandler AFIEnabledStateUpdate
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _AFIEnabledStateUpdate, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _AFIEnabledStateUpdate, value);
            }
        }

        protected void OnAFIEnabledStateUpdate()
        {
            if (_AFIEnabledStateUpdate != null)
            {
                _AFIEnabledStateUpdate.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Written only by DoAFICheck in the shown code and read by whatever handles the AFI
        /// dialog. It keeps its last value until the next check overwrites it.
        /// </summary>
        public Side SideForAFINeedsReinitialization
        {
            get
            {
                return _sideForAFINeedsReinitialization;
            }
            set
            {
                _sideForAFINeedsReinitialization = value;
            }
        }

        /// <summary>
        /// Accepts only Left or Right callbacks. For a binaural request, the first callback only
        /// records which side is still pending; the decision is made when the second arrives.
        /// Trace: request Both, DoAFICheck(Right) sets pending to Left, then DoAFICheck(Left)
        /// matches pending and reads both sides' AFINeedsReInitialization flags.
        /// </summary>
        private void DoAFICheck(Side side)
        {
            if (side != Side.Right && side != Side.Left)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "DoAFICheck - Invalid side to check {0}", side));
            }

            switch (_sideToCheckForAFIIssue)
            {
                case Side.Both:
                {
                    // Reached only by the second callback of a binaural check. It clears the
                    // pending state before reading the communications flags.
                    if (_pendingBinauralAFICheckSide == side)
                    {
                        _pendingBinauralAFICheckSide = Side.None;
                        SideForAFINeedsReinitialization = Side.None;
                        bool rightNeedsReinitialization = CommServices.GetSideInterface<ISideConnectionServices>(Side.Right).AFINeedsReInitialization;
                        bool leftNeedsReinitialization = CommServices.GetSideInterface<ISideConnectionServices>(Side.Left).AFINeedsReInitialization;
                        // Maps the two flags to a side. Right true and Left false gives Right;
                        // both true gives Both; both false leaves None, and then no dialog is
                        // shown.
                        if (rightNeedsReinitialization && leftNeedsReinitialization)
                        {
                            SideForAFINeedsReinitialization = Side.Both;
                        }
                        else if (rightNeedsReinitialization)
                        {
                            SideForAFINeedsReinitialization = Side.Right;
                        }
                        else if (leftNeedsReinitialization)
                        {                            
                            SideForAFINeedsReinitialization = Side.Left;
                        }

                        if (SideForAFINeedsReinitialization != Side.None)
                        {
                            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "DoAFICheck: Side To Check for AFI issue (Binaural Scenario): {0} - Dialog popped", SideForAFINeedsReinitialization));
                            NavigateToView(FittingViewType.AFIBugDialog);
                        }
                        else
                        {
                            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "DoAFICheck: Side To Check for AFI issue (Binaural Scenario): {0} - No dialog popped", SideForAFINeedsReinitialization));
                        }
                        // Ends the request, so any further callbacks hit the None case and are
                        // ignored.
                        _sideToCheckForAFIIssue = Side.None;
                    }
                    else
                    {
                        // First binaural callback: the opposite side becomes the one awaited.
                        // Nothing is evaluated until it arrives.
                        _pendingBinauralAFICheckSide = (side == Side.Left ? Side.Right : Side.Left);
                    }
                    break;
                }
                case Side.Left:
                case Side.Right:
                {
                    // A callback for the other side is ignored, and the request stays open until
                    // the matching side reports.
                    if (side == _sideToCheckForAFIIssue)
                    {
                        if (CommServices.GetSideInterface<ISideConnectionServices>(side).AFINeedsReInitialization)
                        {
                            SideForAFINeedsReinitialization = side;
                            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "DoAFICheck: Side To Check for AFI issue (Monaural scenario): {0} - Dialog popped", SideForAFINeedsReinitialization));
                            NavigateToView(FittingViewType.AFIBugDialog);
                        }
                        else
                        {
                            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "DoAFICheck: Side To Check for AFI issue (Monaural scenario): {0} - No dialog popped", SideForAFINeedsReinitialization));
                        }

                        _sideToCheckForAFIIssue = Side.None;
                    }
                    break;
                }
                // No request is open, for example a late callback after the check already
                // finished, so nothing happens.
                case Side.None:
                {
                    break;
                }
                default:
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "DoAFICheck: Invalid side in case statement {0}", _sideToCheckForAFIIssue));
                }
            }
        }

        /// <summary>
        /// Saves the current display settings to user preferences and then returns a newly
        /// constructed mediator. No fields are copied from the existing mediator here.
        /// </summary>
        protected override object GetRealTimePresentationMediatorCopy()
        {
            RealTimePresentationMediator.RealTimeDisplayManager.SyncToUserPrefs();
            return new RealTimePresentationMediator();
        }

        protected override System.Drawing.Image GetCommonReportDataHeaderImage()
        {
            Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider.ReportHeaderWinFormsImageProvider imageProvider = new Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider.ReportHeaderWinFormsImageProvider();
            return imageProvider.GetReportHeaderImage();

        }

        /// <summary>
        /// Binaural data changes only refresh displayed values. Adjustment controls are not
        /// rebound; that happens in state_MemoryChanged.
        /// </summary>
        void FittingDataManager_BinauralFittingDataChanged(object sender, BinauralFittingDataChangedEventArgs e)
        {
            UpdateAllManagedBinauralCompressionRatioLabels();
            UpdateAllManagedMonauralCompressionRatioLabels();
            UpdateAllManagedReserveGainLabels();
            UpdateAllManagedMemoryBoundEntities();
        }

        /// <summary>
        /// Each binder is expected to be Left or Right, because no context is chosen for other
        /// sides. The "0" format rounds to a whole number, so a fractional gain such as 12.6 is
        /// shown as 13, using the current culture.
        /// </summary>
        private void UpdateAllManagedReserveGainLabels()
        {
            foreach (AdjustmentControlBinder binder in ReserveGainControls)
            {
                SideContext context = null;
                switch (binder.Side)
                {
                    case Side.Right:
                    {
                        context = Model.RightContext;
                        break;
                    }
                    case Side.Left:
                    {
                        context = Model.LeftContext;
                        break;
                    }
                }
                binder.Control.Text = context.GetReserveGain().ToString("0", CultureInfo.CurrentCulture);
            }
        }

        public void Gesture_SelectLeftSideButtonClicked()
        {
            Model.CurrentSide = Side.Left;
        }

        public void Gesture_SelectRightSideButtonClicked()
        {
            Model.CurrentSide = Side.Right;
        }

        public void Gesture_SelectBinauralSideButtonClicked()
        {
            Model.CurrentSide = Side.Both;
        }

        /// <summary>
        /// The parameterless gesture always uses BestFitMode.Traditional.
        /// </summary>
        public void Gesture_BestFitButtonClicked()
        {
            Gesture_BestFitButtonClicked(BestFitMode.Traditional);
        }

        /// <summary>
        /// Records a tracking event carrying the mode's name before the model runs the best fit.
        /// </summary>
        public void Gesture_BestFitButtonClicked(BestFitMode mode)
        {
            Zenrovio.DataTracking.TrackData.BestFitClicked(mode.ToString());
            Model.DoBestFit(mode);
        }

        /// <summary>
        /// Only registers the label. Its text is first written on the next binaural-data or memory
        /// change.
        /// </summary>
        public void ManageReserveGainUI(Side side, Control reserveGainDisplayControl)
        {
            ReserveGainControls.Add(new AdjustmentControlBinder(side, reserveGainDisplayControl));
        }

        /// <summary>
        /// Registers a binaural adjustment control. Expanding controls get focus handlers,
        /// ThresholdSpectrumType child adjustments get a change handler, and the control is filed
        /// by adjustment scope. Child adjustments are found under the multi-adjustment's name plus
        /// "Left" or "Right". Controls without a bound IMultiAdjustment receive only the focus
        /// handlers.
        /// </summary>
        public void ManageBinauralAdjustmentUI(Control binauralAdjustmentControl)
        {
            if (binauralAdjustmentControl == null) { return; }

            // Focus handlers show the compression-ratio label of the focused control's channel
            // while it has focus.
            if (binauralAdjustmentControl is ExpandingBinauralAdjustmentControl)
            {
                binauralAdjustmentControl.GotFocus += new EventHandler(adjustmentControl_GotFocus);
                binauralAdjustmentControl.LostFocus += new EventHandler(adjustmentControl_LostFocus);
            }

            IMultiAdjustment binAdj = GetBinauralAdjustmentFromControl(binauralAdjustmentControl);
            if (binAdj == null) { return; }

            if (binAdj.Name == "ThresholdSpectrumType")
            {
                IAdjustment leftAdj = binAdj.Adjustments[binAdj.Name + "Left"] as IAdjustment;
                IAdjustment rightAdj = binAdj.Adjustments[binAdj.Name + "Right"] as IAdjustment;

                // Compared with the remembered adjustment so that registering the same control
                // again does not attach the handler twice.
                if (leftAdj != _leftThresholdAdjustment)
                {
                    leftAdj.PositionChangeAttempted += ThresholdSpectrumType_PositionChangeAttempted;
                    _leftThresholdAdjustment = leftAdj;
                }

                if (rightAdj != _rightThresholdAdjustment)
                {
                    rightAdj.PositionChangeAttempted += ThresholdSpectrumType_PositionChangeAttempted;
                    _rightThresholdAdjustment = rightAdj;
                }
            }

            // Memory- or channel-scoped binaural adjustments go to the list that
            // state_MemoryChanged rebinds. Instrument-scoped ones are kept separately and are only
            // cleared.
            if (binAdj.Adjustments[binAdj.Name + "Left"] is IMemoryAdjustment || binAdj.Adjustments[binAdj.Name + "Right"] is IChannelAdjustment)
            {
                if (!BinauralAdjustmentControls.Contains(binAdj.Name))
                {
                    BinauralAdjustmentControls.Add(new AdjustmentControlBinder(Side.Both, binauralAdjustmentControl));
                }
            }
            else if (binAdj.Adjustments[binAdj.Name + "Left"] is IInstrumentAdjustment)
            {
                BinauralInstrumentAdjustmentControls.Add(new AdjustmentControlBinder(Side.Both, binauralAdjustmentControl));
            }
        }

        /// <summary>
        /// The channel index comes from the left child adjustment. Among binders that manage
        /// visibility, only labels for that channel are shown and all others are hidden. Trace:
        /// focusing a channel-2 control shows the channel-2 label and hides the labels for channels
        /// 0, 1 and 3. A non-channel adjustment leaves the index at -1, and no label changes.
        /// </summary>
        void adjustmentControl_GotFocus(object sender, EventArgs e)
        {
            ExpandingBinauralAdjustmentControl ctrl = sender as ExpandingBinauralAdjustmentControl;

            int selectedChannelIndex = -1;
            if (ctrl.Adjustment.Adjustments[ctrl.Adjustment.Name + "Left"] is IChannelAdjustment)
            {
                selectedChannelIndex = (ctrl.Adjustment.Adjustments[ctrl.Adjustment.Name + "Left"] as IChannelAdjustment).ParentChannel.ChannelIndex;
            }

            if (selectedChannelIndex >= 0)
            {
                foreach (BinauralCompressionRatioControlBinder binder in _BinauralCompressionRatioLabels)
                {
                    if (binder.ManageVisibility)
                    {
                        var labelControl = binder.Control as Zenrovio.Inspire.Controls.General.BinauralCompressionRatioLabel;
                        if (labelControl != null)
                        {
                            labelControl.ShowCompressionRatio = (binder.ChannelIndex == selectedChannelIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides only the label for the channel that lost focus. Labels for other channels keep
        /// whatever visibility they had.
        /// </summary>
        void adjustmentControl_LostFocus(object sender, EventArgs e)
        {
            ExpandingBinauralAdjustmentControl ctrl = sender as ExpandingBinauralAdjustmentControl;

            int selectedChannelIndex = -1;
            if (ctrl.Adjustment.Adjustments[ctrl.Adjustment.Name + "Left"] is IChannelAdjustment)
            {
                selectedChannelIndex = (ctrl.Adjustment.Adjustments[ctrl.Adjustment.Name + "Left"] as IChannelAdjustment).ParentChannel.ChannelIndex;
            }

            if (selectedChannelIndex >= 0)
            {
                foreach (BinauralCompressionRatioControlBinder binder in _BinauralCompressionRatioLabels)
                {
                    if (binder.ManageVisibility)
                    {
                        var labelControl = binder.Control as Zenrovio.Inspire.Controls.General.BinauralCompressionRatioLabel;
                        if (labelControl != null)
                        {
                            if (binder.ChannelIndex == selectedChannelIndex)
                            {
                                labelControl.ShowCompressionRatio = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only AdjustmentControlBase controls with an IAdjustment are considered. A
        /// ThresholdSpectrumType adjustment is bound for change notification before the scope
        /// filter, so it is forwarded even when it is neither memory- nor channel-scoped. Only
        /// memory- or channel-scoped adjustments are kept for rebinding on memory change.
        /// </summary>
        public void ManageMonauralAdjustmentUI(Side side, Control monauralAdjustmentControl)
        {
            IAdjustment adj = null;
            if (monauralAdjustmentControl is AdjustmentControlBase)
            {
                adj = (monauralAdjustmentControl as AdjustmentControlBase).BoundAdjustment as IAdjustment;
            }

            if (adj != null && adj.Name == "ThresholdSpectrumType")
            {
                BindToThresholdAdjustment(side, adj);
            }

            if (adj == null) { return; }
            if (adj is IMemoryAdjustment || adj is IChannelAdjustment)
            {
                MonauralAdjustmentControls.Add(new AdjustmentControlBinder(side, monauralAdjustmentControl));
            }
        }

        /// <summary>
        /// Does nothing when no adjustment is recorded for the side. Otherwise it detaches the
        /// handler and forgets the adjustment.
        /// </summary>
        private void UnbindFromThresholdAdjustment(Side side)
        {
            IAdjustment adj;
            if (_monauralThresholdAdjustmentMap.TryGetValue(side, out adj))
            {
                adj.PositionChangeAttempted -= this.ThresholdSpectrumType_PositionChangeAttempted;
                _monauralThresholdAdjustmentMap.Remove(side);
            }
        }

        /// <summary>
        /// Unbinding first keeps at most one handler per side and ensures the map's Add never meets
        /// a duplicate key.
        /// </summary>
        private void BindToThresholdAdjustment(Side side, IAdjustment adjustment)
        {
            UnbindFromThresholdAdjustment(side);
            adjustment.PositionChangeAttempted += this.ThresholdSpectrumType_PositionChangeAttempted;
            _monauralThresholdAdjustmentMap.Add(side, adjustment);
        }

        #region Attributes

        /// <summary>
        /// The lazily created registries below start with a capacity of 8 and are never replaced
        /// once created. Dispose empties them but leaves them allocated.
        /// </summary>
        private ArrayList ReserveGainControls
        {
            get
            {
                if (_ReserveGainControls == null)
                {
                    _ReserveGainControls = new ArrayList(8);
                }
                return _ReserveGainControls;
            }
        }

        private ArrayList MonauralAdjustmentControls
        {
            get
            {
                if (_MonauralAdjustmentControls == null)
                {
                    _MonauralAdjustmentControls = new ArrayList(8);
                }
                return _MonauralAdjustmentControls;
            }
        }

        private ArrayList BinauralAdjustmentControls
        {
            get
            {
                if (_BinauralAdjustmentControls == null)
                {
                    _BinauralAdjustmentControls = new ArrayList(8);
                }
                return _BinauralAdjustmentControls;
            }
        }

        private ArrayList BinauralInstrumentAdjustmentControls
        {
            get
            {
                if (_BinauralInstrumentAdjustmentControls == null)
                {
                    _BinauralInstrumentAdjustmentControls = new ArrayList(8);
                }
                return _BinauralInstrumentAdjustmentControls;
            }
        }

        private ArrayList VolumeControlMonauralAdjustmentControls
        {
            get
            {
                if (_VolumeControlMonauralAdjustments == null)
                {
                    _VolumeControlMonauralAdjustments = new ArrayList(8);
                }
                return _VolumeControlMonauralAdjustments;
            }
        }

        #endregion

        #region Display from Adjustment

        /// <summary>
        /// Silently ignores a null control, a null adjustment, or a control that is not an
        /// AdjustmentControlBase.
        /// </summary>
        private void SetBinauralAdjustmentToControl(Control binauralAdjustmentControl, IMultiAdjustment binAdj)
        {
            if (binauralAdjustmentControl == null || binAdj == null) { return; }

            if (binauralAdjustmentControl is AdjustmentControlBase)
            {
                (binauralAdjustmentControl as AdjustmentControlBase).BoundAdjustment = binAdj;
            }
        }

        /// <summary>
        /// Returns null for a null control, for a control that is not an AdjustmentControlBase, or
        /// when its bound adjustment is not an IMultiAdjustment.
        /// </summary>
        private IMultiAdjustment GetBinauralAdjustmentFromControl(Control binauralAdjustmentControl)
        {
            IMultiAdjustment binAdj = null;
            if (binauralAdjustmentControl == null) { return null; }

            if (binauralAdjustmentControl is AdjustmentControlBase)
            {
                binAdj = (binauralAdjustmentControl as AdjustmentControlBase).BoundAdjustment as IMultiAdjustment;
            }

            if (binAdj == null) { return null; }

            return binAdj;
        }

        #endregion
        /// <summary>
        /// After a memory switch, each registered adjustment control is rebound to the same-named
        /// adjustment in the new memory. Dependent displays are then refreshed. Binaural controls
        /// are rebound only if the index is valid on both sides. Monaural controls are rebound only
        /// for binders whose side equals the event's side.
        /// </summary>
        void state_MemoryChanged(int memoryIndex, Side side)
        {
            FittingModel state = Model;


            #region Handle Binaural controls
            if (BinauralAdjustmentControls.Count > 0 && state.GetIsMemoryIndexValidForBothSides(memoryIndex))
            {
                IMultiAdjustment binAdj = null;
                foreach (AdjustmentControlBinder binder in BinauralAdjustmentControls)
                {
                    // The index must be a visible memory in both instruments, not just valid,
                    // before a binaural control is rebound.
                    if (state.LeftContext.Instrument.Memories.ContainsVisibleMemoryIndex(memoryIndex) && state.RightContext.Instrument.Memories.ContainsVisibleMemoryIndex(memoryIndex))
                    {
                        IMultiAdjustment ma = GetBinauralAdjustmentFromControl(binder.Control);
                        if (ma.Adjustments[ma.Name + "Left"] is IMemoryAdjustment)
                        {
                            IMultiAdjustment newAdj;

                            // ThresholdSpectrumType handlers are moved from the old memory's child
                            // adjustments to the new ones, so threshold notifications follow the
                            // current memory. binAdj only records that the event must be raised
                            // once after the loop.
                            if (ma.Name == "ThresholdSpectrumType")
                            {
                                IAdjustment adjustmentLeft = ma.Adjustments[ma.Name + "Left"] as IAdjustment;
                                IAdjustment adjustmentRight = ma.Adjustments[ma.Name + "Right"] as IAdjustment;
                                adjustmentLeft.PositionChangeAttempted -= ThresholdSpectrumType_PositionChangeAttempted;
                                adjustmentRight.PositionChangeAttempted -= ThresholdSpectrumType_PositionChangeAttempted;
                                binAdj = ma;
                            }

                            // Looks up the binaural adjustment with the same name in the new
                            // memory.
                            newAdj = state.BinauralContext.GetMemoryAdjustment(ma.Name, memoryIndex);

                            if (ma.Name == "ThresholdSpectrumType")
                            {
                                IAdjustment adjustmentLeft = newAdj.Adjustments[ma.Name + "Left"] as IAdjustment;
                                IAdjustment adjustmentRight = newAdj.Adjustments[ma.Name + "Right"] as IAdjustment;
                                adjustmentLeft.PositionChangeAttempted += ThresholdSpectrumType_PositionChangeAttempted;
                                adjustmentRight.PositionChangeAttempted += ThresholdSpectrumType_PositionChangeAttempted;
                                binAdj = ma;
                            }

                            SetBinauralAdjustmentToControl(binder.Control, newAdj);
                        }
                        else if (ma.Adjustments[ma.Name + "Right"] is IChannelAdjustment)
                        {
                            // Channel adjustments keep their channel, taken from the right child,
                            // and are looked up by name, channel and new memory index.
                            int channelIndex = (ma.Adjustments[ma.Name + "Right"] as IChannelAdjustment).ParentChannel.ChannelIndex;

                            SetBinauralAdjustmentToControl(binder.Control, state.BinauralContext.GetChannelAdjustment(ma.Name, channelIndex, memoryIndex));
                        }
                    }
                }

                if (binAdj != null)
                {
                    if (_ThresholdSpectrumTypeChanged != null)
                    {
                        _ThresholdSpectrumTypeChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            #endregion


            #region Handle monaural controls
            // Binder sides must equal the event side exactly. A Left binder is not rebound by a
            // change reported for Both.
            if (MonauralAdjustmentControls.Count > 0)
            {
                IAdjustment binAdj = null;
                foreach (AdjustmentControlBinder binder in MonauralAdjustmentControls)
                {
                    SideContext context = null;
                    switch (binder.Side)
                    {
                        case Side.Right:
                        {
                            context = state.RightContext;
                            break;
                        }
                        case Side.Left:
                        {
                            context = state.LeftContext;
                            break;
                        }
                    }

                    if (binder.Side == side)
                    {
                        AdjustmentControlBase acb = binder.Control as AdjustmentControlBase;
                        IAdjustment boundAdj = acb.BoundAdjustment as IAdjustment;

                        // The old threshold adjustment is always detached. Only the memory-scoped
                        // branch attaches the handler to its replacement.
                        if (boundAdj.Name == "ThresholdSpectrumType")
                        {
                            IAdjustment adjustmentRight = boundAdj as IAdjustment;
                            adjustmentRight.PositionChangeAttempted -= ThresholdSpectrumType_PositionChangeAttempted;
                        }

                        if (boundAdj is IMemoryAdjustment)
                        {
                            IMemoryAdjustment adj = boundAdj as IMemoryAdjustment;
                            // The replacement is the adjustment with the same name in the new
                            // memory of that side's instrument.
                            IAdjustment newAdj = context.Instrument.GetMemory(memoryIndex).Adjustments[adj.Name];
                            acb.BoundAdjustment = newAdj;
                            if (newAdj.Name == "ThresholdSpectrumType")
                            {
                                binAdj = newAdj;
                                newAdj.PositionChangeAttempted += ThresholdSpectrumType_PositionChangeAttempted;
                            }
                        }
                        else if (boundAdj is IChannelAdjustment)
                        {
                            IChannelAdjustment adj = boundAdj as IChannelAdjustment;
                            acb.BoundAdjustment = context.Instrument.GetMemory(memoryIndex).Channels[adj.ParentChannel.ChannelIndex].Adjustments[adj.Name];
                        }
                    }
                }
                if (binAdj != null)
                {
                    if (_ThresholdSpectrumTypeChanged != null)
                    {
                        _ThresholdSpectrumTypeChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            #endregion
            
            // Volume controls, reserve gain, compression ratios and memory-bound entities all
            // depend on the current memory, so they are refreshed after every switch.
            DoVolumeControlUpdate(side);
            DoBinauralVolumeControlUpdate();
            UpdateAllManagedReserveGainLabels();
            UpdateAllManagedBinauralCompressionRatioLabels();
            UpdateAllManagedMonauralCompressionRatioLabels();
            UpdateAllManagedMemoryBoundEntities();
        }

        /// <summary>
        /// Each half of an expanding volume control stays enabled only while that side's current
        /// memory is its star-normal memory. The whole control is disabled when neither side
        /// qualifies. Trace: right current 0 with star-normal 0, left current 2 with star-normal 0,
        /// so the left half is forced off and the control stays enabled.
        /// </summary>
        private void DoBinauralVolumeControlUpdate()
        {
            if (VolumeControlBinauralAdjustmentControls.Count > 0)
            {
                foreach (AdjustmentControlBinder binder in VolumeControlBinauralAdjustmentControls)
                {
                    ExpandingBinauralAdjustmentControl ctrl = binder.Control as ExpandingBinauralAdjustmentControl;

                    bool enableRight = IsCurrentMemoryIndexStarNormal(Model.RightContext);
                    bool enableLeft = IsCurrentMemoryIndexStarNormal(Model.LeftContext);

                    ctrl.ForceRightAdjustmentDisabled = (enableRight == false);
                    ctrl.ForceLeftAdjustmentDisabled = (enableLeft == false);

                    ctrl.Enabled = (enableRight || enableLeft);
                }
            }
        }

        /// <summary>
        /// False when the side has no instrument. Otherwise it compares the side's current memory
        /// index with the instrument's star-normal memory index.
        /// </summary>
        private bool IsCurrentMemoryIndexStarNormal(SideContext context)
        {
            if (context.Instrument == null)
            {
                return false;
            }

            return (context.CurrentMemoryIndex == context.Instrument.FindStarNormalMemoryIndex());
        }

        /// <summary>
        /// Updates binders for the given side, or every binder when the side is Both. Binders with
        /// a null control are skipped.
        /// </summary>
        private void DoVolumeControlUpdate(Side side)
        {
            if (VolumeControlMonauralAdjustmentControls.Count > 0)
            {
                foreach (AdjustmentControlBinder binder in VolumeControlMonauralAdjustmentControls)
                {
                    SideContext context = null;
                    switch (binder.Side)
                    {
                        case Side.Right:
                        {
                            context = Model.RightContext;
                            break;
                        }
                        case Side.Left:
                        {
                            context = Model.LeftContext;
                            break;
                        }
                    }

                    if (binder.Side == side || side == Side.Both)
                    {
                        Control ctrl = binder.Control;
                        if (ctrl != null)
                        {
                            ctrl.Enabled = IsCurrentMemoryIndexStarNormal(context);
                        }
                    }
                }
            }
        }

        #region MonauralCompressionRatioControlBinder Class

        /// <summary>
        /// Links a monaural compression-ratio label to a side and channel. The values are fixed at
        /// construction.
        /// </summary>
        private class MonauralCompressionRatioControlBinder
        {
            private Control _Control;
            private int _ChannelIndex = -1;
            private Side _Side = Side.None;

            public MonauralCompressionRatioControlBinder(Side side, int channelIndex, Control compressionRatioLabelControl)
            {
                _Side = side;
                _Control = compressionRatioLabelControl;
                _ChannelIndex = channelIndex;
            }

            public int ChannelIndex
            {
                get { return _ChannelIndex; }
            }

            public Control Control
            {
                get { return _Control; }
            }

            public Side Side
            {
                get { return _Side; }
            }
        }

        #endregion

        #region BinauralCompressionRatioControlBinder Class

        /// <summary>
        /// Links a binaural compression-ratio label to a channel. ManageVisibility decides whether
        /// the focus handlers may show or hide it.
        /// </summary>
        private class BinauralCompressionRatioControlBinder
        {
            private Control _Control;
            private int _ChannelIndex = -1;
            private bool _ManageVisibility = true;

            public BinauralCompressionRatioControlBinder(int channelIndex, Control compressionRatioLabelControl, bool manageVisibility)
            {
                _Control = compressionRatioLabelControl;
                _ChannelIndex = channelIndex;
                _ManageVisibility = manageVisibility;
            }

            public int ChannelIndex
            {
                get { return _ChannelIndex; }
            }

            public Control Control
            {
                get { return _Control; }
            }

            public bool ManageVisibility
            {
                get { return _ManageVisibility; }
            }
        }

        #endregion

        /// <summary>
        /// Adding triggers a refresh of every monaural label, not just the new one.
        /// </summary>
        public void ManageMonauralCompressionRatioDisplay(Control control, Side side, int channelIndex)
        {
            _MonauralCompressionRatioLabels.Add(new MonauralCompressionRatioControlBinder(side, channelIndex, control));
            UpdateAllManagedMonauralCompressionRatioLabels();
        }

        /// <summary>
        /// Writes each label from its side's context at its channel. The "0.0" format rounds to one
        /// decimal in the current culture, so 2.46 shows as 2.5. One exception ends the pass for
        /// all remaining labels and is logged at debug level only.
        /// </summary>
        private void UpdateAllManagedMonauralCompressionRatioLabels()
        {
            try
            {
                FittingModel state = Model;
                SideContext leftContext = state.LeftContext;
                SideContext rightContext = state.RightContext;

                foreach (MonauralCompressionRatioControlBinder binder in _MonauralCompressionRatioLabels)
                {
                    SideContext context = null;
                    switch (binder.Side)
                    {
                        case Side.Right:
                        {
                            context = rightContext;
                            break;
                        }
                        case Side.Left:
                        {
                            context = leftContext;
                            break;
                        }
                    }
                    binder.Control.Text = context.GetCompressionRatio(binder.ChannelIndex).ToString("0.0", CultureInfo.CurrentCulture);
                }
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
            }
        }

        /// <summary>
        /// Defaults to letting the focus handlers manage the label's visibility.
        /// </summary>
        public void ManageBinauralCompressionRatioDisplay(BinauralCompressionRatioLabel labelCR, int channelIndex)
        {
            ManageBinauralCompressionRatioDisplay(labelCR, channelIndex, true);
        }
        /// <summary>
        /// Only the newly added label is filled immediately. The others are left as they are.
        /// </summary>
        public void ManageBinauralCompressionRatioDisplay(BinauralCompressionRatioLabel labelCR, int channelIndex, bool manageVisibility)
        {
            BinauralCompressionRatioControlBinder binder = new BinauralCompressionRatioControlBinder(channelIndex, labelCR, manageVisibility);
            _BinauralCompressionRatioLabels.Add(binder);

            UpdateBinauralCompressionRatioLabel(binder);
        }

        /// <summary>
        /// Refreshes every binaural label. As with the monaural pass, one failure stops the loop
        /// and is only logged at debug level.
        /// </summary>
        private void UpdateAllManagedBinauralCompressionRatioLabels()
        {
            try
            {
                FittingModel state = Model;

                foreach (BinauralCompressionRatioControlBinder binder in _BinauralCompressionRatioLabels)
                {
                    if (binder.Control is BinauralCompressionRatioLabel)
                    {
                        UpdateBinauralCompressionRatioLabel(binder);
                    }
                }
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
            }
        }

        /// <summary>
        /// Both texts come from each side's FittingInstrument current memory, not from a memory
        /// index held by the model.
        /// </summary>
        private void UpdateBinauralCompressionRatioLabel(BinauralCompressionRatioControlBinder binder)
        {
            BinauralCompressionRatioLabel cr = binder.Control as BinauralCompressionRatioLabel;
            cr.RightCompressionRatioText = FormatCompressionRatio(Model.RightContext.FittingInstrument, binder.ChannelIndex);
            cr.LeftCompressionRatioText = FormatCompressionRatio(Model.LeftContext.FittingInstrument, binder.ChannelIndex);
        }

        /// <summary>
        /// Reads the compression ratio of the given channel in the instrument's current memory,
        /// formatted with one decimal in the current culture.
        /// </summary>
        private string FormatCompressionRatio(FittingInstrument fittingInstrument, int channelIndex)
        {
            return fittingInstrument.CurrentMemory.Channels[channelIndex].CompressionRatio.ToString("0.0", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// No duplicate check: adding the same entity twice binds it twice on each refresh. All
        /// entities are rebound right away.
        /// </summary>
        public void ManageMemoryBoundEntity(MemoryBoundEntity memoryBoundEntity)
        {
            _MemoryBoundEntities.Add(memoryBoundEntity);
            UpdateAllManagedMemoryBoundEntities();
        }

        /// <summary>
        /// ArrayList.Remove drops only the first occurrence of the entity.
        /// </summary>
        public void RemoveManagedMemoryBoundEntity(MemoryBoundEntity memoryBoundEntity)
        {
            if (_MemoryBoundEntities.Contains(memoryBoundEntity))
            {
                _MemoryBoundEntities.Remove(memoryBoundEntity);
            }
        }

        /// <summary>
        /// Passes back whether or not the passed object exists in the managed _MemoryBoundEntities
        /// </summary>
        public bool DoesManagedMemoryBoundEntityExist(MemoryBoundEntity memoryBoundEntity)
        {
            return _MemoryBoundEntities.Contains(memoryBoundEntity);
        }

        /// <summary>
        /// A side's memory is null when its context is invalid or the current index is not a
        /// visible memory there. Left entities get (left, null), Right get (null, right) and Both
        /// get both; entities with any other side are skipped. Trace: index 3 visible only on the
        /// left means a Both entity receives (leftMemory, null).
        /// </summary>
        private void UpdateAllManagedMemoryBoundEntities()
        {
            try
            {
                FittingModel state = Model;
                IMemory leftMemory = null;
                if (state.LeftContext.IsValidContext && state.LeftContext.Instrument.Memories.ContainsVisibleMemoryIndex(state.CurrentMemoryIndex))
                {
                    leftMemory = state.LeftContext.Instrument.GetMemory(state.CurrentMemoryIndex);
                }

                IMemory rightMemory = null;
                if (state.RightContext.IsValidContext && state.RightContext.Instrument.Memories.ContainsVisibleMemoryIndex(state.CurrentMemoryIndex))
                {
                    rightMemory = state.RightContext.Instrument.GetMemory(state.CurrentMemoryIndex);
                }

                foreach (MemoryBoundEntity memoryBoundEntity in _MemoryBoundEntities)
                {
                    switch (memoryBoundEntity.Side)
                    {
                        case Side.Left:
                        {
                            memoryBoundEntity.BindToMemory(leftMemory, null);
                            break;
                        }
                        case Side.Right:
                        {
                            memoryBoundEntity.BindToMemory(null, rightMemory);
                            break;
                        }
                        case Side.Both:
                        {
                            memoryBoundEntity.BindToMemory(leftMemory, rightMemory);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
            }
        }

        #region FeatureValidationActive

        /// <summary>
        /// Starting or stopping happens only when the value actually changes. Setting the same
        /// value again does nothing.
        /// </summary>
        public bool FeatureValidationActive
        {
            get { return _FeatureValidationActive; }
            set
            {
                bool originalValue = _FeatureValidationActive;
                _FeatureValidationActive = value;

                if (_FeatureValidationActive != originalValue)
                {
                    if (_FeatureValidationActive)
                    {
                        StartFeatureValidation();
                    }
                    else
                    {
                        StopFeatureValidation();
                    }
                }
            }
        }

        /// <summary>
        /// For Both, each side stops only if it has an instrument whose source is not valid for
        /// real time; otherwise it starts, and that includes the case where the side has no
        /// instrument. For a single side, the other side is stopped and the selected side started.
        /// A current side of None does nothing.
        /// </summary>
        private void StartFeatureValidation()
        {
            RealTimeManager realTimeManager = Model.FittingDataManager.RealTimeManager;
            switch (Model.CurrentSide)
            {
                case Side.Both:
                {
                    if (Model.LeftContext.Instrument != null && realTimeManager.IsInstrumentSourceValidForRealTime(Side.Left) == false)
                    {
                        realTimeManager.StopRealTimeForDemoRoom(Side.Left);
                    }
                    else
                    {
                        realTimeManager.StartRealTimeForDemoRoom(Side.Left);
                    }

                    if (Model.RightContext.Instrument != null && realTimeManager.IsInstrumentSourceValidForRealTime(Side.Right) == false)
                    {
                        realTimeManager.StopRealTimeForDemoRoom(Side.Right);
                    }
                    else
                    {
                        realTimeManager.StartRealTimeForDemoRoom(Side.Right);
                    }
                    break;
                }
                case Side.Left:
                {
                    realTimeManager.StopRealTimeForDemoRoom(Side.Right);
                    realTimeManager.StartRealTimeForDemoRoom(Side.Left);
                    break;
                }
                case Side.Right:
                {
                    realTimeManager.StartRealTimeForDemoRoom(Side.Right);
                    realTimeManager.StopRealTimeForDemoRoom(Side.Left);
                    break;
                }
            }
        }


        /// <summary>
        /// Stops both sides regardless of the current side.
        /// </summary>
        private void StopFeatureValidation()
        {
            Model.FittingDataManager.RealTimeManager.StopRealTimeForDemoRoom(Side.Left);
            Model.FittingDataManager.RealTimeManager.StopRealTimeForDemoRoom(Side.Right);
        }

        #endregion

        /// <summary>
        /// The base best-fitter hooks route both sides to the same public prompt and pass the
        /// caller's flag through by reference.
        /// </summary>
        protected override void LeftBestFitter_NeedsPermissionToModifyReserveGain(ref bool allow)
        {
            PromptForModifyReserveGainDuringBestFit(Side.Left, ref allow);
        }

        protected override void RightBestFitter_NeedsPermissionToModifyReserveGain(ref bool allow)
        {
            PromptForModifyReserveGainDuringBestFit(Side.Right, ref allow);
        }

        /// <summary>
        /// The message is built from three translated strings, and the title appends the translated
        /// side name. For a side other than Left or Right the title ends with a bare space. bAllow
        /// becomes true only when the user answers Yes.
        /// </summary>
        public void PromptForModifyReserveGainDuringBestFit(Side side, ref bool bAllow)
        {
            StringBuilder message = new StringBuilder();
            message.Append(UITranslator.GetString(InspireStringKeys.BestFit_ReserveGainRealEarMatchPrompt));
            message.Append(Environment.NewLine + Environment.NewLine);
            message.Append(UITranslator.GetString(InspireStringKeys.BestFit_ReserveGainRealEarMatchQuestion));
            message.Append(Environment.NewLine);
            message.Append(UITranslator.GetString(InspireStringKeys.BestFit_ReserveGainRealEarMatchQuestionYesNoEffect));
            message.Append(Environment.NewLine);

            StringBuilder title = new StringBuilder();
            title.Append(UITranslator.GetString(InspireStringKeys.BestFit_ReserveGainDialogTitle));
            title.Append(" ");
            switch (side)
            {
                case Side.Right:
                {
                    title.Append(UITranslator.GetString(InspireStringKeys.Right));
                    break;
                }
                case Side.Left:
                {
                    title.Append(UITranslator.GetString(InspireStringKeys.Left));
                    break;
                }
            }

            {
                string result = SimpleCustomWpfMessageBox.Show(message.ToString(), title.ToString(), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);

                bAllow = result.Equals(CustomMessageBoxResult.Yes);
            }
        }

        /// <summary>
        /// Returns the owned mediator, or the adopted one once the owned mediator has been
        /// replaced.
        /// </summary>
        public RealTimePresentationMediator RealTimePresentationMediator
        {
            get { return _RealTimePresentationMediator ?? _SomebodyElsesRealTimePresentationMediator; }
        }

        /// <summary>
        /// Disposes whichever mediator is current, whether owned or previously adopted, and adopts
        /// the given one. The argument must be a RealTimePresentationMediator or the cast throws.
        /// The adopted mediator is initialized for this controller and forced to the bars display
        /// style.
        /// </summary>
        protected override void SetRealTimePresentationMediator(object realTimeMediator)
        {
            RealTimePresentationMediator.Dispose();
            _RealTimePresentationMediator = null;

            _SomebodyElsesRealTimePresentationMediator = (RealTimePresentationMediator)realTimeMediator;
            _SomebodyElsesRealTimePresentationMediator.Initialize(this);
            _SomebodyElsesRealTimePresentationMediator.RealTimeDisplayManager.DisplayStyle = RealTimeDisplayManager.SoundViewDisplayStyle.Bars;
        }

        public ViewGraphsDialog ViewGraphsDialog
        {
            get { return _ViewGraphsDialog; }
            set { _ViewGraphsDialog = value; }
        }

        /// <summary>
        /// Raises IsViewGraphsDisplayedChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsViewGraphsDisplayed
        {
            get { return _IsViewGraphsDisplayed; }
            set
            {
                _IsViewGraphsDisplayed = value;
                if (IsViewGraphsDisplayedChanged != null)
                {
                    IsViewGraphsDisplayedChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler IsViewGraphsDisplayedChanged;

        /// <summary>
        /// Weak event raised with this controller as sender. It fires on threshold position-change
        /// attempts and after memory switches that rebind a ThresholdSpectrumType adjustment.
        /// </summary>
        [WeakEvent("_ThresholdSpectrumTypeChanged")]
        public event EventHandler ThresholdSpectrumTypeChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _ThresholdSpectrumTypeChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _ThresholdSpectrumTypeChanged, value);
            }
        }

        /// <summary>
        /// Forwards position-change attempts from any threshold adjustment, left, right, monaural
        /// or binaural, as one parameterless notification. The event arguments are not inspected.
        /// </summary>
        void ThresholdSpectrumType_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (_ThresholdSpectrumTypeChanged != null)
            {
                _ThresholdSpectrumTypeChanged.Invoke(this, EventArgs.Empty);
            }
        }

        private ArrayList VolumeControlBinauralAdjustmentControls
        {
            get
            {
                if (_VolumeControlBinauralAdjustmentControls == null)
                {
                    _VolumeControlBinauralAdjustmentControls = new ArrayList(3);
                }
                return _VolumeControlBinauralAdjustmentControls;
            }
        }

        /// <summary>
        /// Registration refreshes the enabled state at once, so a new control never shows a stale
        /// state.
        /// </summary>
        public void ManageBinauralVolumeControlAdjustmentUI(Control ctrl)
        {
            VolumeControlBinauralAdjustmentControls.Add(new AdjustmentControlBinder(Side.Both, ctrl));
            DoBinauralVolumeControlUpdate();
        }

        public void ManageVolumeControlAdjustmentUI(Side side, Control ctrl)
        {
            VolumeControlMonauralAdjustmentControls.Add(new AdjustmentControlBinder(side, ctrl));
            DoVolumeControlUpdate(side);
        }
        /// <summary>
        /// An environment change can change which memory counts as star-normal and whether the
        /// memory may join the one-way link set. So volume controls and linking are re-evaluated
        /// for that side.
        /// </summary>
        void RightContext_AnyMemoryEnvironmentChanged(IMemory memory, Zenrovio.Hia.Audiology.MemoryEnvironment newEnvironment, Zenrovio.Hia.Audiology.MemoryEnvironment oldEnvironment)
        {
            DoVolumeControlUpdate(Side.Right);
            DoBinauralVolumeControlUpdate();
            UpdateMemoryLinkingForMemoryWithChangedEnvironment(memory);
        }

        void LeftContext_AnyMemoryEnvironmentChanged(IMemory memory, Zenrovio.Hia.Audiology.MemoryEnvironment newEnvironment, Zenrovio.Hia.Audiology.MemoryEnvironment oldEnvironment)
        {
            DoVolumeControlUpdate(Side.Left);
            DoBinauralVolumeControlUpdate();
            UpdateMemoryLinkingForMemoryWithChangedEnvironment(memory);
        }

        /// <summary>
        /// The two overloads treat a null registry, one that was never lazily created, as already
        /// empty.
        /// </summary>
        private void ClearStorageObject(ArrayList storageObject)
        {
            if (storageObject != null)
            {
                storageObject.Clear();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        private void ClearStorageObject(Hashtable storageObject)
        {
            if (storageObject != null)
            {
                storageObject.Clear();
            }
        }

        /// <summary>
        /// Empties every control registry and resets the static data-logging controls. The lists
        /// stay allocated, and the controls they referenced are left to their owners.
        /// </summary>
        [SuppressMessage("Microsoft.Performance",
    "CA1804:RemoveUnusedLocals")]
        private void ClearAllManagedTablesAndControlsInFittingProcess()
        {
            Zenrovio.Inspire.Main.DataLogging.DataLoggingFormDirectorBase.ResetStaticControlsForDataLogging();
            ClearStorageObject(_BinauralAdjustmentControls);
            ClearStorageObject(_BinauralCompressionRatioLabels);
            ClearStorageObject(_MemoryBoundEntities);
            ClearStorageObject(_MonauralAdjustmentControls);
            ClearStorageObject(_MonauralCompressionRatioLabels);
            ClearStorageObject(_ReserveGainControls);
            ClearStorageObject(_VolumeControlBinauralAdjustmentControls);
            ClearStorageObject(_VolumeControlMonauralAdjustments);
            ClearStorageObject(_MemoryReadCompleteBoundControls);
            ClearStorageObject(_ControlsDisabledUntilBestFitMemoryBlocksRead);
            ClearStorageObject(_BinauralInstrumentAdjustmentControls);
        }

        /// <summary>
        /// Drops monaural volume-control binders for the current side, or all of them for Both. i
        /// is decremented after RemoveAt so the element that shifts into slot i is not skipped.
        /// Trace with side Left over [L, R, L]: remove at 0 leaves [R, L], R is kept, and the
        /// second L is removed, leaving [R]. Read-gated controls and real-time presentation are
        /// then refreshed.
        /// </summary>
        private void OnInstrumentChanged(object sender, EventArgs e)
        {
            Side side = Model.CurrentSide;
            for (int i = 0; i < VolumeControlMonauralAdjustmentControls.Count; i++)
            {
                AdjustmentControlBinder binder = (AdjustmentControlBinder)VolumeControlMonauralAdjustmentControls[i];
                if (side == Side.Both || side == binder.Side)
                {
                    VolumeControlMonauralAdjustmentControls.RemoveAt(i);
                    i--;
                }
            }
            RefreshReadCompleteState(Side.Right);
            RefreshReadCompleteState(Side.Left);

            RealTimePresentationMediator.RefreshPresentationRules();

            RealTimePresentationMediator.RealTimeDisplayManager.UpdateViewMode();
        }

        /// <summary>
        /// Sets Enabled from the memory's readiness immediately, then registers the control so
        /// later read-complete refreshes keep it in sync.
        /// </summary>
        public void BindControlToMemoryReadComplete(Side side, int memoryIndex, Control control)
        {
            control.Enabled = Model.GetIsMemoryReady(side, memoryIndex);
            _MemoryReadCompleteBoundControls.Add(new MemoryBasedControlBinder(side, control, memoryIndex));
        }

        /// <summary>
        /// Removes only the first binder matching the side, the memory index and the same control
        /// reference. Nothing happens if none matches.
        /// </summary>
        public void UnbindControlFromMemoryReadComplete(Side side, int memoryIndex, Control control)
        {
            MemoryBasedControlBinder binderToRemove = null;
            foreach (MemoryBasedControlBinder binder in _MemoryReadCompleteBoundControls)
            {
                if (binder.Side == side && binder.MemoryIndex == memoryIndex && binder.Control == control)
                {
                    binderToRemove = binder;
                    break;
                }
            }

            if (binderToRemove != null)
            {
                _MemoryReadCompleteBoundControls.Remove(binderToRemove);
            }
        }

        /// <summary>
        /// Enabled only once both instruments are read far enough to allow best fit. Binders are
        /// recorded with side Both.
        /// </summary>
        public void BindEnabledStateToBestFitMemoryBlocksRead(Control control)
        {
            control.Enabled = Model.AreInstrumentsReadComplete(rc => rc.CanBestFit);
            _ControlsDisabledUntilBestFitMemoryBlocksRead.Add(new InstrumentBasedControlBinder(Side.Both, control));
        }

        public void UnBindEnabledStateFromBestFitMemoryBlocksRead(Control control)
        {
            InstrumentBasedControlBinder binderToRemove = null;
            foreach (InstrumentBasedControlBinder binder in _ControlsDisabledUntilBestFitMemoryBlocksRead)
            {
                if (binder.Control == control)
                {
                    binderToRemove = binder;
                    break;
                }
            }

            if (binderToRemove != null)
            {
                _ControlsDisabledUntilBestFitMemoryBlocksRead.Remove(binderToRemove);
            }
        }

        /// <summary>
        /// The first applicable case wins. If in-situ audiograms are usable for both sides, a
        /// binaural dialog with per-side checkboxes decides Both, Left, Right or nothing on OK.
        /// Otherwise a Yes/No prompt covers the one usable side. When CrosTransmitterSide is not
        /// None, a Yes also applies the audiogram and best fit to the other side.
        /// </summary>
        public void DoAudiometerScreenLeaveLogic()
        {
            if (Model.FittingDataManager.InSituAudiogramManager.CanUserUseInSituAudiogramInFitting(Side.Both))
            {
                BinauralConfirmationViewModel viewModel = new BinauralConfirmationViewModel(
                    UITranslator.GetString(InspireStringKeys.InSituAudiometryOverwriteBothPromptQuestion),
                    UITranslator.GetString(InspireStringKeys.InSituAudiometryDontOverwriteBoth),
                    UITranslator.GetString(InspireStringKeys.InSituAudiometryOverwriteBoth),
                    true,
                    true);
                BinauralConfirmationView.Show(UITranslator.GetString(InspireStringKeys.InSituAudiometryPromptTitle), viewModel, "BinauralDoBestFitDialog");

                if(viewModel.Result == CustomMessageBoxResult.OK)
                {
                    if (viewModel.IsLeftChecked && viewModel.IsRightChecked)
                    {
                        binauralDoBestFitDialog_PerformBinauralOperation(this, null);
                    }
                    else if(viewModel.IsLeftChecked)
                    {
                        binauralDoBestFitDialog_PerformLeftOperation(this, null);
                    }
                    else if (viewModel.IsRightChecked)
                    {
                        binauralDoBestFitDialog_PerformRightOperation(this, null);
                    }
                }
            }
            else if (Model.FittingDataManager.InSituAudiogramManager.CanUserUseInSituAudiogramInFitting(Side.Left))
            {
                string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.InSituAudiometryOverwriteLeftPromptQuestion), UITranslator.GetString(InspireStringKeys.InSituAudiometryPromptTitle), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);
                if (result == CustomMessageBoxResult.Yes)
                {
                    Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Left);

                    if (Model.CrosTransmitterSide != Side.None)
                    {
                        Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Right);
                    }
                }
            }
            else if (Model.FittingDataManager.InSituAudiogramManager.CanUserUseInSituAudiogramInFitting(Side.Right))
            {
                string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.InSituAudiometryOverwriteRightPromptQuestion), UITranslator.GetString(InspireStringKeys.InSituAudiometryPromptTitle), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);
                if (result == CustomMessageBoxResult.Yes)
                {
                    Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Right);

                    if (Model.CrosTransmitterSide != Side.None)
                    {
                        Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Left);
                    }
                }
            }
        }

        /// <summary>
        /// Called directly with null arguments. The three handlers differ only in the side passed
        /// to UsePrimaryInSituAudiogramInFittingAndBestFit.
        /// </summary>
        private void binauralDoBestFitDialog_PerformBinauralOperation(object sender, EventArgs e)
        {
            Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Both);
        }

        private void binauralDoBestFitDialog_PerformRightOperation(object sender, EventArgs e)
        {
            Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Right);
        }

        private void binauralDoBestFitDialog_PerformLeftOperation(object sender, EventArgs e)
        {
            Model.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Left);
        }

        /// <summary>
        /// Order: per-memory controls for the side, then the best-fit-gated controls, then the
        /// model's test-mode exit check. Finally RefreshReadCompleteStateChanged is raised with the
        /// side.
        /// </summary>
        private void RefreshReadCompleteState(Side side)
        {
            RefreshMemoryBasedReadCompleteState(side);
            RefreshInstrumentBasedReadCompleteState();
            Model.RefreshExitTestMode(side);
            OnRefreshReadCompleteStateChanged(side);
        }

        private void OnRefreshReadCompleteStateChanged(Side side)
        {
            if (RefreshReadCompleteStateChanged != null)
            {
                RefreshReadCompleteStateChanged(this, new SideEventArgs(side));
            }
        }

        public event EventHandler RefreshReadCompleteStateChanged;
        /// <summary>
        /// All best-fit-gated controls are refreshed on every call, whatever side triggered it.
        /// </summary>
        private void RefreshInstrumentBasedReadCompleteState()
        {
            foreach (InstrumentBasedControlBinder binder in _ControlsDisabledUntilBestFitMemoryBlocksRead)
            {
                binder.Control.Enabled = Model.AreInstrumentsReadComplete(rc => rc.CanBestFit);
            }
        }

        /// <summary>
        /// Only binders for the given side are updated, and only when the SideHelper built from
        /// Model.CurrentSide includes that side. Trace: with the current side Left, a refresh for
        /// Right leaves every Right binder unchanged.
        /// </summary>
        public void RefreshMemoryBasedReadCompleteState(Side side)
        {
            SideHelper sideHelper = new SideHelper(Model.CurrentSide);
            foreach (MemoryBasedControlBinder binder in _MemoryReadCompleteBoundControls)
            {
                if (side == binder.Side && sideHelper.IsSideIncluded(side))
                {
                    binder.Control.Enabled = Model.GetIsMemoryReady(binder.Side, binder.MemoryIndex);
                }
            }
        }

        /// <summary>
        /// Reacts only when the reported instrument has the same hybrid id as the session's host
        /// instrument, the side can talk to a live instrument, and the side was initialized as
        /// Live. Then the read-gated controls are refreshed and a session start is tracked.
        /// </summary>
        private void CommunicationsMgr_InitialReadCompleteChanged(Side side)
        {
            FittingInstrumentSource intializeCondition = Model.GetContextInitializeCondition(side);
            IAudiologyInstrument readCompleteInstrument = CommServices.GetSideInterface<ISideConnectionServices>(side).AudiologyInstrumentConnected;
            IAudiologyInstrument instrument = Model.GetHostInstrument(side);

            //we need to check that the user is trying to upload from the same instrument, not a different instrument
            if (readCompleteInstrument != null && instrument != null && readCompleteInstrument.HasSameHybridId(instrument) && Model.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument && intializeCondition == FittingInstrumentSource.Live)
            {
                RefreshReadCompleteState(side);
                Model.FittingDataManager.TrackFittingSessionStart();
            }
        }

        /// <summary>
        /// Every completed read re-applies the memory-linking preference to that side's instrument.
        /// </summary>
        private void CommunicationsMgr_ReadCompleteChanged(Side side)
        {
            PushMemoryLinkingStyleUserPreferenceToInstrument(Model.GetFittingInstrument(side));
        }

        /// <summary>
        /// Decorators are cached per side and type. On first request one is created by reflection
        /// from this assembly, with the constructor arguments (graphing data for the side, side,
        /// graphControl). The graphControl passed on later calls for a cached key is not used.
        /// newlyCreated reports whether this call created the decorator, and both sides' graphing
        /// data are reactivated on every call.
        /// </summary>
        public GraphDecoratorBase GetGraphDecorator(Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl, Type decoratorType, out bool newlyCreated)
        {
            newlyCreated = false;
            GraphDecoratorBase returnMe;
            GraphDecoratorKey key = new GraphDecoratorKey(side, decoratorType);
            if (_graphDecoratorBases.TryGetValue(key, out returnMe) == false)
            {
                // CreateInstance looks the type up by full name in the executing assembly only,
                // and requires a constructor matching those three arguments.
                returnMe = (GraphDecoratorBase)Assembly.GetExecutingAssembly().CreateInstance(decoratorType.FullName, false, System.Reflection.BindingFlags.CreateInstance, null, new object[] { GetGraphingDataForSide(side), side, graphControl }, CultureInfo.InvariantCulture, null);
                _graphDecoratorBases.Add(key, returnMe);
                newlyCreated = true;
            }
            if (returnMe == null)
            {
                throw new Exception("GraphDecoratorBase not created by GetGraphDecorator");
            }
            (_rightGraphingData as StandardGraphingData).ReActivate();
            (_leftGraphingData as StandardGraphingData).ReActivate();
            return returnMe;
        }

        /// <summary>
        /// Each supported single side's instrument is asked to fix itself for fitting. Any side
        /// that needed a change triggers one informational message. When the change was the
        /// XProConv default, the message names one or both aids and the caller's desiredNavigation
        /// is redirected to the auto-sleep sync options view. Trace: left NoChangeRequired and
        /// right AdjustmentTypeSetToXProConvDefault gives a message plus redirection.
        /// </summary>
        public override void TurnOffMediumPushAndHoldWithNotification(ref FittingViewType desiredNavigation)
        {
            bool anyChanges = false;
            bool anyAidsNeedFix = false;
            var helper = new SideHelper(Model.SupportedSide);
            foreach (Side side in helper.SingleSideIterator)
            {
                IAudiologyInstrument instr = Model.FittingDataManager.GetInstrument(side).Instrument;
                ForcedChangeType result = instr.FixAidWhenBroughtIntoFitting();
                if (result == ForcedChangeType.AdjustmentTypeSetToXProConvDefault)
                {
                    anyChanges = true;
                }
                if (result != ForcedChangeType.NoChangeRequired)
                {
                   anyAidsNeedFix = true;
                }
            }

            if (anyAidsNeedFix)
            {
                string message;
                if (anyChanges)
                {
                    message = (Model.SupportedSide == Side.Both ? UITranslator.GetString(InspireStringKeys.SetBothAids) : UITranslator.GetString(InspireStringKeys.SetSingleAid));
                    desiredNavigation = FittingViewType.AutoSleepSyncOptionsDetailsView;
                }
                else
                {
                    message = UITranslator.GetString(InspireStringKeys.MediumPPAidsNeedToBeSet);
                }
                SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.InspireSLT), MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
            }
        }

        public bool IsGraphAutoCenteringSuspended
        {
            get;
            set;
        }

        /// <summary>
        /// A preference toggle re-applies the linking style to both instruments immediately.
        /// </summary>
        private void GeneralUserPreferences_EnableOneWayMemoryLinkingChanged()
        {
            PushMemoryLinkingStyleUserPreferenceToInstrument(this.LeftInstrument);
            PushMemoryLinkingStyleUserPreferenceToInstrument(this.RightInstrument);
        }

        /// <summary>
        /// Does nothing when there is no instrument. IsRoxo instruments are always set Unlinked,
        /// and their link set is left as it was. For other instruments the style follows the
        /// preference and the link set is rebuilt: cleared, then filled with every memory when
        /// one-way linking is on.
        /// </summary>
        private void PushMemoryLinkingStyleUserPreferenceToInstrument(Inspire.Framework.FittingLogicCore.FittingInstrument fi)
        {
            if (fi.Instrument == null)
            {
                return;
            }

            if (fi.Instrument.IsRoxo())
            {
                fi.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle = MemoryLinkingStyle.Unlinked;
                return;
            }

            MemoryLinkingStyle linkStyle = _generalUserPreferences.EnableOneWayMemoryLinking ? MemoryLinkingStyle.OneWayLinked : MemoryLinkingStyle.Unlinked;
            fi.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle = linkStyle;
            fi.Instrument.Memories.LinkedMemories.Clear();
            if (linkStyle == MemoryLinkingStyle.OneWayLinked)
            {
                foreach (IMemory m in fi.Instrument.Memories)
                {
                    fi.Instrument.Memories.LinkedMemories.Add(m);
                }
            }
        }

        /// <summary>
        /// Only adds, never removes. A memory joins only when one-way linking is active, the set is
        /// non-empty, the memory is not already in it, and MemoryIsLinkable accepts it.
        /// </summary>
        private void UpdateMemoryLinkingForMemoryWithChangedEnvironment(IMemory memory)
        {
            LinkedMemories linkedMemories = memory.ParentInstrument.Memories.LinkedMemories;
            if (linkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWayLinked &&
                linkedMemories.Any() &&
                linkedMemories.Contains(memory) == false)
            {
                if (linkedMemories.MemoryIsLinkable(memory))
                {
                    linkedMemories.Add(memory);
                }
            }
        }

        /// <summary>
        /// Pairs a control with the side it belongs to for enabled-state refreshes.
        /// </summary>
        private class InstrumentBasedControlBinder
        {
            private Side _Side;
            private Control _Control;

            public InstrumentBasedControlBinder(Side side, Control control)
            {
                _Control = control;
                _Side = side;
            }

            public Side Side
            {
                get { return _Side; }
            }

            public Control Control
            {
                get { return _Control; }
            }
        }

        /// <summary>
        /// Adds the memory index whose readiness controls the bound control's enabled state.
        /// </summary>
        private class MemoryBasedControlBinder : InstrumentBasedControlBinder
        {
            private int _MemoryIndex;

            public MemoryBasedControlBinder(Side side, Control control, int memoryIndex)
                : base(side, control)
            {
                _MemoryIndex = memoryIndex;
            }

            public int MemoryIndex
            {
                get { return _MemoryIndex; }
            }
        }

        /// <summary>
        /// Besides pairing a control with a side, it forwards the control's composite-undo begin
        /// and end events to the global undo manager. A multi-step change then becomes one undo
        /// transaction tagged with the binder's side. For a BinauralOptionAdjustmentControl the
        /// side is forced to Both, whatever was passed in.
        /// </summary>
        private class AdjustmentControlBinder
        {
            private Side _Side;
            private Control _Control;

            public AdjustmentControlBinder(Side side, Control adjustmentControl)
            {
                _Control = adjustmentControl;
                _Side = side;

                if (Control is MonauralAdjustmentControl)
                {
                    (Control as MonauralAdjustmentControl).UndoCompositeTransactionBegin += new CompositeUndoEventHandler(AdjustmentControlBinder_UndoCompositeTransactionBegin);
                    (Control as MonauralAdjustmentControl).UndoCompositeTransactionEnd += new CompositeUndoEventHandler(AdjustmentControlBinder_UndoCompositeTransactionEnd);
                }

                if (Control is BinauralOptionAdjustmentControl)
                {
                    BinauralOptionAdjustmentControl binCtrl = (Control as BinauralOptionAdjustmentControl);
                    if (binCtrl != null)
                    {
                        _Side = Side.Both;
                        binCtrl.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(AdjustmentControlBinder_UndoCompositeTransactionBegin);
                        binCtrl.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(AdjustmentControlBinder_UndoCompositeTransactionEnd);
                    }
                }
            }

            public Side Side
            {
                get { return _Side; }
            }

            public Control Control
            {
                get { return _Control; }
            }

            /// <summary>
            /// Note the argument order: begin takes (description, side), while the matching end
            /// call takes (side, description).
            /// </summary>
            private void AdjustmentControlBinder_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
            {
                Zenrovio.Inspire.Framework.FittingLogicCore.GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, _Side);
            }

            private void AdjustmentControlBinder_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
            {
                Zenrovio.Inspire.Framework.FittingLogicCore.GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(_Side, e.Description);
            }
        }
    }
}
