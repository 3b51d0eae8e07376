namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;
    using DataTracking;
    using DataTracking.DataTrackingObjects;
    using Hia.Audiology;
    using Hia.Audiology.Definition;
    using Hia.Audiology.Instrument;
    using Controls.General.WPF;
    using Framework.CustomMessageCore;
    using Framework.FittingLogicCore;
    using Framework.GlobalResources;
    using Framework.MVC;
    using AdjustmentBinding;
    using CommonViewModels;
    using UpperGraphs;
    using Shared.Controls.WPF;

    /// <summary>
    /// Exported through MEF with a non-shared creation policy, so each import gets its own instance
    /// with its own graphs, proxies and tracking state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FeedbackCancellerViewModel : SupportedSideAdjustmentFittingViewModel
    {
        private IDisplayServices _displayServices;
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        /// <summary>
        /// Cached copy of the provider's current memory index; ReduceFeedback sets each data
        /// provider back to this value after working on another memory.
        /// </summary>
        private int _currentMemoryIndex;
        private IFittingViewModelContext _context;
        private readonly IFeedbackCancellationServicesProvider _feedbackCancellationServicesProvider;
        private string _featureName;
        private BinauralOptionAdjustmentCompositeViewModel _combinedFeedbackCancellationAdjustment;
        private FeedbackCancellerMainLabelViewModel _feedbackCancellerMainLabelViewModel;
        private DelegateCommand _informationCommand;
        private bool _showAutoAdjustGainPopup;
        private DelegateCommand _closeAutoAdjustGainPopupCommand;
        private DelegateCommand _applyAutoAdjustGainCommand;
        private DelegateCommand _reduceFeedbackCommand;
        private bool _hasPotentialFeedback;
        private string _hasPotentialFeedbackTooltipHeading;
        private DelegateCommand _closeCommand;
        private DelegateCommand _beginCancelCommand;
        /// <summary>
        /// Backing field for FBCInitializationInProgress; it drives the begin/cancel button text,
        /// disables saving and gates cancelling during cloud fitting.
        /// </summary>
        private bool _fbcInitializationInProgress;
        /// <summary>
        /// Side on which the running initialization was started; it is Side.None outside a run and
        /// is reset at the end of the completion handler.
        /// </summary>
        private Side _fbcInitializationSide = Side.None;
        /// <summary>
        /// Count of pending batches; while above zero, RefreshMaxStableGainGraphs returns at once
        /// and the fitting-data handlers skip re-evaluating the reduce-feedback command.
        /// </summary>
        private int numberOfRefreshesQueued;
        private FBCScreenData _dataTrackingData;
        /// <summary>
        /// Feedback-cancellation states captured from each side's current memory when
        /// initialization begins, reported as the "before" values by TrackFBCParameterData.
        /// </summary>
        private FeedbackCancellationState _originalRightFeedbackCancellationState;
        private FeedbackCancellationState _originalLeftFeedbackCancellationState;
        /// <summary>
        /// Raw per-memory entries, merged by index across sides and sorted; rebuilt on every
        /// ReduceFeedbackCommand_CanExecute call.
        /// </summary>
        private List<SideBasedMemoryIndex> _memoryIndicesWithPotentialFeedback = new List<SideBasedMemoryIndex>();
        /// <summary>
        /// Bindable copy of the list above, with a per-memory ReduceFeedback flag that
        /// ReduceFeedbackInAllApplicableMemories reads.
        /// </summary>
        private List<MemoryWithPotentialFeedback> _memoriesWithPotentialFeedback = new List<MemoryWithPotentialFeedback>();
        /// <summary>
        /// At most one combined adjustment proxy per memory; GetCombinedFeedbackAdjustment replaces
        /// and disposes older ones, and SetInactive disposes and clears them all.
        /// </summary>
        private Dictionary<IMemory, CombinedFeedbackCancellationAdjustmentProxy> _combinedFeedbackCancellationAdjustmentProxies = new Dictionary<IMemory, CombinedFeedbackCancellationAdjustmentProxy>();

        [ImportingConstructor]
        public FeedbackCancellerViewModel(IDisplayServices displayServices, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IFittingViewModelContext context, IFeedbackCancellationServicesProvider feedbackCancellationServicesProvider, IWasSideOriginallyLiveProvider wasSideOriginallyLiveProvider, AFIViewModel afiViewModel)
            : base(context)
        {
            _displayServices = displayServices;
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            // Reads the index once here; after this it is kept current only by the index-changed
            // handler, which is attached in SetActive.
            _currentMemoryIndex = _currentMemoryIndexProvider.CurrentMemoryIndex;

            _context = context;
            _feedbackCancellationServicesProvider = feedbackCancellationServicesProvider;

            // The main label gets the normal info text now, and SetActive adds it again on every
            // activation.
            this.FeedbackCancellerMainLabelViewModel = new FeedbackCancellerMainLabelViewModel(FeatureName, context.CurrentSideProvider, context);
            this.FeedbackCancellerMainLabelViewModel.AddDescriptionText(
                string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_SUBVIEW_INFOTEXT_NORMAL), this.FeatureName));

            this.AFIViewModel = afiViewModel;

            // Each side gets its own graph view model over the same context and providers; the two
            // are later kept on a shared y-axis range.
            RightMaxStableGainGraph = new MaxStableGainGraphViewModel(context, currentMemoryIndexProvider, wasSideOriginallyLiveProvider, Side.Right);
            LeftMaxStableGainGraph = new MaxStableGainGraphViewModel(context, currentMemoryIndexProvider, wasSideOriginallyLiveProvider, Side.Left);

            RightMaxStableGainGraph.PropertyChanged += RightMaxStableGainGraph_PropertyChanged;
            LeftMaxStableGainGraph.PropertyChanged += LeftMaxStableGainGraph_PropertyChanged;
            // NeedsRefresh is routed through HandleNeedsRefresh so that a change on one side can
            // also rescale the other.
            RightMaxStableGainGraph.NeedsRefresh += RightMaxStableGainGraph_NeedsRefresh;
            LeftMaxStableGainGraph.NeedsRefresh += LeftMaxStableGainGraph_NeedsRefresh;

            // MidFrequencyManagementCommand stays null when the current instrument lacks the
            // feature, and later null checks use that to pick undo and tooltip texts.
            if (GetACurrentFittingInstrument().Instrument.Has(AudiologyFeature.FBCMidFrequencyManagement))
            {
                MidFrequencyManagementCommand = GetNavigationCommand(commands => commands.NavigateToMidFrequencyManagementSettings);
            }
        }

        private void LeftMaxStableGainGraph_NeedsRefresh(object sender, EventArgs e)
        {
            HandleNeedsRefresh(LeftMaxStableGainGraph, RightMaxStableGainGraph);
        }

        private void RightMaxStableGainGraph_NeedsRefresh(object sender, EventArgs e)
        {
            HandleNeedsRefresh(RightMaxStableGainGraph, LeftMaxStableGainGraph);
        }

        /// <summary>
        /// Refreshes the graph that asked, and the opposite graph only when its large-axis need has
        /// changed. Example: if the other side's flag was false before recalculation and true
        /// after, both graphs refresh with the large range. If the flag stays false on both before
        /// and after, only the requesting graph refreshes.
        /// </summary>
        private void HandleNeedsRefresh(MaxStableGainGraphViewModel graph, MaxStableGainGraphViewModel otherSideGraph)
        {
            // Must be captured before recalculation, because CalculateMaxStableGainBars can change
            // the flag.
            var oldNeedsLargeRangeForYAxis = otherSideGraph.NeedsLargeRangeForYAxis;

            graph.CalculateMaxStableGainBars(false);
            otherSideGraph.CalculateMaxStableGainBars(false);
            var currentNeedsLargeRangeForYAxis = graph.NeedsLargeRangeForYAxis;
            var newNeedsLargeRangeForYAxis = otherSideGraph.NeedsLargeRangeForYAxis;

            // Both graphs use one y-axis scale, so the large range is chosen if either side needs
            // it.
            var needsLargeRangeForYAxis = currentNeedsLargeRangeForYAxis || newNeedsLargeRangeForYAxis;

            graph.Refresh(needsLargeRangeForYAxis);

            // Only refresh the other graph if the needs large y axis flag for the other graph's MSG data changed.
            if (oldNeedsLargeRangeForYAxis != newNeedsLargeRangeForYAxis)
            {
                otherSideGraph.Refresh(needsLargeRangeForYAxis);
            }
        }

        /// <summary>
        /// Full recalculation of both graphs. The memoryIndexChanging argument is passed on to
        /// CalculateMaxStableGainBars, and callers pass true after a memory switch or activation.
        /// </summary>
        private void RefreshMaxStableGainGraphs(bool memoryIndexChanging = false)
        {
            // Skipped while a batch is pending; the code that raised the counter calls this method
            // itself once the counter is back to zero.
            if (numberOfRefreshesQueued > 0)
            {
                return;
            }

            // NeedsRefresh handlers are detached while both graphs are rebuilt, so any
            // NeedsRefresh raised during this pass does not also run HandleNeedsRefresh's partial
            // refresh. They are attached again at the end.
            RightMaxStableGainGraph.NeedsRefresh -= RightMaxStableGainGraph_NeedsRefresh;
            LeftMaxStableGainGraph.NeedsRefresh -= LeftMaxStableGainGraph_NeedsRefresh;

            RightMaxStableGainGraph.CalculateMaxStableGainBars(memoryIndexChanging);
            LeftMaxStableGainGraph.CalculateMaxStableGainBars(memoryIndexChanging);

            // Same shared-axis rule as in HandleNeedsRefresh: large if either side needs it.
            var needsLargeRangeForYAxis = RightMaxStableGainGraph.NeedsLargeRangeForYAxis || LeftMaxStableGainGraph.NeedsLargeRangeForYAxis;

            RightMaxStableGainGraph.Refresh(needsLargeRangeForYAxis);
            LeftMaxStableGainGraph.Refresh(needsLargeRangeForYAxis);
            
            RightMaxStableGainGraph.NeedsRefresh += RightMaxStableGainGraph_NeedsRefresh;
            LeftMaxStableGainGraph.NeedsRefresh += LeftMaxStableGainGraph_NeedsRefresh;
        }

        /// <summary>
        /// This will write curve data to numbered CSV files in the user's documents folder if an app setting exists saying to do so.
        /// One file is written for each side that has an instrument.
        /// </summary>
        private void WriteMSGCurvesToFile()
        {
            // The setting is compared to "true" without regard to case, so "True" or "TRUE" also
            // enables the dump. A missing or empty setting disables it.
            var writeMSGCurvesToFile = SDKAppSettings.GetAppSettingFromAnywhere("WriteMSGCurvesToFile");
            if (!string.IsNullOrEmpty(writeMSGCurvesToFile) && writeMSGCurvesToFile.ToLowerInvariant() == "true")
            {
                // One free base name is shared by both sides, so the left and right files of one
                // run end up with the same number.
                var fileName = GetNextAvailableMSGFileName();
                var rightInstrument = GetInstrument(Side.Right);
                if (rightInstrument?.Instrument != null)
                {
                    WriteMSGCurvesToFileOneSide(fileName + "_Right.csv", rightInstrument);
                }
                var leftInstrument = GetInstrument(Side.Left);
                if (leftInstrument?.Instrument != null)
                {
                    WriteMSGCurvesToFileOneSide(fileName + "_Left.csv", leftInstrument);
                }
            }
        }

        /// <summary>
        /// Writes one CSV in which each row is a frequency and each column is a named MSG curve.
        /// The first curve's result decides which frequencies are written. Example: with curves A
        /// and B, where A has keys 250 and 500 and B has only 500, the output is "Frequency,A,B,"
        /// then "250,a250,," then "500,a500,b500,". Every row, the header included, ends with a
        /// trailing comma.
        /// </summary>
        private void WriteMSGCurvesToFileOneSide(string fileName, FittingInstrument inst)
        {
            var curveCalcs = inst.MaxStableGainDataProvider.GetNamedMSGCurveCalculations().ToArray();
            // With no curves, or a first curve with no result, no file is written.
            if (curveCalcs.Length == 0)
            {
                return;
            }

            var msgResult = curveCalcs[0]?.GetResult();
            if (msgResult == null)
            {
                return;
            }

            var csv = new StringBuilder();

            csv.Append("Frequency,");
            foreach (var curveCalc in curveCalcs)
            {
                csv.Append(curveCalc.StaticDescription).Append(",");
            }
            csv.Append(Environment.NewLine);

            for (var freqs = 0; freqs < msgResult.Count; freqs++)
            {
                // Keys are read by position, so rows follow the key order of the first curve's
                // result.
                var freq = msgResult.Keys[freqs];
                csv.Append(freq).Append(",");

                foreach (var curveCalc in curveCalcs)
                {
                    // GetResult is called again for every curve on every row, and a frequency
                    // missing from a curve leaves that cell empty.
                    var result = curveCalc.GetResult();
                    if (result.ContainsKey(freq))
                    {
                        csv.Append(result[freq]);
                    }
                    csv.Append(",");
                }
                csv.Append(Environment.NewLine);
            }

            // File.WriteAllText creates the file or overwrites an existing one.
            File.WriteAllText(fileName, csv.ToString());
        }

        /// <summary>
        /// Looks for the first number n from 1 upward for which neither MSGCurveData{n}_Left.csv
        /// nor MSGCurveData{n}_Right.csv exists in the user's Personal (documents) folder, and
        /// returns the path without suffix. Example: if only MSGCurveData1_Right.csv exists, it
        /// returns ...\MSGCurveData2. The loop has no upper bound.
        /// </summary>
        private string GetNextAvailableMSGFileName()
        {
            var baseFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MSGCurveData");

            for (var index = 1; ; index++)
            {
                var candidateFileName = baseFileName + index.ToString(CultureInfo.InvariantCulture);
                if (File.Exists(candidateFileName + "_Left.csv") || File.Exists(candidateFileName + "_Right.csv"))
                {
                    continue;
                }
                return candidateFileName;
            }
        }

        /// <summary>
        /// Copies the right graph's directionality mode to the left while both sides are selected,
        /// except during the right graph's memory initialization. The left handler is detached
        /// during the copy, so the left graph's change is not copied back to the right.
        /// </summary>
        private void RightMaxStableGainGraph_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MaxStableGainGraphViewModel.MaxStableGainDirectionalityMode) && CurrentSide == Side.Both && !RightMaxStableGainGraph.MemoryInitializationInProgress)
            {
                LeftMaxStableGainGraph.PropertyChanged -= LeftMaxStableGainGraph_PropertyChanged;
                LeftMaxStableGainGraph.MaxStableGainDirectionalityMode = RightMaxStableGainGraph.MaxStableGainDirectionalityMode;
                LeftMaxStableGainGraph.PropertyChanged += LeftMaxStableGainGraph_PropertyChanged;
            }
        }

        /// <summary>
        /// Mirror of the right-side handler: it copies the left mode to the right and detaches the
        /// right handler to avoid a copy loop.
        /// </summary>
        private void LeftMaxStableGainGraph_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MaxStableGainGraphViewModel.MaxStableGainDirectionalityMode) && CurrentSide == Side.Both && !LeftMaxStableGainGraph.MemoryInitializationInProgress)
            {
                RightMaxStableGainGraph.PropertyChanged -= RightMaxStableGainGraph_PropertyChanged;
                RightMaxStableGainGraph.MaxStableGainDirectionalityMode = LeftMaxStableGainGraph.MaxStableGainDirectionalityMode;
                RightMaxStableGainGraph.PropertyChanged += RightMaxStableGainGraph_PropertyChanged;
            }
        }

        /// <summary>
        /// Looks up the translated feature name on first use and caches it for the life of the
        /// instance.
        /// </summary>
        private string FeatureName
        {
            get
            {
                if (_featureName == null)
                {
                    _featureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_SETTINGS_FEATURECANCEL);
                }
                return _featureName;
            }
        }
        /// <summary>
        /// These properties dereference the context's instruments directly; a null current memory
        /// gives false.
        /// </summary>
        public bool CurrentLeftMemoryHasFBCSensitivityAdjustment
        {
            get
            {
                return DoesMemoryHaveFBCSensitivityAdjustment(_context.LeftInstrument.CurrentMemory);
            }
        }

        public bool CurrentRightMemoryHasFBCSensitivityAdjustment
        {
            get
            {
                return DoesMemoryHaveFBCSensitivityAdjustment(_context.RightInstrument.CurrentMemory);
            }
        }

        /// <summary>
        /// True only when the memory exists and its adjustment lookup by this name returns
        /// non-null. GetInstructions uses the presence of this adjustment as its "initialized"
        /// case.
        /// </summary>
        private bool DoesMemoryHaveFBCSensitivityAdjustment(IMemory memory)
        {
            return memory != null && memory.Adjustments["FeedbackCancellationSensitivity"] != null;
        }

        public bool DoesLeftInstrumentSupportAdaptiveDirectionality
        {
            get { return DoesInstrumentSupportAdaptiveDirectionality(_context.LeftInstrument); }
        }

        public bool DoesRightInstrumentSupportAdaptiveDirectionality
        {
            get { return DoesInstrumentSupportAdaptiveDirectionality(_context.RightInstrument); }
        }

        /// <summary>
        /// Requires the noise-canceller circuit feature together with either the directionality or
        /// the active-environment audiology feature. A side without an instrument gives false.
        /// </summary>
        private bool DoesInstrumentSupportAdaptiveDirectionality(FittingInstrument fittingInstrument)
        {
            bool doesInstrumentSupportAdaptiveDirectionality = false;
            if (fittingInstrument.Instrument != null)
            {
                doesInstrumentSupportAdaptiveDirectionality =
                    fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.NoiseCanceller) &&
                    (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality) ||
                     fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveEnvironment));
            }
            return doesInstrumentSupportAdaptiveDirectionality;
        }

        /// <summary>
        /// True only when an instrument is present and its definition supports the hide-static-FBC
        /// product feature; a side without an instrument gives false.
        /// </summary>
        private bool DoesInstrumentHideStaticFBC(FittingInstrument fittingInstrument)
        {
            bool doesInstrumentSupportAdaptiveDirectionality = false;
            if (fittingInstrument.Instrument != null)
            {
                doesInstrumentSupportAdaptiveDirectionality =
                    fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStaticFBCOptionForProduct);
            }
            return doesInstrumentSupportAdaptiveDirectionality;
        }


        #region Imports

        /// <summary>
        /// Set by MEF after construction, so it is only used from SetActive onward, not in the
        /// constructor.
        /// </summary>
        [Import]
        public IMemoryEnvironmentProvider MemoryEnvironmentProvider
        {
            get;
            set;
        }

        public AFIViewModel AFIViewModel
        {
            get;
            private set;
        }

        [Import]
        public MemoryBarViewModel MemoryBarViewModel
        {
            get;
            set;
        }

        #endregion

        #region Property: BeginCancel

        /// <summary>
        /// The translated texts depend on FBCInitializationInProgress, whose setter raises a change
        /// for this property.
        /// </summary>
        public string BeginCancelButtonText
        {
            get
            {
                if (FBCInitializationInProgress)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_APPLICATIONJOURNALDESCRIPTION_FBCSTATUS_UI_BUTTON_CANCEL);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_APPLICATIONJOURNALDESCRIPTION_FBCSTATUS_UI_BUTTON_BEGIN);
            }
        }

        #endregion

        #region Property: CombinedFeedbackCancellationAdjustment

        /// <summary>
        /// Built and replaced by RefreshAdjustmentViewModels; the setter always raises
        /// PropertyChanged, even when the same instance is assigned.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel CombinedFeedbackCancellationAdjustment
        {
            get { return _combinedFeedbackCancellationAdjustment; }
            private set
            {
                _combinedFeedbackCancellationAdjustment = value;
                this.RaisePropertyChanged(() => CombinedFeedbackCancellationAdjustment);
            }
        }

        #endregion

        #region Property: RightMaxStableGain

        public MaxStableGainGraphViewModel RightMaxStableGainGraph
        {
            get;
            private set;
        }
        #endregion

        #region Property: LeftMaxStableGain

        public MaxStableGainGraphViewModel LeftMaxStableGainGraph
        {
            get;
            private set;
        }
        #endregion

        #region Property: MemoriesWithPotentialFeedback

        /// <summary>
        /// Replaced wholesale, never changed in place, so bindings see each rebuild through
        /// PropertyChanged.
        /// </summary>
        public List<MemoryWithPotentialFeedback> MemoriesWithPotentialFeedback
        {
            get { return _memoriesWithPotentialFeedback; }
            private set
            {
                _memoriesWithPotentialFeedback = value;
                this.RaisePropertyChanged(() => MemoriesWithPotentialFeedback);
            }
        }

        #endregion

        #region Property: ShowNoteForStatic

        /// <summary>
        /// Indicates whether the static note below the graph should be displayed, depending on whether
        /// or not the instrument supports adaptive feedback cancellation.
        /// </summary>
        public bool ShowNoteForStatic
        {
            // True as soon as one supported single side does not hide the static option, and a
            // side without an instrument counts as not hiding it. Example: right has an instrument
            // with the hide feature and left is empty, so the left side makes the note visible.
            get 
            {
                bool showNoteForStatic = false;
                foreach (Side side in SupportedSide.GetSingleSideIterator())
                {
                    if (DoesInstrumentHideStaticFBC(GetInstrument(side)) == false)
                    {
                        showNoteForStatic = true;
                        break;
                    }
                }
                return showNoteForStatic;
            }
        }

        #endregion

        #region Method: GetCombinedFeedbackAdjustment

        /// <summary>
        /// Builds a fresh proxy over the memory's feedback-cancellation and sensitivity
        /// adjustments, with GetAdaptiveSensitivityTooltip as its tooltip source. Any older proxy
        /// for the same memory is removed and disposed first, so the dictionary never holds two
        /// proxies for one memory.
        /// </summary>
        private IAdjustment GetCombinedFeedbackAdjustment(IMemory memory)
        {
            if (_combinedFeedbackCancellationAdjustmentProxies.ContainsKey(memory))
            {
                var oldProxy = _combinedFeedbackCancellationAdjustmentProxies[memory];
                _combinedFeedbackCancellationAdjustmentProxies.Remove(memory);
                oldProxy.Dispose();
            }
            var proxy = new CombinedFeedbackCancellationAdjustmentProxy(GetFeedbackCancellationAdjustment(memory), GetFeedbackCancellationSensitivityAdjustment(memory), GetAdaptiveSensitivityTooltip);
            _combinedFeedbackCancellationAdjustmentProxies.Add(memory, proxy);
            return proxy;
        }

        #endregion

        #region Method: SetActive

        /// <summary>
        /// Handlers attached here must match those detached in SetInactive, or repeated activations
        /// would stack duplicate subscriptions.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;

            BindToSameInstrumentConnectedChanged();

            this.FeedbackCancellerMainLabelViewModel.IsActive = true;

            RightMaxStableGainGraph.IsActive = true;
            LeftMaxStableGainGraph.IsActive = true;

            // Activation is treated as a memory-index change, so the graphs are fully recalculated
            // for the current memory.
            RefreshMaxStableGainGraphs(true);
            // A new tracking record for each activation; it must exist before CanExecuteChanged
            // fires, because ReduceFeedbackCommand_CanExecute writes to it.
            _dataTrackingData = new FBCScreenData();
            ReduceFeedbackCommand.FireCanExecuteChanged();

            this.FeedbackCancellerMainLabelViewModel.AddDescriptionText(
                string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_SUBVIEW_INFOTEXT_NORMAL), this.FeatureName));
        }

        #endregion

        #region Method: SetInactive

        /// <summary>
        /// Undoes SetActive in the same order, disposes all adjustment proxies and reports this
        /// activation's tracking record.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;

            UnbindToSameInstrumentConnectedChanged();

            this.FeedbackCancellerMainLabelViewModel.IsActive = false;

            RightMaxStableGainGraph.IsActive = false;
            LeftMaxStableGainGraph.IsActive = false;

            foreach (var proxy in _combinedFeedbackCancellationAdjustmentProxies.Values)
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
            _combinedFeedbackCancellationAdjustmentProxies.Clear();

            TrackData.TrackFBCScreen(_dataTrackingData);
        }

        #endregion

        #region Event: OnSideChanged

        /// <summary>
        /// Changing the selected side changes which instruments the static note, graphs,
        /// begin/cancel command and reduce-feedback command look at, so all four are re-evaluated
        /// here.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);

            this.RaisePropertyChanged(() => ShowNoteForStatic);
            RefreshMaxStableGainGraphs(false);

            BeginCancelCommand.FireCanExecuteChanged();
            ReduceFeedbackCommand.FireCanExecuteChanged();
        }

        #endregion

        #region Method: CreateBinauralAdjustmentViewModel

        /// <summary>
        /// When one side holds a CROS transmitter, the adjustment view is built for the opposite
        /// (receiving) side whatever side is selected; without a transmitter it follows the current
        /// side.
        /// </summary>
        protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
        {
            if (CrosTransmitterSide == Side.Left)
            {
                return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, Side.Right);
            }
            if (CrosTransmitterSide == Side.Right)
            {
                return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, Side.Left);
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, this.CurrentSide);
        }

        #endregion

        #region Method: RefreshAdjustmentViewModels


        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // The right instrument is preferred and the left is the fallback; only its synonym for
            // the sensitivity name is used, as the adjustment label.
            IAudiologyInstrument audiologyInstrument = this._RightFI.Instrument ?? this._LeftFI.Instrument;

            // RefreshAdjustmentViewModel gets GetCombinedFeedbackAdjustment as the per-memory
            // factory, so each refresh replaces the proxies for the memories it asks for.
            this.CombinedFeedbackCancellationAdjustment = RefreshAdjustmentViewModel(this.CombinedFeedbackCancellationAdjustment, new VisibilityEnabledOptionAdjustmentViewModelFactory { AdjustmentName = audiologyInstrument.GetTranslatedSynonym(Synonyms.NameFeedbackCancellationSensitivity) }, GetCombinedFeedbackAdjustment);
        }

        #endregion

        #region Property: FeedbackCancellerMainLabel

        public FeedbackCancellerMainLabelViewModel FeedbackCancellerMainLabelViewModel
        {
            get { return _feedbackCancellerMainLabelViewModel; }
            set
            {
                _feedbackCancellerMainLabelViewModel = value;
                this.RaisePropertyChanged(() => this.FeedbackCancellerMainLabelViewModel);
            }
        }

        #endregion

        #region Information

        /// <summary>
        /// Always executable; it shows the instruction text built by GetInstructions in an
        /// information message box.
        /// </summary>
        public DelegateCommand InformationCommand
        {

            get
            {
                return _informationCommand ?? (_informationCommand = new DelegateCommand(delegate (Object parameter)
                {
                    SimpleCustomWpfMessageBox.Show(GetInstructions(), UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_FEATURE_TITLES_FEEDBACK_CANCELLER), MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                }
                , delegate (Object paramater)
                {
                    return true;
                }
                ));
            }
        }

        /// <summary>
        /// Builds the help text in up to three blocks: an intro that depends on whether either
        /// current memory has the sensitivity adjustment, a static/dynamic section only when
        /// ShowNoteForStatic is true, and a closing part that is always added. The
        /// adaptive-directionality sentence is added only if either side supports it.
        /// </summary>
        private string GetInstructions()
        {
            var instructions = new StringBuilder(string.Empty);

            var hasFBCInitialized = CurrentRightMemoryHasFBCSensitivityAdjustment || CurrentLeftMemoryHasFBCSensitivityAdjustment;

            if (hasFBCInitialized)
            {
                // The product-family check picks one of two intro texts, using the right
                // instrument or else the left.
                if ((_RightFI.Instrument ?? _LeftFI.Instrument).Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                {
                    instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_INSTRUCTION_FBC_DESCRIPTION_PARIS) + Environment.NewLine);
                }
                else
                {
                    instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_INSTRUCTION_FBC_PART1_INITIALIZED) + Environment.NewLine);
                }
                
                instructions.Append(Environment.NewLine);
                instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FBC_INSTRUCTION_PART_1_ADDITIONAL) + Environment.NewLine);
            }
            else
            {
                instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FBC_INSTRUCTION_PART_1) + Environment.NewLine);
            }

            if (this.ShowNoteForStatic)
            {
                instructions.Append(Environment.NewLine);
                instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_INSTRUCTION_FBC_PART2_STATIC) + Environment.NewLine);

                if (hasFBCInitialized)
                {
                    instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_INSTRUCTION_FBC_PART2_DYNAMIC) + " ");
                }
                else
                {
                    instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_INSTRUCTION_FBC_PART1_DYNAMIC) + " ");
                }
                instructions.Append(Environment.NewLine);
                instructions.Append('\t');
                instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_DESCRIPTION_FBC_NOISECANCELLER));

                if (DoesRightInstrumentSupportAdaptiveDirectionality || DoesLeftInstrumentSupportAdaptiveDirectionality)
                {
                    instructions.Append(" " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_DESCRIPTION_FBC_ADAPTIVE_DIRECTIONALITY));
                }
                instructions.Append(Environment.NewLine);
            }

            instructions.Append(Environment.NewLine);
            instructions.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FBC_INSTRUCTION_PART_3) + Environment.NewLine);

            return instructions.ToString();
        }
        #endregion

        #region Property: ShowAutoAdjustGainPopup

        /// <summary>
        /// Raises the change notification only when the value actually changes.
        /// </summary>
        public bool ShowAutoAdjustGainPopup
        {
            get
            {
                return _showAutoAdjustGainPopup;
            }

            set
            {
                if (_showAutoAdjustGainPopup != value)
                {
                    _showAutoAdjustGainPopup = value;
                    OnPropertyChanged("ShowAutoAdjustGainPopup");
                }
            }
        }
        #endregion

        #region Method: CloseAutoAdjustGainPopupCommand

        public DelegateCommand CloseAutoAdjustGainPopupCommand
        {
            get
            {
                return _closeAutoAdjustGainPopupCommand ?? (_closeAutoAdjustGainPopupCommand = new DelegateCommand(delegate (Object parameter)
                {
                    ShowAutoAdjustGainPopup = false;
                }
                , delegate (Object paramater)
                {
                    return true;
                }
                ));
            }
        }

        #endregion

        #region Method: ApplyAutoAdjustGainCommand

        public DelegateCommand ApplyAutoAdjustGainCommand
        {
            get
            {
                return _applyAutoAdjustGainCommand ?? (_applyAutoAdjustGainCommand = new DelegateCommand(delegate (Object parameter)
                {
                    this.ReduceFeedbackInAllApplicableMemories();
                }
                , delegate (Object parameter)
                {
                    return true;
                }
                ));
            }
        }

        /// <summary>
        /// Applies ReduceFeedback to every listed memory whose ReduceFeedback flag is set, then
        /// refreshes once. While the loop runs, the raised counter makes any graph refresh
        /// requested from inside it return at once. The finally block lowers the counter again even
        /// if a reduction throws, but in that case the closing popup, refresh and re-evaluation are
        /// not reached.
        /// </summary>
        private void ReduceFeedbackInAllApplicableMemories()
        {
            try
            {
                numberOfRefreshesQueued++;
                foreach (var memoryWithPotentialFeedback in _memoriesWithPotentialFeedback)
                {
                    if (memoryWithPotentialFeedback.ReduceFeedback)
                    {
                        ReduceFeedback(memoryWithPotentialFeedback.Index);
                    }
                }
            }
            finally
            {
                numberOfRefreshesQueued--;
            }

            ShowAutoAdjustGainPopup = false;
            RefreshMaxStableGainGraphs();
            // Re-evaluating the command rebuilds the potential-feedback lists, so memories that
            // were fixed drop out.
            ReduceFeedbackCommand.FireCanExecuteChanged();
        }

        #endregion

        #region Method: ReduceFeedbackCommand

        public DelegateCommand ReduceFeedbackCommand
        {
            get
            {
                if (_reduceFeedbackCommand == null)
                {
                    _reduceFeedbackCommand = new DelegateCommand(this.ReduceFeedbackCommand_Execute, this.ReduceFeedbackCommand_CanExecute);
                }
                return _reduceFeedbackCommand;
            }
        }

        /// <summary>
        /// Uses the lists built by the last CanExecute call. With exactly one memory, it reduces
        /// feedback at once inside a counter-raised section and then refreshes. Any other count
        /// opens the popup so the user can choose memories.
        /// </summary>
        private void ReduceFeedbackCommand_Execute(object obj)
        {
            _dataTrackingData.AutoGainButtonClicked = true;
            if (_memoryIndicesWithPotentialFeedback.Count == 1)
            {
                try
                {
                    numberOfRefreshesQueued++;
                    this.ReduceFeedback();
                }
                finally
                {
                    numberOfRefreshesQueued--;
                }

                RefreshMaxStableGainGraphs();
                ReduceFeedbackCommand.FireCanExecuteChanged();
            }
            else
            {
                ShowAutoAdjustGainPopup = true;
            }
        }


        /// <summary>
        /// Has side effects: it rebuilds both potential-feedback lists and updates
        /// HasPotentialFeedback and the tooltip heading. It reports potential feedback only after a
        /// successful initialization on a current side and with at least one flagged memory.
        /// </summary>
        private bool ReduceFeedbackCommand_CanExecute(object obj)
        {
            SetMemoriesWithPotentialFeedback();
            var hasPotentialFeedback = HasFBCInitializationSucceeded && _memoryIndicesWithPotentialFeedback.Count > 0;

            // AutoGainButtonEnabled only moves from false to true, so it records whether the
            // button was enabled at any time during this activation.
            if (!_dataTrackingData.AutoGainButtonEnabled)
            {
                _dataTrackingData.AutoGainButtonEnabled = hasPotentialFeedback;
            }

            HasPotentialFeedback = hasPotentialFeedback;
            UpdateHasPotentialFeedbackAlertTooltipHeading();
            return hasPotentialFeedback;
        }

        public bool HasPotentialFeedback
        {
            get { return _hasPotentialFeedback; }
            set
            {
                if (_hasPotentialFeedback != value)
                {
                    _hasPotentialFeedback = value;
                    this.RaisePropertyChanged(() => HasPotentialFeedback);
                }
            }
        }

        public string HasPotentialFeedbackAlertTooltipHeading
        {
            get
            {
                return _hasPotentialFeedbackTooltipHeading;
            }
            set
            {
                SetProperty(ref _hasPotentialFeedbackTooltipHeading, value);
            }
        }

        /// <summary>
        /// Takes the lowest-index flagged memory, since the list is sorted by index; it is only
        /// called when exactly one entry exists.
        /// </summary>
        private void ReduceFeedback()
        {
            ReduceFeedback(_memoryIndicesWithPotentialFeedback[0].Index);
        }

        /// <summary>
        /// Moves the feedback bands below the maximum stable gain in the given memory for each current side,
        /// within a single undo transaction, restoring the data provider's memory index afterwards.
        /// </summary>
        private void ReduceFeedback(int memoryIndex)
        {
            // The provider is restored to the tracked current index, not to whatever index it held
            // before this call.
            var trackingCurrentMemoryIndex = _currentMemoryIndex;

            var transactionDescription = MidFrequencyManagementCommand != null
                                             ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_FEATUREREVERT_UNDOREDO_FBCAUTO_IDLE)
                                             : UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_UNDOREDO_FBCAUTO);
            // Both sides' changes go into one undo transaction, whose text depends on whether
            // mid-frequency management is offered. The finally block always ends it, even if a
            // side throws.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(transactionDescription, CurrentSide);

            try
            {
                foreach (var side in CurrentSide.GetSingleSideIterator())
                {
                    // Example: with memory 0 current and memoryIndex 2, each side's provider is
                    // set to 2, its bands are moved below MSG, and it is set back to 0.
                    var fi = GetInstrument(side);
                    fi.MaxStableGainDataProvider.CurrentMemoryIndex = memoryIndex;
                    fi.MaxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
                    fi.MaxStableGainDataProvider.CurrentMemoryIndex = trackingCurrentMemoryIndex;
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        #endregion

        #region Method: HasFBCInitializationSucceeded

        /// <summary>
        /// True if any current single side has an instrument whose current memory reports
        /// InitializationSucceeded; with Both selected, one succeeding side is enough.
        /// </summary>
        public bool HasFBCInitializationSucceeded
        {
            get
            {
                foreach (Side side in this.CurrentSide.GetSingleSideIterator())
                {
                    FittingInstrument fi = GetInstrument(side);
                    if (fi.Instrument != null && fi.CurrentMemory.FeedbackCancellationState == FeedbackCancellationState.InitializationSucceeded)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Method: SetMemoriesWithPotentialFeedback

        /// <summary>
        /// Builds a new bindable list from the raw entries. Every entry starts with ReduceFeedback
        /// and HasPotentialFeedback set to true, so each rebuild resets any earlier per-memory
        /// choice.
        /// </summary>
        private void SetMemoriesWithPotentialFeedback()
        {
            SetMemoryIndicesWithPotentialFeedback();
            List<MemoryWithPotentialFeedback> memoriesWithPotentialFeedback = new List<MemoryWithPotentialFeedback>();
            foreach (SideBasedMemoryIndex memWithPotFBK in _memoryIndicesWithPotentialFeedback)
            {
                memoriesWithPotentialFeedback.Add(new MemoryWithPotentialFeedback() { Index = memWithPotFBK.Index, Name = memWithPotFBK.Name, Side = memWithPotFBK.Side, ReduceFeedback = true, HasPotentialFeedback = true });
            }
            MemoriesWithPotentialFeedback = memoriesWithPotentialFeedback;
        }

        #endregion

        #region Method: SetMemoryIndicesWithPotentialFeedback

        /// <summary>
        /// Clears and refills the raw list from every current side, merges memories that share an
        /// index, then sorts by index. Example: right flags memories 2 and 0 and left flags 2,
        /// giving [0 Right, 2 Both].
        /// </summary>
        private void SetMemoryIndicesWithPotentialFeedback()
        {
            _memoryIndicesWithPotentialFeedback.Clear();
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                SetMemoryIndicesWithPotentialFeedback(GetInstrument(side));
            }
            _memoryIndicesWithPotentialFeedback = _memoryIndicesWithPotentialFeedback.OrderBy(s => s.Index).ToList();
        }

        private void SetMemoryIndicesWithPotentialFeedback(FittingInstrument fi)
        {
            // A side without an instrument adds nothing.
            if (fi.Instrument == null)
            {
                return;
            }
            foreach (var mem in fi.GetAllMemoriesWithPotentialFeedback())
            {
                var index = mem.MemoryIndex;
                // The name comes from the first side that reports the memory; a later match on the
                // other side only changes Side to Both.
                string name = GetMemoryName(fi.Instrument, mem, index);
                AddMemoryIndexWithPotentialFeedback(index, name, fi.Side);
            }
        }

        #endregion

        #region Method: UpdateHasPotentialFeedbackAlertTooltipHeading

        /// <summary>
        /// Picks the alert heading text. It is cleared when there is no potential feedback, and the
        /// general heading is used when mid-frequency management is not offered. Otherwise each
        /// flagged memory is classed as mid-only, mixed or non-mid, and the loop stops early once
        /// both kinds are found. Example: memory 0 mid-only and memory 1 non-mid gives the "both"
        /// heading; only mid-only memories give the "mid" heading.
        /// </summary>
        private void UpdateHasPotentialFeedbackAlertTooltipHeading()
        {
            if (HasPotentialFeedback == false)
            {
                HasPotentialFeedbackAlertTooltipHeading = null;
                return;
            }

            if (MidFrequencyManagementCommand == null)
            {
                HasPotentialFeedbackAlertTooltipHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_HASPOTENTIALFEEDBACK_TOOLTIP_HEADING);
                return;
            }

            bool doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory = false;
            bool doesCurrentMemoryHavePotentialFeedbackForNonMidFrequencies = false;

            foreach (var memoryWithPotentialFeedback in _memoryIndicesWithPotentialFeedback)
            {
                var fi = GetInstrument(memoryWithPotentialFeedback.Side);

                var isMidFrequencyManagementSupported = fi.Instrument.Has(AudiologyFeature.FBCMidFrequencyManagement);
                var msgDataProvider = fi.MaxStableGainDataProvider;
                // Each flagged memory is checked by moving the provider's current index to it; the
                // finally block restores the previous index even if a query throws.
                var oldMemory = msgDataProvider.CurrentMemoryIndex;
                try
                {
                    msgDataProvider.CurrentMemoryIndex = memoryWithPotentialFeedback.Index;
                    // Mid-only counts only when the instrument supports the feature and
                    // mid-frequency management can resolve all of that memory's mid-frequency
                    // potential.
                    if (isMidFrequencyManagementSupported &&
                        msgDataProvider.DoesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory &&
                        msgDataProvider.CanMidFrequencyManagementResolveAllFeedbackPotentialInMidFrequenciesForCurrentMemory)
                    {
                        doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory = true;
                    }
                    else if (isMidFrequencyManagementSupported &&
                        msgDataProvider.DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory)
                    {
                        // A memory that mid-frequency management can only partly help sets both
                        // flags, which on its own is enough for the "both" heading.
                        doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory = doesCurrentMemoryHavePotentialFeedbackForNonMidFrequencies = true;
                    }
                    else
                    {
                        doesCurrentMemoryHavePotentialFeedbackForNonMidFrequencies = true;
                    }

                    if (doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory && doesCurrentMemoryHavePotentialFeedbackForNonMidFrequencies)
                    {
                        break;
                    }
                }
                finally
                {
                    msgDataProvider.CurrentMemoryIndex = oldMemory;
                }
            }

            if (doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory && doesCurrentMemoryHavePotentialFeedbackForNonMidFrequencies)
            {
                HasPotentialFeedbackAlertTooltipHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_FEATUREALERT_TOOLTIP_FBPOTENTIALBOTH);
            }
            else if (doesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory)
            {

                HasPotentialFeedbackAlertTooltipHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_FEATUREALERT_TOOLTIP_FBPOTENTIALMID);
            }
            else
            {
                HasPotentialFeedbackAlertTooltipHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_HASPOTENTIALFEEDBACK_TOOLTIP_HEADING);
            }
        }

        #endregion

        #region Method: GetMemoryName

        /// <summary>
        /// Streaming and custom memories get fixed translated names; any other memory is named by
        /// the program text plus the one-based index. Example: index 0 becomes "&lt;program
        /// text&gt; 1".
        /// </summary>
        public static string GetMemoryName(IAudiologyInstrument audiologyInstrument, IMemory mem, int memoryIndex)
        {
            string name;

            if (mem.IsAutoStreamingMemory)
            {
                name = audiologyInstrument.GetTranslatedSynonym(Synonyms.EnvironmentStreaming);
            }
            else if (mem.IsCustomMemory)
            {
                name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_ENVIRONMENTSTRIP_ENV_CUSTOM);
            }
            else
            {
                name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_ENVIRONMENTSTRIP_ENV_PROGRAM) + " " + (memoryIndex + 1).ToString(CultureInfo.InvariantCulture);
            }

            return name;
        }

        #endregion

        #region Method: AddMemoryIndexWithPotentialFeedback

        /// <summary>
        /// Keeps one entry per memory index across sides. A second side reporting an index already
        /// listed turns that entry into Side.Both instead of adding a duplicate.
        /// </summary>
        private void AddMemoryIndexWithPotentialFeedback(int memoryIndex, string name, Side side)
        {
            foreach (SideBasedMemoryIndex otherMemoryWithPotentialFeedback in _memoryIndicesWithPotentialFeedback)
            {
                if (otherMemoryWithPotentialFeedback.Index == memoryIndex)
                {
                    otherMemoryWithPotentialFeedback.Side = Side.Both;
                    return;
                }
            }
            _memoryIndicesWithPotentialFeedback.Add(new SideBasedMemoryIndex { Index = memoryIndex, Name = name, Side = side });
        }

        #endregion

        #region Method: MidFrequencyManagementCommand

        /// <summary>
        /// Get-only and assigned only in the constructor, so it stays null for the instance's
        /// lifetime when the feature is missing.
        /// </summary>
        public ICommand MidFrequencyManagementCommand
        {
            get;
        }

        #endregion

        #region Method: CloseCommand

        /// <summary>
        /// Created without a CanExecute delegate; executing it only raises CloseCommandExecuted.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new DelegateCommand(this.CloseCommand_Execute);
                }
                return _closeCommand;
            }
        }

        private void CloseCommand_Execute(object obj)
        {
            FireCloseCommandExecuted();
        }

        #endregion

        #region CloseCommandExecuted

        public event EventHandler CloseCommandExecuted;

        private void FireCloseCommandExecuted()
        {
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Method: BeginCancelCommand

        public DelegateCommand BeginCancelCommand
        {
            get
            {
                if (_beginCancelCommand == null)
                {
                    _beginCancelCommand = new DelegateCommand(this.BeginCancelCommand_Execute, this.BeginCancelCommand_CanExecute);
                }
                return _beginCancelCommand;
            }
        }

        /// <summary>
        /// One command toggles between starting and cancelling, chosen by
        /// FBCInitializationInProgress at the moment it runs.
        /// </summary>
        private void BeginCancelCommand_Execute(object obj)
        {
            if (!FBCInitializationInProgress)
            {
                BeginFBCInitialization();
            }
            else
            {
                CancelFBCInitialization();
            }
        }

        /// <summary>
        /// Executable only when the executor finds a valid side for the current selection. During
        /// cloud fitting it is also disabled while a run is in progress, so such a run cannot be
        /// cancelled from here.
        /// </summary>
        private bool BeginCancelCommand_CanExecute(object obj)
        {
            var side = FeedbackCancellationCommandExecutor.DetermineValidSideForFeature(this.CurrentSide);

            return side != Side.None && !(this.FBCInitializationInProgress && this.IsCloudFitting);
        }

        private IFeatureCommandExecutor FeedbackCancellationCommandExecutor
        {
            get
            {
                return _feedbackCancellationServicesProvider.FeedbackCancellationCommandExecutor;
            }
        }

        public bool FBCInitializationInProgress
        {
            get { return _fbcInitializationInProgress; }
            // While initialization runs, SaveProcess is disabled. The setter then raises changes
            // for the button text and the command and re-evaluates the command's CanExecute.
            set
            {
                if (_fbcInitializationInProgress != value)
                {
                    _fbcInitializationInProgress = value;
                    SaveProcess.Enabled = !_fbcInitializationInProgress;
                    this.RaisePropertyChanged(() => this.FBCInitializationInProgress);
                    this.RaisePropertyChanged(() => this.BeginCancelButtonText);
                    this.RaisePropertyChanged(() => this.BeginCancelCommand);
                    this.BeginCancelCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Captures each side's starting state for tracking, subscribes to the executor before
        /// Begin so no progress or completion event is missed, then starts on the chosen side.
        /// </summary>
        private void BeginFBCInitialization()
        {
            FBCInitializationInProgress = true;

            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    var state = fi.CurrentMemory.FeedbackCancellationState;
                    if (side == Side.Right)
                    {
                        _originalRightFeedbackCancellationState = state;
                    }
                    else
                    {
                        _originalLeftFeedbackCancellationState = state;
                    }
                }
            }
            //Subscribe to Feedback Cancellation Executor
            FeedbackCancellationCommandExecutor.FeatureCommandProgress += FeedbackCancellationCommandExecutor_FeatureCommandProgress;
            FeedbackCancellationCommandExecutor.FeatureCommandCompleted += FeedbackCancellationCommandExecutor_FeatureCommandCompleted;
            FeedbackCancellationCommandExecutor.UnexpectedExceptionEaten += FeedbackCancellationCommandExecutor_UnexpectedExceptionEaten;

            _fbcInitializationSide = CurrentSide;
            // With a CROS transmitter, initialization runs on the opposite side. Example:
            // transmitter on Left gives Right.
            if (CrosTransmitterSide == Side.Left)
            {
                _fbcInitializationSide = Side.Right;
            }
            else if (CrosTransmitterSide == Side.Right)
            {
                _fbcInitializationSide = Side.Left;
            }

            FeedbackCancellationCommandExecutor.Begin(_fbcInitializationSide);
        }

        /// <summary>
        /// Only asks the executor to cancel. The in-progress flag stays set until the completion
        /// handler runs, and the handler also does the cleanup.
        /// </summary>
        private void CancelFBCInitialization()
        {
            FeedbackCancellationCommandExecutor.Cancel();
            this.RaisePropertyChanged(() => this.BeginCancelButtonText);
        }

        /// <summary>
        /// Ends a run whatever its outcome. It unsubscribes, sets the label text by success or not,
        /// refreshes adjustments and graphs, clears the in-progress flag, optionally writes CSV
        /// dumps, opens and disposes a fitting transaction for the initialized side or sides, and
        /// records tracking data.
        /// </summary>
        void FeedbackCancellationCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            //Unsubscribe from the feedback cancellation command executor
            FeedbackCancellationCommandExecutor.FeatureCommandProgress -= FeedbackCancellationCommandExecutor_FeatureCommandProgress;
            FeedbackCancellationCommandExecutor.FeatureCommandCompleted -= FeedbackCancellationCommandExecutor_FeatureCommandCompleted;
            FeedbackCancellationCommandExecutor.UnexpectedExceptionEaten -= FeedbackCancellationCommandExecutor_UnexpectedExceptionEaten;

            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.SuccessfullyCompleted)
            {
                this.FeedbackCancellerMainLabelViewModel.AddDescriptionText(GetTranslatorString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_SUBVIEW_INFOTEXT_INITIALIZED, new[] { FeatureName }));
            }
            else
            {
                this.FeedbackCancellerMainLabelViewModel.AddDescriptionText(GetTranslatorString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_SUBVIEW_INFOTEXT_NORMAL, new[] { FeatureName }));
            }

            RefreshAdjustmentViewModels();
            RefreshMaxStableGainGraphs();

            ReduceFeedbackCommand.FireCanExecuteChanged();

            // Cleared after the refreshes, so the reduce-feedback state is already updated when
            // saving is enabled again.
            FBCInitializationInProgress = false;

            WriteMSGCurvesToFile();

            if (_fbcInitializationSide.IsSingleSide())
            {
                // A single side uses that instrument's event transaction; Both (or None) goes
                // through the binaural transaction manager. Either transaction is disposed at
                // once.
                GetInstrument(_fbcInitializationSide).CreateEventTransaction().Dispose();
            }
            else
            {
                BinauralTransactionManager.CreateBinauralFittingDataTransaction(string.Empty).Dispose();
            }

            // Must run before the reset below, because the tracking record stores
            // _fbcInitializationSide.
            TrackFBCParameterData();

            // Reset _fbcInitializationSide
            _fbcInitializationSide = Side.None;
        }

        /// <summary>
        /// Each progress report is shown as the label's description text.
        /// </summary>
        void FeedbackCancellationCommandExecutor_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            this.FeedbackCancellerMainLabelViewModel.AddDescriptionText(e.ProgressDescription);
        }

        /// <summary>
        /// Only shows an error message box; the subscriptions and the in-progress flag are left to
        /// the completion handler.
        /// </summary>
        void FeedbackCancellationCommandExecutor_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            SimpleCustomWpfMessageBox.Show(
                GetTranslatorString(InspireStringEnums.InspireStringKeys.IDS_FEATURE_ERROR_MESSAGE, new[] { FeatureName }),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_SETTING_GENERAL_ERROR),
                MessageBoxButtons.OK,
                CustomMessageBoxIcon.Error);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Defers the refresh through the current thread's dispatcher. The counter is raised until
        /// the queued action runs, which suppresses graph refreshes and command re-evaluation from
        /// fitting-data changes in between. The action lowers the counter before refreshing, so its
        /// own refresh is not skipped.
        /// </summary>
        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            numberOfRefreshesQueued++;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                numberOfRefreshesQueued--;
                RefreshAdjustmentViewModels();
                RefreshMaxStableGainGraphs();
                ReduceFeedbackCommand.FireCanExecuteChanged();
            }));
        }

        private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            // Updates the cached index that ReduceFeedback restores providers to, then
            // recalculates the graphs as a memory change.
            _currentMemoryIndex = _currentMemoryIndexProvider.CurrentMemoryIndex;
            RefreshMaxStableGainGraphs(true);

            this.RaisePropertyChanged(() => ShowNoteForStatic);
        }

        #endregion

        /// <summary>
        /// Attached for each supported single side in SetActive and detached in the same way in
        /// SetInactive; GetInstrument is dereferenced with no null check.
        /// </summary>
        private void BindToSameInstrumentConnectedChanged()
        {
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                GetInstrument(side).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            }
        }

        private void UnbindToSameInstrumentConnectedChanged()
        {
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                GetInstrument(side).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            }
        }

        /// <summary>
        /// A change in which instrument is connected can change the valid side, so the begin/cancel
        /// command is re-evaluated.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            BeginCancelCommand.FireCanExecuteChanged();
        }

        #region FittingInstrument events

        /// <summary>
        /// After the base handling, a current-memory switch returns early and gets no graph refresh
        /// here. Other data changes refresh the graphs, rebuild adjustments on a model change, and
        /// re-evaluate the reduce command only when no batch is pending.
        /// </summary>
        protected override void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.leftFI_FittingDataChanged(sender, e);

            if (e.currentMemoryChanged)
            {
                return;
            }

            RefreshMaxStableGainGraphs();

            if (e.modelChanged)
            {
                RefreshAdjustmentViewModels();
            }

            if (numberOfRefreshesQueued <= 0)
            {
                ReduceFeedbackCommand.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Same flow as the left-side handler, for the right instrument.
        /// </summary>
        protected override void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.rightFI_FittingDataChanged(sender, e);
            
            if (e.currentMemoryChanged)
            {
                return;
            }

            RefreshMaxStableGainGraphs();

            if (e.modelChanged)
            {
                RefreshAdjustmentViewModels();
            }

            if (numberOfRefreshesQueued <= 0)
            {
                ReduceFeedbackCommand.FireCanExecuteChanged();
            }
        }
        #endregion

        #region Data Tracking

        /// <summary>
        /// Builds one tracking record for the run: per side, the model's tracking data, each
        /// memory's environment name, and the feedback-cancellation state before and after. Sides
        /// without an instrument are left unset.
        /// </summary>
        private void TrackFBCParameterData()
        {
            var fbcData = new FBCInitializationParameterData();
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    var instrument = fi.Instrument.Model.GetFBCDataTrackingData();
                    var environments = new List<string>();
                    fi.Instrument.Memories.ForEach(m => environments.Add(m.MemoryEnvironment.ToString()));
                    var state = fi.CurrentMemory.FeedbackCancellationState;
                    if (side == Side.Right)
                    {
                        fbcData.RightInstrumentSerializedData = instrument;
                        fbcData.RightMemoryEnvironments = environments;
                        // The "before" value comes from BeginFBCInitialization; the "after" value
                        // is the current memory's state after completion.
                        fbcData.RightFBCInitializedState_Before = _originalRightFeedbackCancellationState.ToString();
                        fbcData.RightFBCInitializedState_After = state.ToString();
                    }
                    else
                    {
                        fbcData.LeftInstrumentSerializedData = instrument;
                        fbcData.LeftMemoryEnvironments = environments;
                        fbcData.LeftFBCInitializedState_Before = _originalLeftFeedbackCancellationState.ToString();
                        fbcData.LeftFBCInitializedState_After = state.ToString();
                    }
                }
            }
            fbcData.Side = _fbcInitializationSide.ToString();
            TrackData.TrackFBCParameterData(fbcData);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// The translated text is used as a composite format string with args as its items, using
        /// invariant culture.
        /// </summary>
        private static string GetTranslatorString(InspireStringEnums.InspireStringKeys inspireStringKey, string[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(inspireStringKey), args);
        }

        /// <summary>
        /// Passed to each combined proxy as its tooltip source and runs the same product-family
        /// check as GetInstructions on the right instrument, or else the left.
        /// </summary>
        private string GetAdaptiveSensitivityTooltip()
        {
            if ((_RightFI.Instrument ?? _LeftFI.Instrument).Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_TOOLTIP_FEEDBACKCANCELLATION_SENSITIVITY_PARIS);
            }

            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDN_SETTING_FBCSENSITIVITY_TOOLTIP_CONTENT);
        }
        #endregion

        /// <summary>
        /// Raw potential-feedback entry; Side becomes Both when the same memory index is flagged on
        /// both ears.
        /// </summary>
        private class SideBasedMemoryIndex
        {
            public int Index { get; set; }
            public string Name { get; set; }
            public Side Side { get; set; }
        }

        #region static delegates

        /// <summary>
        /// Public static delegates that read adjustments by name from a memory's collection;
        /// GetCombinedFeedbackAdjustment passes both results into each proxy.
        /// </summary>
        public static GetMemoryAdjustment GetFeedbackCancellationAdjustment = delegate(IMemory mem)
        {
            return mem.Adjustments["FeedbackCancellation"];
        };

        public static GetMemoryAdjustment GetFeedbackCancellationSensitivityAdjustment = delegate(IMemory mem)
        {
            return mem.Adjustments["FeedbackCancellationSensitivity"];
        };

        #endregion

    }
}
