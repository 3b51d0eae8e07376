/*
 * Drives the data logging screen of a fitting session: it tracks the selected memory tab and side,
 * builds the logging-period text from each side's data log, and decides whether both sides can be
 * shown together. Changes come in through the shared memory index provider's event, memory tabs
 * becoming checked, CurrentSide property notifications, the reset command finishing, and
 * DataLogEnableChanged while the screen is active. Most of these paths end by rebuilding the
 * header via RefreshSingleDataLogProperties and re-raising the reset command's CanExecuteChanged.
 * The memory index lives in ICurrentMemoryIndexProvider, so CurrentMemoryType and the provider are
 * kept in step in both directions. A small event args class carries the side a data log reset is
 * confirmed for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// With CreationPolicy.Shared the MEF container hands the same instance to every importer, so
    /// the selected memory type, side and header text are shared by all views that import this view
    /// model.
    /// </summary>
    [Export(typeof(DataLoggingHostViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DataLoggingHostViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Holds the memory index shared with other fitting views; CurrentMemoryIndex reads and
        /// writes straight through it.
        /// </summary>
        private ICurrentMemoryIndexProvider CurrentMemoryIndexProvider;

        #region Memory Data Members

        /// <summary>
        /// Backing field for CurrentMemoryType; it holds the enum's default value until a tab or
        /// the provider sets it.
        /// </summary>
        private MemoryType _CurrentMemoryType;

        #endregion
        #region Data Members

        /// <summary>
        /// Left and right logging-period strings; a side with no usable data log is given null by
        /// GetDataLoggingDateString.
        /// </summary>
        private DataLoggingMeasuredObjectMapping<string> _DataLogDates;
        private bool _IsSingleDateIncludedInHeader;
        private string _DataLogDateHeader = String.Empty;
        private string dataLogSingleDate = String.Empty;

        private string _WatermarkText;

        private bool _IsContentValid;
        private string _InvalidContentMessage;

        /// <summary>
        /// Its CommandFinished event triggers a refresh, and its Command is exposed as
        /// ResetDataLogCommand.
        /// </summary>
        private CommonViewModels.ResetDataLogViewModel _ResetDataLogViewModel;
        #endregion
        #region Constructor
        private BinauralBooleanAdjustmentCompositeViewModel _dataLoggingEnabledViewModel;
        private RecommendationsViewModel _RecommendationsViewModel;
        private bool _canApplyRecommendations;
        /// <summary>
        /// Overwritten by the imported constructor value; when false, a binaural view always
        /// reports CircuitsDiffer.
        /// </summary>
        private bool _isBinauralFeatureSupportIdentical = true;
        /// <summary>
        /// Only consulted for a single-side view, where false yields ScreenNotSupported.
        /// </summary>
        private bool _isScreenSupported = true;

        /// <summary>
        /// Step order matters: DataLogDates must be assigned before RefreshSingleDataLogProperties
        /// runs, because that method calls DataLogDates.RefreshMeasurements on it.
        /// </summary>
        [ImportingConstructor]
        public DataLoggingHostViewModel(
            [Import("isBinauralFeatureSupportIdentical")] bool isBinauralFeatureSupportIdentical,
            CommonViewModels.ResetDataLogViewModel resetDataLogViewModel,
            ICurrentMemoryIndexProvider currentMemoryIndexProvider,
            RecommendationsViewModel recommendationsViewModel,
            IWinningTranslatedSynonymProvider winningTranslatedSynonymProvider, 
            IFittingViewModelContext context,
            Memories.IMemorySelectorViewModelFactory memorySelectorViewModelFactory)
            : base(context)
        {
            _isBinauralFeatureSupportIdentical = isBinauralFeatureSupportIdentical;

            _ResetDataLogViewModel = resetDataLogViewModel;
            WinningTranslatedSynonymProvider = winningTranslatedSynonymProvider;
            // After a reset finishes, memory-type listeners are notified and the header and reset
            // command are recomputed.
            _ResetDataLogViewModel.CommandFinished += ResetDataLogViewModel_CommandFinished;

            CurrentMemoryIndexProvider = currentMemoryIndexProvider;

            if (CurrentMemoryIndexProvider != null)
            {
                CurrentMemoryIndexProvider.CurrentMemoryIndexChanged +=
                    FittingWithSideAndMemoryChangingSupport_CurrentMemoryIndexChanged;
            }

            // Memory tabs are built for both sides from the provider's current index, with
            // MemoryItem_PropertyChanged attached so that checking a tab drives CurrentMemoryType.
            this.Memories = memorySelectorViewModelFactory.CreateMemories(
                CurrentMemoryIndexProvider.CurrentMemoryIndex, MemoryItem_PropertyChanged, Side.Both, false, true, false);

            this._DataLogDates =
                new DataLoggingMeasuredObjectMapping<string>(GetDataLoggingDateString(Side.Left),
                    GetDataLoggingDateString(Side.Right));

            RefreshSingleDataLogProperties();

            // Evaluated once from a single current instrument; the property has no change
            // notification, so later instrument changes are not reflected.
            this.AreRecommendationsAllowed = GetACurrentFittingInstrument().Instrument.SupportsDataLogRecommendations();

            this._RecommendationsViewModel = recommendationsViewModel;
            // Gives the recommendations view model a back-reference to this host.
            this._RecommendationsViewModel.HostViewModel = this;

            // The command ignores its parameter and hands the work to the recommendations view
            // model; CanApplyRecommendations is a separate flag.
            this.ApplyCommand = new DelegateCommand(obj =>
            {
                _RecommendationsViewModel.ApplyRecommendations();
            });
        }

        #endregion

        #region FittingWithSideAndMemoryChangingSupport

        /// <summary>
        /// This property is used to override the visibility of the HearingLossBar
        /// checkbox buttons. Currently associated with Data logging tab, if an instruments has valid data
        /// logging and thus the data log tab is visible, that value is overridden and the checkbox buttons are not visible.
        /// </summary>
        /// <value><c>true</c> if [override side button visibility]; otherwise, <c>false</c>.</value>
        public bool ShouldOverrideSideButtonsShown
        {
            // Returns true only when at least two instruments are present and none is a CROS
            // device; for example, a CROS transmitter with a receiver gives false.
            get 
            {
                //get at FIs and their Instruments
                IList<IAudiologyInstrument> audInstruments =
                    Instruments.Enumerate()
                               .Select(fi => fi.Instrument)
                               .Where(x => x != null)
                               .AsList();

                //If there are less than 2 instruments, show the toggle buttons
                if (audInstruments.Count < 2)
                    return false;

                //CROS fitting, show the toggle buttons
                if (audInstruments.Any(ai => ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Selects the "All" memory tab if it is enabled.
        /// </summary>
        public void SelectAllMemory()
        {
            // Finds the tab whose index maps to the All memory type; if there is none, nothing
            // changes.
            MemorySelectorViewModel allMemoryTab =
                this.Memories.FirstOrDefault(
                    memory =>
                    memory.MemoryIndex == DataLogHelper.GetMemoryIndex(MemoryType.AllMemories));

            // A disabled All tab, for example one excluded by SupportedMemoryTabs, leaves the
            // current selection unchanged.
            if (allMemoryTab != null && allMemoryTab.IsEnabled == true)
            {
                this.CurrentMemoryType = MemoryType.AllMemories;
            }
        }

        /// <summary>
        /// Listeners hear of the change first, then the header text and reset command state are
        /// refreshed.
        /// </summary>
        void ResetDataLogViewModel_CommandFinished(object sender, EventArgs e)
        {
            FireCurrentMemoryTypeChanged();
            RefreshMappingsWithCurrentMemory();
        }

        protected override bool IsInstrumentSupported(FittingInstrument fi)
        {
            // An instrument counts only when the base accepts it and its data log side manager
            // reports data logging as supported.
            return base.IsInstrumentSupported(fi) && fi.DataLogSideManager.IsDataLogSupported;
        }

        /// <summary>
        /// Writing this may cause the provider to raise CurrentMemoryIndexChanged, which re-enters
        /// the handler that sets CurrentMemoryType.
        /// </summary>
        internal int CurrentMemoryIndex
        {
            get
            {
                return this.CurrentMemoryIndexProvider.CurrentMemoryIndex;
            }

            private set
            {
                this.CurrentMemoryIndexProvider.CurrentMemoryIndex = value;
            }
        }

        public IWinningTranslatedSynonymProvider WinningTranslatedSynonymProvider { get; private set; }

        #endregion

        #region Memory Tabs

        public MemoryType CurrentMemoryType
        {
            get
            {
                return this._CurrentMemoryType;
            }

            set
            {
                // The index write and event are done only on a real change, which stops the
                // provider round trip from looping.
                if (this._CurrentMemoryType != value)
                {
                    this._CurrentMemoryType = value;
                    // AllMemories is never pushed to the provider, so the shared index keeps the
                    // last single memory while All is shown.
                    if (_CurrentMemoryType != MemoryType.AllMemories)
                    {
                        this.CurrentMemoryIndex = DataLogHelper.GetMemoryIndex(_CurrentMemoryType);
                    }

                    this.FireCurrentMemoryTypeChanged();
                }

                // Initially selected tab is set to 0, but the tabs are not yet loaded and therefore their "IsChecked" values are also not yet displayed.
                // Trying to go back to a previous tab on load will therefore get all of the tabs to be unchecked, regardless what the memory index you are trying to go back to is.
                foreach (MemorySelectorViewModel memory in this.Memories)
                {
                    // Each tab is checked only if its index equals the one mapped from
                    // CurrentMemoryType, so every other tab is unchecked.
                    memory.IsChecked = memory.MemoryIndex == DataLogHelper.GetMemoryIndex(this.CurrentMemoryType);
                }
            }
        }

        internal MemoryType CurrentMemoryTypeFromCurrentIndex
        {
            get
            {
                // Maps the provider's raw index back to a memory type through DataLogHelper.
                return DataLogHelper.GetMemoryType(this.CurrentMemoryIndex);
            }
        }

        /// <summary>
        /// Reacts only to a tab becoming checked; unchecking is ignored because the newly checked
        /// tab carries the new type, and senders of any other type are skipped.
        /// </summary>
        private void MemoryItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MemorySelectorViewModel memoryItem = sender as MemorySelectorViewModel;

            if (memoryItem == null)
            {
                return;
            }

            if (string.Equals(e.PropertyName, "IsChecked", StringComparison.InvariantCulture))
            {
                if (memoryItem.IsChecked)
                {
                    this.CurrentMemoryType = DataLogHelper.GetMemoryType(memoryItem.MemoryIndex);
                }
            }
        }

        /// <summary>
        /// The memory tabs that may be enabled. Use this if you want to disable a tab like "All".
        /// </summary>
        internal List<MemoryType> SupportedMemoryTabs { get; set; }

        /// <summary>
        /// Raised after a memory type change, after a reset finishes, and whenever the provider's
        /// index changes.
        /// </summary>
        internal event EventHandler CurrentMemoryTypeChanged;

        private void FireCurrentMemoryTypeChanged()
        {
            if (this.CurrentMemoryTypeChanged != null)
            {
                this.CurrentMemoryTypeChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Side Changes
        /// <summary>
        /// The type is updated before the mappings so the refresh sees it; the event is then raised
        /// even when the type did not change, and when it did the setter has already raised it
        /// once.
        /// </summary>
        void FittingWithSideAndMemoryChangingSupport_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            CurrentMemoryType = DataLogHelper.GetMemoryType(CurrentMemoryIndex);
            RefreshMappingsWithCurrentMemory();
            FireCurrentMemoryTypeChanged();
        }

        internal event EventHandler CurrentSideChanged;

        private void FireCurrentSideChanged()
        {
            // The handler is copied to a local so the null check and the call use the same
            // delegate.
            var eventHandler = CurrentSideChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Intercepts the CurrentSide notification so the tabs, header and validity are refreshed
        /// before CurrentSideChanged listeners and bindings see the new side.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "CurrentSide")
            {
                this.RefreshMappingsWithCurrentSide(true);

                this.FireCurrentSideChanged();
            }

            base.OnPropertyChanged(propertyName);
        }

        #endregion

        /// <summary>
        /// Returns false with dataLog null when the instrument is null, data logging is
        /// unsupported, or the data log is not an IDataLogV1.
        /// </summary>
        internal bool TryGetDataLog(FittingInstrument fittingInstrument, out IDataLogV1 dataLog)
        {
            dataLog = null;

            if (fittingInstrument == null || !fittingInstrument.DataLogSideManager.IsDataLogSupported)
            {
                return false;
            }

            dataLog = fittingInstrument.DataLogSideManager.DataLog as IDataLogV1;

            return dataLog != null;
        }

        #region DataLoggingData

        /// <summary>
        /// Produces one side's period text: null without a usable log, a disabled message when
        /// DataLogEnabled is at position 0, a no-data message after a clear this session, otherwise
        /// "start - end".
        /// </summary>
        private string GetDataLoggingDateString(Side side)
        {
            var fi = GetInstrument(side);
            IDataLogV1 dataLog;
            if (!TryGetDataLog(fi, out dataLog))
            {
                return null;
            }

            // When Instrument is null the null-conditional chain yields null, which is not equal
            // to 0, so the disabled message is skipped.
            if (((IPositionAdjustment)fi.Instrument?.Adjustments["DataLogEnabled"])?.Position == 0)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_DisabledNotSupported);
            }

            if (fi.DataLogSideManager.DataLogClearedThisSession)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_NoDataLogged);
            }

            string endDate;
            // Start and end are converted to local time and formatted as short dates in the
            // current culture.
            string startDate = dataLog.StartDate.ToLocalTime().ToShortDateString();

            // DateTime.MinValue marks a log with no end yet, so the in-progress text stands in for
            // the end date.
            if (dataLog.EndDate == DateTime.MinValue)
            {
                endDate = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_InProgress);
            }
            else
            {
                endDate = dataLog.EndDate.ToLocalTime().ToShortDateString();
            }

            // Only the " - " separator is culture-invariant; the dates were already formatted by
            // the current culture.
            return String.Format(CultureInfo.InvariantCulture, "{0} - {1}", startDate, endDate);
        }

        /// <summary>
        /// Picks one date for the header: equal dates on both sides give that date, different dates
        /// give an empty string, and a single existing side gives its own date.
        /// </summary>
        private void RefreshSingleDataLogProperties()
        {
            this.DataLogDates.RefreshMeasurements(
                GetDataLoggingDateString(Side.Left),
                GetDataLoggingDateString(Side.Right)
                );

            // This local shadows the dataLogSingleDate field; the field is updated only through
            // the DataLogSingleDate setter below.
            string dataLogSingleDate = string.Empty;
            
            if (DataLogDates.LeftMeasurementExists)
            {
                if (DataLogDates.RightMeasurementExists)
                {
                    if (DataLogDates.LeftMeasurement == DataLogDates.RightMeasurement)
                    {
                        dataLogSingleDate = DataLogDates.LeftMeasurement;
                    }
                }
                else
                {
                    dataLogSingleDate = DataLogDates.LeftMeasurement;
                }
            }
            else if (DataLogDates.RightMeasurementExists)
            {
                dataLogSingleDate = DataLogDates.RightMeasurement;
            }

            // When no single date applies, the header is the label followed by a trailing space.
            this.DataLogDateHeader = string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_LoggingPeriod), dataLogSingleDate);
            this.DataLogSingleDate = dataLogSingleDate;
            // The flag is true exactly when a date was chosen above.
            this.IsSingleDateIncludedInHeader = dataLogSingleDate.Length > 0;
        }

        /// <summary>
        /// Yields only DataLogDates, and nothing while it is null; RefreshMappingsWithCurrentSide
        /// pushes CurrentSide into every entry yielded here.
        /// </summary>
        private IEnumerable<ISideSwitchingSupport> SideSwitchingCollection
        {
            get
            {
                if (DataLogDates != null)
                {
                    yield return DataLogDates;
                }
            }
        }

        /// <summary>
        /// Runs in order: tab enabling, side propagation, header rebuild, validity message,
        /// watermark, tab tooltips, then the reset command and override notifications.
        /// </summary>
        private void RefreshMappingsWithCurrentSide(bool refreshMeasurements)
        {
            // An excluded side passes null, so only memories visible on the included sides count.
            var visibleMemoryIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(
                CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI.Instrument : null,
                CurrentSide.IsSideIncluded(Side.Right) ? _RightFI.Instrument : null);

            foreach (MemorySelectorViewModel memory in this.Memories)
            {
                MemoryType type = DataLogHelper.GetMemoryType(memory.MemoryIndex);
                // Tabs not visible on the included sides are disabled, while All is never disabled
                // here; when SupportedMemoryTabs is null, visible tabs keep their current
                // IsEnabled value.
                if (type != MemoryType.AllMemories && !visibleMemoryIndices.Contains(memory.MemoryIndex))
                {
                    memory.IsEnabled = false;
                }
                else if (SupportedMemoryTabs != null)
                {
                    memory.IsEnabled = SupportedMemoryTabs.Contains(type);
                }
            }

            foreach (ISideSwitchingSupport sideSwitchingEntity in this.SideSwitchingCollection)
            {
                sideSwitchingEntity.CurrentSide = this.CurrentSide;
            }

            RefreshSingleDataLogProperties();

            // The result selects InvalidContentMessage, whose setter also updates IsContentValid.
            var sideDifference = GetDataLoggingSideDifferences(CurrentSide);

            switch (sideDifference)
            {
                case DataLoggingSideDifferences.DataSourcesDiffer:
                    InvalidContentMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_InconsistentDataSources);
                    break;
                case DataLoggingSideDifferences.CircuitsDiffer:
                    InvalidContentMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_InconsistentDetectos);
                    break;
                case DataLoggingSideDifferences.ScreenNotSupported:
                    InvalidContentMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.EXCEPTION_NOTSUPPORTED_MESSAGE);
                    break;
                default:
                    // An empty message makes IsContentValid true.
                    InvalidContentMessage = string.Empty;
                    break;
            }

            string watermarkText = string.Empty;
            // A watermark is shown only when both sides agree; simulated data takes precedence
            // over retrieved data.
            if (sideDifference == DataLoggingSideDifferences.None)
            {
                // either side can be used because currently they are guaranteed to be identical.
                var side = new SideHelper(CurrentSide).IsSingleSide ? CurrentSide : Side.Right;
                FittingInstrument fi = GetInstrument(side);
                if (fi.DataLogSideManager.DataLog.IsDataSimulated)
                {
                    watermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_SimulatedTransparency);
                }
                else if (fi.DataLogSideManager.DataLog.IsDataRetrieved)
                {
                    watermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dataLog_httpTransparency);
                }
            }

            this.WatermarkText = watermarkText;

            // Each tab's tooltip joins the environment names of that memory across the included
            // sides; for example "Quiet" on both sides gives "Quiet", while "Quiet" and "Music"
            // give "Quiet/Music".
            foreach (MemorySelectorViewModel memory in this.Memories)
            {
                MemoryType type = DataLogHelper.GetMemoryType(memory.MemoryIndex);
                if (type != MemoryType.AllMemories)
                {
                    int index = DataLogHelper.GetMemoryIndex(type);
                    string toolTip = string.Empty;
                    // Iterates the single sides contained in CurrentSide, and skips a side whose
                    // instrument lacks that visible memory.
                    foreach (Side side in new SideHelper(this.CurrentSide).SingleSideIterator)
                    {
                        var audInstrument = GetInstrument(side).Instrument;
                        if (audInstrument.Memories.ContainsVisibleMemoryIndex(index))
                        {
                            string thisToolTip = audInstrument.GetMemory(index).CurrentEnvironmentName;

                            if (toolTip == string.Empty)
                                toolTip = thisToolTip;
                            else if (toolTip != thisToolTip)
                                toolTip = toolTip + "/" + thisToolTip;
                        }
                    }
                    memory.ToolTip = toolTip;
                }
            }

            // Reset availability depends on the side and data just refreshed, so its CanExecute is
            // re-evaluated.
            _ResetDataLogViewModel.Command.FireCanExecuteChanged();

            // ShouldOverrideSideButtonsShown is computed, so its change has to be announced
            // explicitly.
            this.RaisePropertyChanged(() => ShouldOverrideSideButtonsShown);
        }
        /// <summary>
        /// A memory change only rebuilds the header and reset availability; tab enabling, validity
        /// and tooltips stay as they were.
        /// </summary>
        private void RefreshMappingsWithCurrentMemory()
        {
            RefreshSingleDataLogProperties();

            _ResetDataLogViewModel.Command.FireCanExecuteChanged();
        }

        /// <summary>
        /// For Both, the checks run in order and the first mismatch wins: data sources, then
        /// channel or band counts, then gain reduction adjustments, then the binaural support flag.
        /// For one side, only IsScreenSupported is checked.
        /// </summary>
        internal DataLoggingSideDifferences GetDataLoggingSideDifferences(Side side)
        {
            if (side == Side.Both)
            {
                FittingInstrument leftFi = GetInstrument(Side.Left);
                FittingInstrument rightFi = GetInstrument(Side.Right);

                // Support, retrieved and simulated flags must match; for example, simulated data
                // on the left only gives DataSourcesDiffer.
                if ((leftFi.DataLogSideManager.IsDataLogSupported != rightFi.DataLogSideManager.IsDataLogSupported) ||
                    (leftFi.DataLogSideManager.DataLog.IsDataRetrieved != rightFi.DataLogSideManager.DataLog.IsDataRetrieved) ||
                    (leftFi.DataLogSideManager.DataLog.IsDataSimulated != rightFi.DataLogSideManager.DataLog.IsDataSimulated)
                   )
                {
                    return DataLoggingSideDifferences.DataSourcesDiffer;
                }

                // Memory 0 stands for the circuit; for example, 16 channels on the left against 12
                // on the right gives CircuitsDiffer.
                if (leftFi.Instrument.GetMemory(0).Channels.Count != rightFi.Instrument.GetMemory(0).Channels.Count ||
                    leftFi.Instrument.GetMemory(0).Bands.Count != rightFi.Instrument.GetMemory(0).Bands.Count)
                {
                    return DataLoggingSideDifferences.CircuitsDiffer;
                }

                // both sides must either have or lack each of these adjustments
                string[] gainReductionNames = new string[]
                {
                    "NoiseOnlyGainReduction",
                    "WindNoiseGainReduction",
                    "NoiseManagement",
                    "OtherSpeechGainReduction",
                    "MachineNoiseGainReduction"
                };
                foreach (string name in gainReductionNames)
                {
                    if (leftFi.Instrument.GetMemory(0).Adjustments.ContainsKey(name) != rightFi.Instrument.GetMemory(0).Adjustments.ContainsKey(name))
                        return DataLoggingSideDifferences.CircuitsDiffer;
                }

                // The flag is fixed at construction, so this result does not change within the
                // instance's lifetime.
                if (!_isBinauralFeatureSupportIdentical)
                {
                    return DataLoggingSideDifferences.CircuitsDiffer;
                }
            }
            else
            {
                if (!IsScreenSupported)
                {
                    return DataLoggingSideDifferences.ScreenNotSupported;
                }
            }

            return DataLoggingSideDifferences.None;
        }

        /// <summary>
        /// Declared in the order GetDataLoggingSideDifferences checks them; None means the content
        /// can be shown.
        /// </summary>
        internal enum DataLoggingSideDifferences
        {
            None,
            DataSourcesDiffer,
            CircuitsDiffer,
            ScreenNotSupported,
        }

        #endregion


        #region Visibility Changes
        /// <summary>
        /// Subscribes only for instruments that expose a DataLogEnabled adjustment; SetInactive
        /// uses the same conditions, so subscribe and unsubscribe stay paired.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            if (_LeftFI.Instrument?.Adjustments["DataLogEnabled"] != null)
            {
                _LeftFI.DataLogEnableChanged += FittingInstrument_DataLogEnableChanged;
            }
            if (_RightFI.Instrument?.Adjustments["DataLogEnabled"] != null)
            {
                _RightFI.DataLogEnableChanged += FittingInstrument_DataLogEnableChanged;
            }
        }

        /// <summary>
        /// Mirrors SetActive so the shared instance stops reacting while the screen is hidden.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            if (_LeftFI.Instrument?.Adjustments["DataLogEnabled"] != null)
            {
                _LeftFI.DataLogEnableChanged -= FittingInstrument_DataLogEnableChanged;
            }
            if (_RightFI.Instrument?.Adjustments["DataLogEnabled"] != null)
            {
                _RightFI.DataLogEnableChanged -= FittingInstrument_DataLogEnableChanged;
            }
        }
        #endregion

        #region Adjustment Stuff
        /// <summary>
        /// Adjustment view models are rebuilt first, then the header, whose disabled text depends
        /// on the DataLogEnabled position.
        /// </summary>
        private void FittingInstrument_DataLogEnableChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();

            RefreshSingleDataLogProperties();

            _ResetDataLogViewModel.Command.FireCanExecuteChanged();
        }
        /// <summary>
        /// Rebuilds the composite for the DataLogEnabled adjustment; IsDataLoggingEnabled is
        /// computed from it, so its notification is raised by hand.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            DataLoggingEnabledViewModel = RefreshAdjustmentViewModel(
                DataLoggingEnabledViewModel,
                new BooleanAdjustmentViewModelFactory(),
                GetDataLoggingEnabledAdjustment, true);

            OnPropertyChanged("IsDataLoggingEnabled");
        }

        /// <summary>
        /// Changes on this screen are always applied to both sides.
        /// </summary>
        protected override bool ShouldApplyChangesBinaurally()
        {
            return true;
        }

        /// <summary>
        /// Performs the side refresh, which also rebuilds the header, then the memory refresh, then
        /// re-raises CanExecuteChanged once more.
        /// </summary>
        internal void Refresh()
        {
            this.RefreshMappingsWithCurrentSide(true);

            this.RefreshMappingsWithCurrentMemory();

            _ResetDataLogViewModel.Command.FireCanExecuteChanged();
        }

        /// <summary>
        /// Selector handed to RefreshAdjustmentViewModel to find each instrument's DataLogEnabled
        /// adjustment.
        /// </summary>
        private IAdjustment GetDataLoggingEnabledAdjustment(FittingInstrument fi)
        {
            return fi.Instrument.Adjustments["DataLogEnabled"];
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether the text box "Disable Data Logging" is visible.
        /// </summary>
        public bool ShouldShowDataLogDisable
        {
            // A missing instrument counts as true, so with no instruments at all the text is
            // shown.
            get
            {
                //shown only if neither present instrument lacks the feature.
                return (_RightFI.Instrument?.Has(AudiologyFeature.WearTimeDataLog) ?? true)
                    && (_LeftFI.Instrument?.Has(AudiologyFeature.WearTimeDataLog) ?? true);
            }
        }


        /// <summary>
        /// Assigned once in the constructor from the memory selector factory.
        /// </summary>
        public IEnumerable<MemorySelectorViewModel> Memories { get; private set; }

        public DataLoggingMeasuredObjectMapping<string> DataLogDates
        {
            get
            {
                return this._DataLogDates;
            }
        }

        public bool IsSingleDateIncludedInHeader
        {
            get
            {
                return this._IsSingleDateIncludedInHeader;
            }
            private set
            {
                // Raises notification only on a real change; the other notifying setters below
                // follow the same pattern.
                if (this._IsSingleDateIncludedInHeader != value)
                {
                    this._IsSingleDateIncludedInHeader = value;
                    OnPropertyChanged("IsSingleDateIncludedInHeader");
                }
            }
        }
        public string DataLogDateHeader
        {
            get
            {
                return this._DataLogDateHeader;
            }
            private set
            {
                if (this._DataLogDateHeader != value)
                {
                    this._DataLogDateHeader = value;
                    OnPropertyChanged("DataLogDateHeader");
                }
            }
        }

        public string DataLogSingleDate
        {
            get
            {
                return this.dataLogSingleDate;
            }

            private set
            {
                // Compared with InvariantCulture, so only an equal string counts as no change.
                if (string.Equals(this.dataLogSingleDate, value, StringComparison.InvariantCulture))
                {
                    return;
                }

                this.dataLogSingleDate = value;
                this.OnPropertyChanged("DataLogSingleDate");
            }
        }

        public string WatermarkText
        {
            get
            {
                return this._WatermarkText;
            }
            set
            {
                if (this._WatermarkText != value)
                {
                    this._WatermarkText = value;
                    OnPropertyChanged("WatermarkText");
                }
            }
        }

        /// <summary>
        /// Gets whether the content can be shown, i.e. there is no invalid content message.
        /// </summary>
        public bool IsContentValid
        {
            get
            {
                return this._IsContentValid;
            }
            private set
            {
                if (this._IsContentValid != value)
                {
                    this._IsContentValid = value;
                    OnPropertyChanged("IsContentValid");
                }
            }
        }
        public string InvalidContentMessage
        {
            get
            {
                return this._InvalidContentMessage;
            }
            set
            {
                if (this._InvalidContentMessage != value)
                {
                    this._InvalidContentMessage = value;
                    OnPropertyChanged("InvalidContentMessage");
                    // IsContentValid follows the message: empty means valid, while null or any
                    // text means invalid; it stays false until the message is first set to empty.
                    this.IsContentValid = this._InvalidContentMessage == string.Empty;
                }
            }
        }

        /// <summary>
        /// Assigned in the constructor; the public setter allows it to be replaced.
        /// </summary>
        public ICommand ApplyCommand { get; set; }
        public ICommand ResetDataLogCommand
        {
            get
            {
                return this._ResetDataLogViewModel.Command;
            }
        }

        public BinauralBooleanAdjustmentCompositeViewModel DataLoggingEnabledViewModel
        {
            get
            {
                return _dataLoggingEnabledViewModel;
            }
            set
            {
                SetProperty(ref _dataLoggingEnabledViewModel, value, () => DataLoggingEnabledViewModel);
            }
        }

        public RecommendationsViewModel RecommendationsViewModel
        {
            get { return this._RecommendationsViewModel; }
        }

        /// <summary>
        /// Set once in the constructor and raises no change notification.
        /// </summary>
        public bool AreRecommendationsAllowed { get; private set; }
        /// <summary>
        /// Has no change notification and is read only in GetDataLoggingSideDifferences, so a new
        /// value shows only after the next side refresh.
        /// </summary>
        public bool IsScreenSupported 
        { 
            get
            {
                return this._isScreenSupported;
            }
            set
            {
                this._isScreenSupported = value;
            }
        }

        public bool CanApplyRecommendations
        {
            get
            {
                return this._canApplyRecommendations;
            }
            set
            {
                if (this._canApplyRecommendations != value)
                {
                    this._canApplyRecommendations = value;
                    OnPropertyChanged("CanApplyRecommendations");
                }
            }
        }

        public bool IsDataLoggingEnabled
        {
            get {
                // Defaults to true when there is no composite or no active adjustment yet.
                return this.DataLoggingEnabledViewModel?.ActiveAdjustment?.IsSelected ?? true;
            }
        }

        #endregion

    }

    /// <summary>
    /// Carries the side first offered for a data log reset, with a SideHelper built from that same
    /// side as the confirmed reset side.
    /// </summary>
    public class ResetDataLogConfirmationEventArgs : EventArgs
    {
        public ResetDataLogConfirmationEventArgs(Side initialConfirmSide)
        {
            this.InitialConfirmSide = initialConfirmSide;
            this.ConfirmedResetSide = new SideHelper(initialConfirmSide);
        }

        public Side InitialConfirmSide { get; private set; }
        public SideHelper ConfirmedResetSide { get; private set; }
    }
}
