/*
 * Drives the fine-tuning table screen: it keeps a FineTuningSelectionManager that models which
 * table cells, channels and channel groups are selected, and mirrors that selection onto the
 * fitting graph through IVisualCuesMediatorService. Selection flows both ways: table changes raise
 * SelectedChanged and are pushed to the graph as highlight ranges and adjustment indices, while
 * graph selections arrive through VisualCuesMediatorUpdated and are written back into the table
 * cells. SelectionInProgressRefCountMap stops each direction from re-entering the other while it
 * runs. The manager is rebuilt whenever the memory type switches between music and non-music,
 * which also rebuilds the up/down adjustment view models and the DualCompressionFittingViewModel
 * that renders the tables. SetActive and SetInactive attach and detach the same set of handlers,
 * so the two must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System.ComponentModel;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.DataTracking.DataTrackingObjects;
using System.Globalization;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.DataTracking;
using Zenrovio.Shared.Controls.WPF;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    /// <summary>
    /// Exported to MEF with a NonShared creation policy, so every import receives its own instance
    /// with its own selection state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FineTuningTablesViewModel : AdjustmentFittingViewModel
    {
        private IVisualCuesMediatorService _visualCuesMediatorService;
        /// <summary>
        /// Memory type seen at the last setup check; SetupSelectionManagerIfNeeded compares against
        /// it to decide whether the selection manager must be rebuilt.
        /// </summary>
        private FineTuningMemoryType _previousMemoryType;
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;
        public ILeftPaneController LeftPaneController { get; private set; }
        public INavigationCommands NavCommands { get; private set; }

        private TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();
        private HiddenUserPreferencesFacade _hiddenUserPrefs = new HiddenUserPreferencesFacade();

        /// <summary>
        /// Per input level re-entrancy counter: while a level's count is above zero, graph-driven
        /// and table-driven selection updates for that level return early instead of echoing back
        /// into each other.
        /// </summary>
        private Dictionary<CurveInputLevel, int> SelectionInProgressRefCountMap = new Dictionary<CurveInputLevel, int>();

        /// <summary>
        /// MEF supplies every dependency; only references are stored here, and no events are
        /// subscribed until SetActive runs.
        /// </summary>
        [ImportingConstructor]
        public FineTuningTablesViewModel(IFittingViewModelContext context, IVisualCuesMediatorService visualCuesMediatorService, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentProvider, ILeftPaneController leftPaneController, INavigationCommands navCommands)
            : base(context)
        {
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
            CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            _visualCuesMediatorService = visualCuesMediatorService;
            LeftPaneController = leftPaneController;
            NavCommands = navCommands;
            // A count is seeded for each level the guards read, since the Dictionary indexer
            // throws for a key that was never added.
            SelectionInProgressRefCountMap.Add(CurveInputLevel.Soft, 0);
            SelectionInProgressRefCountMap.Add(CurveInputLevel.Medium, 0);
            SelectionInProgressRefCountMap.Add(CurveInputLevel.Medium, 0);
            SelectionInProgressRefCountMap.Add(CurveInputLevel.Loud, 0);
        }

        /// <summary>
        /// Builds a new FineTuningSelectionManager when none exists or when the memory has switched
        /// between music and non-music since the last call, and returns true only in that case so
        /// callers know to refresh dependent view models.
        /// </summary>
        private bool SetupSelectionManagerIfNeeded()
        {
            bool recreated = FineTuningSelectionManager == null || _previousMemoryType != GetMemoryType();
            // The current type is recorded before branching, so a later call with the same type
            // returns false.
            _previousMemoryType = GetMemoryType();
            if (recreated)
            {
                //First clear off highlights if necessary
                if (FineTuningSelectionManager != null)
                {
                    // The old manager is unhooked before it is replaced, otherwise it would keep
                    // raising SelectedChanged into this view model after the new one takes over.
                    FineTuningSelectionManager.SelectedChanged -= FineTuningSelectionManager_SelectedChanged;
                    FineTuningSelectionManager.DetachFromEvents();
                }
                // The band count of the current memory decides the column grouping,
                // group-of-groups (GOG) sizes and GOG labels; all three helpers throw for a count
                // they do not list.
                var fi = GetACurrentFittingInstrument();
                int qtyChannels = fi.CurrentMemory.Bands.Count;
                var channelsPerGroup = GetChannelsPerGroup(qtyChannels);
                var gogLabels = GetGogLabels(qtyChannels);
                var groupsPerGog = GetGroupsPerGOG(qtyChannels);
                FineTuningSelectionManager = new FineTuningSelectionManager(fi, channelsPerGroup, gogLabels, groupsPerGog, MusicCuesMediator.Instance);
                // Every GOG starts collapsed; the list is rebuilt with the manager so its length
                // always matches GroupsPerGog.
                GogsCollapsed = new List<bool>();
                for (int i = 0; i < FineTuningSelectionManager.GroupsPerGog.Count; i++)
                {
                    GogsCollapsed.Add(true);
                }
                // Subscribing happens last, after the manager and GogsCollapsed are both ready, so
                // no SelectedChanged handler runs against a half-built state.
                FineTuningSelectionManager.SelectedChanged += FineTuningSelectionManager_SelectedChanged;
                FineTuningSelectionManager.AttachToEvents();
            }
            return recreated;
        }

        /// <summary>
        /// Returns how many channel columns each group holds, left to right; the entries always sum
        /// to the channel count, e.g. 10 channels on a non-PreKiev, non-music instrument give
        /// 2+2+2+1+2+1 = 10 across six groups.
        /// </summary>
        private List<int> GetChannelsPerGroup(int qtyChannels)
        {
            // PreKiev and Trillian firmware are checked first, so dedicated music is only
            // considered for the other firmware.
            if (IsPreKievInstrument())
            {
                switch (qtyChannels)
                {
                    case 4: return new List<int> { 2, 2 };
                    case 6: return new List<int> { 3, 3 };
                    case 8: return new List<int> { 4, 2, 2 };
                    case 12: return new List<int> { 4, 4, 4 };
                    case 16: return new List<int> { 4, 4, 8 };
                    // Any other channel count throws, which stops the selection manager from being
                    // built for it.
                    default: throw new Exception();
                }
            }
            else if (IsDedicatedMusic)
            {
                switch (qtyChannels)
                {
                    // Dedicated music always yields three groups, e.g. 20 channels give 2, 8 and
                    // 10 columns.
                    case 16: return new List<int> { 2, 8, 6 };
                    case 20: return new List<int> { 2, 8, 10 };
                    case 24: return new List<int> { 2, 8, 14 };
                    default: throw new Exception();
                }
            }
            else
            {
                // Group counts here pair with GetGroupsPerGOG: 16 channels give eight groups,
                // which the four-entry GOG list covers two at a time.
                switch (qtyChannels)
                {
                    case 10: return new List<int> { 2, 2, 2, 1, 2, 1 };
                    case 12: return new List<int> { 2, 2, 3, 2, 2, 1 };
                    case 16: return new List<int> { 2, 2, 3, 3, 2, 1, 2, 1 };
                    case 20: return new List<int> { 2, 2, 3, 3, 3, 4, 2, 1 };
                    case 24: return new List<int> { 2, 2, 3, 3, 3, 4, 3, 4 };
                    default: throw new Exception();
                }
            }
        }

        /// <summary>
        /// Returns how many groups each GOG contains; the entries must sum to the number of groups
        /// from GetChannelsPerGroup, e.g. 12 non-PreKiev channels give six groups and three GOGs of
        /// two.
        /// </summary>
        private List<int> GetGroupsPerGOG(int qtyChannels)
        {
            if (IsPreKievInstrument())
            {
                switch (qtyChannels)
                {
                    case 4:
                    case 6:
                        // Two GOGs of one group each, matching the two low/high labels
                        // GetGogLabels returns for 4 or 6 channels.
                        return new List<int> { 1, 1 };
                    case 8:
                    case 12:
                    case 16:
                        return new List<int> { 1, 1, 1 };
                    default:
                        throw new Exception();
                }
            }
            else if (IsDedicatedMusic)
            {
                // Dedicated music returns three single-group GOGs without checking the channel
                // count, because GetChannelsPerGroup has already thrown for an unsupported count.
                return new List<int> { 1, 1, 1 };
            }
            else
            {
                switch (qtyChannels)
                {
                    case 10:
                    case 12:
                        return new List<int> { 2, 2, 2};
                    case 16:
                    case 20:
                    case 24:
                        return new List<int> { 2, 2, 2, 2 };
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// True only for PreKiev or Trillian firmware on the instrument chosen by
        /// GetACurrentFittingInstrument.
        /// </summary>
        internal bool IsPreKievInstrument()
        {
            Firmware fw = GetACurrentFittingInstrument().Instrument.Definition.AudiologyInstrumentConfig.Firmware;
            return fw == Firmware.PreKiev || fw == Firmware.Trillian;
        }

        /// <summary>
        /// Returns one translated heading per GOG, so the list length must equal the
        /// GetGroupsPerGOG length for the same channel count, e.g. 16 non-PreKiev channels give
        /// four headings for four GOGs.
        /// </summary>
        private List<string> GetGogLabels(int qtyChannels)
        {
            switch (qtyChannels)
            {
                case 4:
                case 6:  
                    return new List<string> { UITranslator.GetString(InspireStringKeys.FineTuningLowGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningHighGroupHeading) };
                case 8:
                case 10:    
                case 12:
                    return new List<string> { UITranslator.GetString(InspireStringKeys.FineTuningLowGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningMidGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningHighGroupHeading) };
                case 16: 
                case 20:
                case 24:
                    // For 16 to 24 channels the heading set depends on the instrument kind:
                    // PreKiev gets three plain headings, dedicated music gets three music headings
                    // and the rest get four.
                    if (IsPreKievInstrument())
                        return new List<string> { UITranslator.GetString(InspireStringKeys.FineTuningLowGroupHeading),
                                                  UITranslator.GetString(InspireStringKeys.FineTuningMidGroupHeading),
                                                  UITranslator.GetString(InspireStringKeys.FineTuningHighGroupHeading) };
                    if (IsDedicatedMusic)
                        return new List<string> { UITranslator.GetString(InspireStringKeys.FineTuningMoreLowGroupHeading),
                                                  UITranslator.GetString(InspireStringKeys.FineTuningMusicLowGroupHeading),
                                                  UITranslator.GetString(InspireStringKeys.FineTuningMidHighGroupHeading) };
                    return new List<string> { UITranslator.GetString(InspireStringKeys.FineTuningLowGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningMidGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningHighGroupHeading),
                                              UITranslator.GetString(InspireStringKeys.FineTuningMoreHighGroupHeading)
                                             };
                default: throw new Exception();
            }
        }
        /// <summary>
        /// A side switch redraws the graph highlights for the new side and clears graph selections,
        /// then has the table view model re-announce its row selection properties.
        /// </summary>
        void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            UpdateCurvesWithCurrentHighlightRanges(true);
            if (DualCompressionFittingViewModel != null)
            {
                DualCompressionFittingViewModel.FireEventsForRowsSelectedProperties();
            }
        }

        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        /// <summary>
        /// Pushes the selection manager's state to the graph as highlight ranges and hovered and
        /// weak-selected indices, and optionally clears the graph's own selections for the table's
        /// adjustments.
        /// </summary>
        private void UpdateCurvesWithCurrentHighlightRanges(bool clearAllSelections)
        {
            // If any level is already mid-update, the whole refresh is skipped so a graph event
            // raised during an update cannot start a nested refresh.
            if (SelectionInProgressRefCountMap[CurveInputLevel.Soft] > 0 ||
                SelectionInProgressRefCountMap[CurveInputLevel.Medium] > 0 ||
                SelectionInProgressRefCountMap[CurveInputLevel.Medium] > 0 ||
                SelectionInProgressRefCountMap[CurveInputLevel.Loud] > 0)
            {
                return;
            }
            // Every level is bumped so mediator_SelectedAdjustmentsChanged ignores any mediator
            // update raised while the graph is being set below.
            SelectionInProgressRefCountMap[CurveInputLevel.Soft]++;
            SelectionInProgressRefCountMap[CurveInputLevel.Medium]++;
            SelectionInProgressRefCountMap[CurveInputLevel.Medium]++;
            SelectionInProgressRefCountMap[CurveInputLevel.Loud]++;

            Dictionary<CurveInputLevel, List<FrequencyHighlightRange>> highlightRanges;
            Dictionary<string, List<int>> selectedIndices;
            Dictionary<string, List<int>> hoveredIndices; 
            Dictionary<string, List<int>> weakSelectedIndices;
            GetCurrentHighlightRangesAndSelectedIndices(out highlightRanges, out selectedIndices, out hoveredIndices, out weakSelectedIndices);

            if (_visualCuesMediatorService.ShowingMulticurve)
            {
                _visualCuesMediatorService.SetFullyHighlightedCurves(CurveInputLevel.None);

                // With several curves on one graph, the level with the most selected ranges is
                // merged with the first other non-empty level, e.g. three soft ranges and one loud
                // range give four, sorted by MinFrequency before drawing.
                List<FrequencyHighlightRange> mostRanges = highlightRanges.Values.OrderByDescending(list => list.Count).FirstOrDefault();
                List<FrequencyHighlightRange> smallerList = highlightRanges.Values.FirstOrDefault(list => list.Count > 0 && list != mostRanges);
                if (smallerList != null)
                    mostRanges = mostRanges.Union(smallerList).ToList();
                
                _visualCuesMediatorService.HighlightMulticurveFrequencyRanges(mostRanges.OrderBy(list => (list.MinFrequency)).ToList());
            }
            else
            {
                // On a standard graph each level's ranges go to its own curve, and hovered and
                // weak-selected indices are set per adjustment name for the current side.
                foreach (var kvp in highlightRanges)
                {
                    _visualCuesMediatorService.HighlightStandardCurveFrequencyRanges(kvp.Key, kvp.Value);
                }

                foreach (var key in hoveredIndices)
                {
                    _visualCuesMediatorService.SetHoveredAdjustmentIndices(key.Key, CurrentSide, key.Value);
                }

                foreach (var key in weakSelectedIndices)
                {
                    _visualCuesMediatorService.SetWeakSelectedAdjustmentIndices(key.Key, CurrentSide, key.Value);
                }
            }

            if (clearAllSelections)
            {                
                //We need to clear off the selections on the
                //graph, but only on the adjustments that are involved in the fine tuning selection manager.
                //Because these are basically fake adjustments that the user doesn't know about.
                //So none of the other adjustments should have selections remaining.

                List<int> allFalses = new List<int>();
                foreach (var adjName in selectedIndices.Keys)
                {
                    // An empty index list is passed for each table adjustment, leaving none of its
                    // indices selected on the graph.
                    _visualCuesMediatorService.SetSelectedAdjustmentIndices(adjName, SupportedSide, Side.None, allFalses, false, false);
                }
            }
            // Counts are decremented in the same amounts they were incremented, returning each
            // level to its earlier value.
            SelectionInProgressRefCountMap[CurveInputLevel.Soft]--;
            SelectionInProgressRefCountMap[CurveInputLevel.Medium]--;
            SelectionInProgressRefCountMap[CurveInputLevel.Medium]--;
            SelectionInProgressRefCountMap[CurveInputLevel.Loud]--;
        }
        /// <summary>
        /// Table selection changed: a hover-only change refreshes highlights without clearing graph
        /// selections and leaves tooltips alone; any other change clears them and updates the
        /// up/down tooltips.
        /// </summary>
        private void FineTuningSelectionManager_SelectedChanged()
        {
            bool clearAllSelections = !FineTuningSelectionManager.HoverSelectionChangesOnlyFlag;
            UpdateCurvesWithCurrentHighlightRanges(clearAllSelections);
            if (DualCompressionFittingViewModel != null)
            {
                DualCompressionFittingViewModel.FireEventsForRowsSelectedProperties();
            }

            if (!FineTuningSelectionManager.HoverSelectionChangesOnlyFlag && UpDownBinauralVM != null)
            {
                // Each child adjustment is checked separately because any of the left, right or
                // binaural view models can be absent or of another type.
                UpDownAdjustmentViewModel lvm = UpDownBinauralVM.LeftAdjustment as UpDownAdjustmentViewModel;
                if (lvm != null) lvm.UpdateTooltips();
                UpDownAdjustmentViewModel rvm = UpDownBinauralVM.RightAdjustment as UpDownAdjustmentViewModel;
                if (rvm != null) rvm.UpdateTooltips();
                LeftRightCombinedUpDownAdjustmentViewModel bvm = UpDownBinauralVM.BinauralAdjustment as LeftRightCombinedUpDownAdjustmentViewModel;
                if (bvm != null) bvm.UpdateTooltips();
            }
        }

        /// <summary>
        /// Graph selection changed: copies the selected indices for one input level from the graph
        /// into the matching row of table cells, then redraws that level's highlights.
        /// </summary>
        private void mediator_SelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
        {
            // With binaurally incompatible instruments, updates coming from a side other than the
            // one shown are ignored so one side's selection does not land in the other side's
            // table.
            if (ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible && e.SetFromSide != CurrentSide)
            {
                return;
            }
            CurveInputLevel curveInputLevel = e.CurveInputLevel;
            // A level already being updated, by this handler or by a table-driven refresh, is
            // skipped to break the feedback loop.
            if (SelectionInProgressRefCountMap[curveInputLevel] > 0)
            {
                return;
            }
            SelectionInProgressRefCountMap[curveInputLevel]++;
            // When both sides are shown, the right side's selection is taken as the source.
            var graphSide = CurrentSide == Side.Both ? Side.Right : CurrentSide;
            //'channelSelectIdxs' are the selected indexes in the Adj selected in aural
            List<int> channelSelectIdxs = e.SelectedIndices[graphSide];
            // Every GOG that holds a selected channel is expanded so the newly selected cells are
            // visible.
            foreach (int i in channelSelectIdxs)
            {
                ExpandChannelGroup(i);
            }

            // SelectedChanged is held back while cells are rewritten one by one, so the table
            // refresh is not triggered once per cell.
            FineTuningSelectionManager.SuppressSelectedChangedEvent();

            //we want to set the sel status of the appropriate row(s) of the matrix, using the 'row' from the Adj and everything from aural
            List<CellSelectionInfo> FTMcellSelectionList = FineTuningSelectionManager.GetAllCellSelectionInfosForInputLevel(curveInputLevel);
            int idx = 0;
            foreach (var FMTcellSelect in FTMcellSelectionList)
            {
                // A cell's position in the level's list is treated as its channel index, e.g.
                // graph indices {1, 3} select the second and fourth cells and deselect all others.
                FMTcellSelect.Selected = channelSelectIdxs.Contains(idx);
                idx++;
            }
            FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);

            var adjName = ConvertCILToAdjustmentName(curveInputLevel);

            Dictionary<CurveInputLevel, List<FrequencyHighlightRange>> highlightRanges;
            Dictionary<string, List<int>> selectedIndices; 
            Dictionary<string, List<int>> hoveredIndices; 
            Dictionary<string, List<int>> weakSelectedIndices; 
            GetCurrentHighlightRangesAndSelectedIndices(out highlightRanges, out selectedIndices, out hoveredIndices, out weakSelectedIndices);
            if(_visualCuesMediatorService.ShowingMulticurve)
            {
                _visualCuesMediatorService.SetFullyHighlightedCurves(CurveInputLevel.None);
                // Only the level that changed is redrawn here, unlike the merged multicurve
                // drawing in UpdateCurvesWithCurrentHighlightRanges.
                _visualCuesMediatorService.HighlightMulticurveFrequencyRanges(highlightRanges[curveInputLevel]);
            }
            else
            {
                _visualCuesMediatorService.HighlightStandardCurveFrequencyRanges(curveInputLevel, highlightRanges[curveInputLevel]);
            }
            _visualCuesMediatorService.ClearSelectionWhenGraphLosesFocus(adjName, false);

            // The level is released before the table view model recalculates the up/down button's
            // selected cells.
            SelectionInProgressRefCountMap[curveInputLevel]--;
            DualCompressionFittingViewModel.RecalcSelectedCellsForUpDownButton();
        }

        /// <summary>
        /// Parallel lookup lists: the adjustment name at a position belongs with the curve input
        /// level at the same position in _curveInputLevels, and both conversions rely on that
        /// pairing.
        /// </summary>
        static readonly List<string> _adjustmentNamesForEachInputLevel = new List<string>() { "GSoft", "Band", "GLoud", "MaxOutput" };
        static readonly List<CurveInputLevel> _curveInputLevels = new List<CurveInputLevel>() { CurveInputLevel.Soft, CurveInputLevel.Medium, CurveInputLevel.Medium, CurveInputLevel.Loud };
        /// <summary>
        /// Returns the level at the position of the first name equal to adjName; a name not in the
        /// list throws.
        /// </summary>
        static private CurveInputLevel ConvertAdjustmentNameToCIL(string adjName)
        {
            int i = 0;
            foreach (var adjInputLevel in _adjustmentNamesForEachInputLevel)
            {
                if (adjName == adjInputLevel)
                {
                    return _curveInputLevels[i];
                }
                i++;
            }
            throw new Exception();
        }
        /// <summary>
        /// Returns the name at the position of the first level equal to cil, so where a level
        /// appears twice only its first position is ever returned; a level not in the list throws.
        /// </summary>
        static private string ConvertCILToAdjustmentName(CurveInputLevel cil)
        {
            int i = 0;
            foreach (var crvInLevel in _curveInputLevels)
            {
                if (crvInLevel == cil)
                {
                    return _adjustmentNamesForEachInputLevel[i];
                }
                i++;
            }
            throw new Exception();
        }

        /// <summary>
        /// Builds fresh per-level highlight ranges and per-adjustment selected, hovered and
        /// weak-selected index lists from the selection manager's soft, average, loud and
        /// max-output cell rows, taken in that order.
        /// </summary>
        private void GetCurrentHighlightRangesAndSelectedIndices(out Dictionary<CurveInputLevel, List<FrequencyHighlightRange>> highlightRanges, out Dictionary<string, List<int>> selectedIndices, out Dictionary<string, List<int>> hoveredIndices, out Dictionary<string, List<int>> weakSelectedIndices)
        {
            highlightRanges = new Dictionary<CurveInputLevel, List<FrequencyHighlightRange>>();
            selectedIndices = new Dictionary<string, List<int>>();
            hoveredIndices = new Dictionary<string, List<int>>();
            weakSelectedIndices = new Dictionary<string, List<int>>();

            List<List<CellSelectionInfo>> cellSelectionInfoList = new List<List<CellSelectionInfo>> { FineTuningSelectionManager.SoftCellSelectionInfoList, 
                FineTuningSelectionManager.AverageCellSelectionInfoList, 
                FineTuningSelectionManager.LoudCellSelectionInfoList,
                FineTuningSelectionManager.MaxOutputCellSelectionInfoList }; 
            // This list is filled by nothing below; the ranges are written into the dictionary
            // entries instead.
            List<List<FrequencyHighlightRange>> highlightRangesList = new List<List<FrequencyHighlightRange>> { new List<FrequencyHighlightRange>(),
                new List<FrequencyHighlightRange>(),
                new List<FrequencyHighlightRange>(),
                new List<FrequencyHighlightRange>() };

            // Row i of cellSelectionInfoList is paired with the level and adjustment name at
            // position i of the two static lists, so all three must keep the same order.
            for (int i = 0; i < _curveInputLevels.Count; i++)
            {
                var highlightRangeForCIL = new List<FrequencyHighlightRange>();
                highlightRanges.Add(_curveInputLevels[i], highlightRangeForCIL);
                var selectedIndicesForAdj = new List<int>();
                selectedIndices.Add(_adjustmentNamesForEachInputLevel[i], selectedIndicesForAdj);
                var hoveredIndicesForAdj = new List<int>();
                hoveredIndices.Add(_adjustmentNamesForEachInputLevel[i], hoveredIndicesForAdj);
                var weakSelectedIndicesForAdj = new List<int>();
                weakSelectedIndices.Add(_adjustmentNamesForEachInputLevel[i], weakSelectedIndicesForAdj);
                int idx = 0;
                // The soft row's length is used as the band count for every row, so all four rows
                // are expected to have that many cells.
                int numBands = cellSelectionInfoList[0].Count;

                for (int j = 0; j < numBands; j++)
                {
                    var cellSelectInfo = cellSelectionInfoList[i][j];
                    // The last band's highlight is stretched to 8000 Hz whatever its own upper
                    // frequency, e.g. a top band of 6000 to 7000 is drawn as 6000 to 8000.
                    int highRange = (j == numBands - 1) ? 8000 : cellSelectInfo.HighFrequency;
                    if (cellSelectInfo.Selected)
                    {
                        highlightRangeForCIL.Add(new FrequencyHighlightRange(cellSelectInfo.LowFrequency, highRange));
                    }
                    // A hard-selected cell counts both as selected and as weak-selected, while a
                    // cell that is only Selected adds a highlight range but no index.
                    if (cellSelectInfo.IsHardSelected())
                    {
                        selectedIndicesForAdj.Add(idx);
                        weakSelectedIndicesForAdj.Add(idx);
                    }
                    if (cellSelectInfo.HoverSelected)
                    {
                        hoveredIndicesForAdj.Add(idx);
                    }
                    idx++;
                }

            }
        }
        public FineTuningSelectionManager FineTuningSelectionManager { get; private set; }

        /// <summary>
        /// Expands the GOG holding the given channel if it is collapsed; the table view model and
        /// the AllGroupsCollapsed binding are only notified when that view model exists.
        /// </summary>
        private void ExpandChannelGroup(int idxChannel)
        {
            int gogIndex = GetGogIndexFromChannelIndex(idxChannel);
            if (GogsCollapsed[gogIndex])
            {
                GogsCollapsed[gogIndex] = false;
                if (DualCompressionFittingViewModel != null)
                {
                    DualCompressionFittingViewModel.UpdateChannelGroupsCollapsedState();
                    RaisePropertyChanged<bool>(() => AllGroupsCollapsed);
                }
            }
        }

        /// <summary>
        /// Each get returns a new command; it expands every GOG when all are collapsed and
        /// collapses all of them otherwise, e.g. [true, false, true] becomes all true.
        /// </summary>
        public DelegateCommand ExpandCollapseAllCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        bool allCollapsed = AllGroupsCollapsed;
                        for (int i = 0; i < GogsCollapsed.Count; i++)
                        {
                            GogsCollapsed[i] = !allCollapsed;
                        }
                        DualCompressionFittingViewModel.UpdateChannelGroupsCollapsedState();
                        RaisePropertyChanged<bool>(() => AllGroupsCollapsed);
                    });
            }
        }

        //Gets the index of the GOG from the index of the channel
        private int GetGogIndexFromChannelIndex(int idxChannel)
        {
            int currentTotColCount = 0;
            for (int idxGroup = 0; idxGroup < FineTuningSelectionManager.ColumnsPerGroup.Count; idxGroup++)
            {
                currentTotColCount += FineTuningSelectionManager.ColumnsPerGroup[idxGroup];
                if (idxChannel < currentTotColCount)
                {
                    int currentTotalgrpCount = 0;
                    for (int idxGOG = 0; idxGOG < FineTuningSelectionManager.GroupsPerGog.Count; idxGOG++)
                    {
                        currentTotalgrpCount += FineTuningSelectionManager.GroupsPerGog[idxGOG];
                        if (idxGroup < currentTotalgrpCount)
                        {
                            return idxGOG;
                        }
                    }
                    break;
                }
            }
            // Reached when the channel lies past the last column or its group past the last GOG.
            throw new Exception();
        }


        bool _crRowsVisible = false;
        /// <summary>
        /// Every assignment raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool CRRowsVisible
        {
            get { return _crRowsVisible;  }
            set
            {
                _crRowsVisible = value;
                RaisePropertyChanged<bool>(() => CRRowsVisible);
            }
        }

        /// <summary>
        /// Evaluated live on every read from the current instrument and current memory index, so
        /// callers raise its change event themselves after memory or side changes.
        /// </summary>
        public bool IsDedicatedMusic
        {
            get
            {
                return IsInstrumentSetToDedicatedMusic(GetACurrentFittingInstrument());
            }
        }

        /// <summary>
        /// True only when both sides are fitted, the view is not showing the right side alone, and
        /// exactly one of the two instruments is in dedicated music.
        /// </summary>
        public bool RightHasDedicatedMusicConflict
        {
            get
            {
                return SupportedSide == Side.Both &&
                        CurrentSide != Side.Right &&
                        IsInstrumentSetToDedicatedMusic(_RightFI) != IsInstrumentSetToDedicatedMusic(_LeftFI);
            }
        }

        /// <summary>
        /// Mirror of the right-side check: true when both sides are fitted, the view is not showing
        /// the left side alone, and the two sides' music settings differ.
        /// </summary>
        public bool LeftHasDedicatedMusicConflict
        {
            get
            {
                return SupportedSide == Side.Both && 
                       CurrentSide != Side.Left && 
                       IsInstrumentSetToDedicatedMusic(_RightFI) != IsInstrumentSetToDedicatedMusic(_LeftFI);
            }
        }

        /// <summary>
        /// Requires both that the instrument definition supports memory environments and that its
        /// memory at the current index is set to DedicatedMusic; an instrument without the feature
        /// counts as non-music.
        /// </summary>
        private bool IsInstrumentSetToDedicatedMusic(FittingInstrument fi)
        {
            return (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HearingInstrumentMemoryEnvironment) &&
                fi.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex).MemoryEnvironment == MemoryEnvironment.DedicatedMusic);
        }

        private FineTuningMemoryType GetMemoryType()
        {
            return IsDedicatedMusic ? FineTuningMemoryType.Music : FineTuningMemoryType.NonMusic;
        }

        /// <summary>
        /// Always reads false in dedicated music, whatever was last stored, while the stored value
        /// is kept for when the memory switches back.
        /// </summary>
        public bool MPORowVisible 
        {
            get
            {
                if (IsDedicatedMusic)
                {
                    return false;
                }
                return _mpoRowVisible;
            }
            set
            {
                _mpoRowVisible = value;
                RaisePropertyChanged<bool>(() => MPORowVisible);
                // Hiding the row also deselects its max-output cells, so no hidden cell stays
                // selected in the table.
                if(!_mpoRowVisible && DualCompressionFittingViewModel != null)
                {
                    DualCompressionFittingViewModel.DeselectMaxOutputCellsWhenRowGetsHidden();
                }
            }
        }
        bool _mpoRowVisible = true;

        /// <summary>
        /// The average row is shown exactly when the memory is not in dedicated music.
        /// </summary>
        public bool AverageRowVisible
        {
            get
            {
                return !IsDedicatedMusic;
            }
        }

        protected override void SetActive()
        {
            // When the manager was not rebuilt, its handlers must be re-attached here because
            // SetInactive detached them; a rebuilt manager was already attached during setup.
            if (!SetupSelectionManagerIfNeeded())
            {
                //A bit weird. Sometimes SetActive gets hit when the effective instrument doesn't change.
                //In that case we didn't hit the constructor, so we need to re do the selected changed hook up stuff that is done in the constructor
                FineTuningSelectionManager.SelectedChanged += FineTuningSelectionManager_SelectedChanged;
                FineTuningSelectionManager.AttachToEvents();
            }

            // The selection manager is ready before the base activation and before the handlers
            // below, which use it.
            base.SetActive();
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged; 
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            // Memory enable changes are watched on every memory of each fitted side, so the table
            // can update its enabled state.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                var fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    fi.Instrument.Memories.ForEach(mem => mem.EnabledChanged += OnMemoryEnabledChanged);
                }
            }
            ViewModelContext.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
            _visualCuesMediatorService.VisualCuesMediatorUpdated += mediator_SelectedAdjustmentsChanged;
            _targetUserPrefs.TargetLevelSoftChanged += TargetUserPrefsOnTargetLevelsChanged;
            _targetUserPrefs.TargetLevelMediumChanged += TargetUserPrefsOnTargetLevelsChanged;
            _targetUserPrefs.TargetLevelLoudChanged += TargetUserPrefsOnTargetLevelsChanged;
            // With binaurally incompatible instruments every cell is deselected, so no selection
            // from one side carries over to the other.
            if (ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible)
            {
                FineTuningSelectionManager.DeselectAllCells();
            }
            // Graph highlights are redrawn from the manager's current state and any stale graph
            // selections are cleared.
            UpdateCurvesWithCurrentHighlightRanges(true);
            LeftPaneController.IsCollapsible = true; // force it to manifest itself in an un-collapsed state.

            //This might have already been done on PropertyChanged for Memory environment change... but doing it again is generally needed for Table-Slider switching.
            FireAlwaysTrueFalsePropertyChangedEvents();

            // The computed music properties are re-raised because they are read live and may have
            // changed while the view was inactive.
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);
            RaisePropertyChanged<bool>(() => RightHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => LeftHasDedicatedMusicConflict);

            //for some reason the left/right boxes dont update on mem change or intrument change sometimes unless i do this.
            FireAllGroupsCollapsedEvent();
        }

        /// <summary>
        /// Detaches every handler SetActive attached, disposes the table view model and persists a
        /// preference before handing off to the base deactivation.
        /// </summary>
        protected override void SetInactive()
        {
            //disconnect from the OOGA BOOGA
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged; 
            FineTuningSelectionManager.SelectedChanged -= FineTuningSelectionManager_SelectedChanged;
            FineTuningSelectionManager.DetachFromEvents();
            ViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
            _visualCuesMediatorService.VisualCuesMediatorUpdated -= mediator_SelectedAdjustmentsChanged;
            _targetUserPrefs.TargetLevelSoftChanged -= TargetUserPrefsOnTargetLevelsChanged;
            _targetUserPrefs.TargetLevelMediumChanged -= TargetUserPrefsOnTargetLevelsChanged;
            _targetUserPrefs.TargetLevelLoudChanged -= TargetUserPrefsOnTargetLevelsChanged;
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                var fi = GetInstrument(side);
                if (fi.Instrument != null)
                {
                    fi.Instrument.Memories.ForEach(mem => mem.EnabledChanged -= OnMemoryEnabledChanged);
                }
            }
            // The table view model is disposed and cleared; RefreshAdjustmentViewModels builds a
            // fresh one only while the view is active.
            if (DualCompressionFittingViewModel != null)
            {
                DualCompressionFittingViewModel.Dispose();
                DualCompressionFittingViewModel = null;
            }

            // The hidden preference is set to false and pending preference updates are committed
            // straight away.
            _hiddenUserPrefs.DefaultFineTuningForOpal2TablesVsSliders = false;
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);

            //clear all music cues rows when leaving the tables screen; no other method of doing this so that music rows never appear on non music gap screens.
            MusicCuesMediator.Instance.ClearSelections();

            //rat poison, the 2 lines below probably arent needed, but without it, null exception sometimes, if the sides mismatch in mem index.
            _previousMemoryType = GetMemoryType();
            base.SetInactive();
        }

        /// <summary>
        /// A memory environment change may flip between music and non-music; when it does the
        /// manager is rebuilt and the adjustment view models are refreshed to use it, then every
        /// dependent visibility property is re-raised.
        /// </summary>
        void _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);
            // The refresh runs only on a rebuild, because the up/down adjustments and the table
            // view model hold a reference to the manager.
            if (SetupSelectionManagerIfNeeded())
            {
                RefreshAdjustmentViewModels();
            }
            RaisePropertyChanged<bool>(() => MPORowVisible);
            RaisePropertyChanged<bool>(() => CRRowsVisible);
            RaisePropertyChanged<bool>(() => RightHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => LeftHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);

            FireAllGroupsCollapsedEvent();
        }

        /// <summary>
        /// Occurs after a change of the current memory index
        /// </summary>
        void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);
            if (SetupSelectionManagerIfNeeded())
            {
                RefreshAdjustmentViewModels();
            }
            RaisePropertyChanged<bool>(() => MPORowVisible);
            RaisePropertyChanged<bool>(() => CRRowsVisible);
            RaisePropertyChanged<bool>(() => RightHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => LeftHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);

            FireAllGroupsCollapsedEvent();
        }
        /// <summary>
        /// Occurs after a change of the current side (does not occur if the side not changed)
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            // this is supposedly 'after' both FI objects get set, but it's really not. oh well.
            RaisePropertyChanged<bool>(() => RightHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => LeftHasDedicatedMusicConflict);
            RaisePropertyChanged<bool>(() => IsDedicatedMusic);
            if (SetupSelectionManagerIfNeeded())
            {
                RefreshAdjustmentViewModels();
            }
            base.OnSideChanged(e);
        }

        /// <summary>
        /// Forwards target level preference changes for soft, medium and loud to the table view
        /// model.
        /// </summary>
        void TargetUserPrefsOnTargetLevelsChanged()
        {
            DualCompressionFittingViewModel.OnTargetInputLevelsChanged();
        }

        /// <summary>
        /// Lets the table refresh its enabled state for each side when any memory's enabled flag
        /// changes.
        /// </summary>
        void OnMemoryEnabledChanged(object sender, EventArgs e)
        {
            if (DualCompressionFittingViewModel != null)
            {
                DualCompressionFittingViewModel.UpdateIsSideEnabled();
            }
        }

        /// <summary>
        /// Model data changes for the left side are pushed into the tables only when the change is
        /// not a memory switch, the table exists, the view is active and the left side is shown.
        /// </summary>
        protected override void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.leftFI_FittingDataChanged(sender, e);
            if (!e.currentMemoryChanged && DualCompressionFittingViewModel != null && IsActive && CurrentSide.IsSideIncluded(Side.Left))
            {
                DualCompressionFittingViewModel.UpdateTablesWithModelData(Side.Left);
            }
        }

        /// <summary>
        /// Right-side counterpart of the left handler, with the same four conditions.
        /// </summary>
        protected override void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.rightFI_FittingDataChanged(sender, e);
            if (!e.currentMemoryChanged && DualCompressionFittingViewModel != null && IsActive && CurrentSide.IsSideIncluded(Side.Right))
            {
                DualCompressionFittingViewModel.UpdateTablesWithModelData(Side.Right);
            }
        }

        /// <summary>
        /// Picks the up/down tooltip from the first hard-selected kind in this priority: any whole
        /// channel, then loud, average, soft and max-output cells; an empty string when nothing is
        /// hard-selected.
        /// </summary>
        private string updownTooltipProvider()
        {
            if (FineTuningSelectionManager.AllChannelSelectionInfos.Any(csi => csi.IsHardSelected()))
            {
                return UITranslator.GetString(InspireStringKeys.FineTuningTableTwoArrowTooltip);
            }
            if (FineTuningSelectionManager.LoudCellSelectionInfoList.Any(csi => csi.IsHardSelected()))
            {
                return UITranslator.GetString(InspireStringKeys.FineTuningTableLoudArrowTooltip);
            }
            if (FineTuningSelectionManager.AverageCellSelectionInfoList.Any(csi => csi.IsHardSelected()))
            {
                return UITranslator.GetString(InspireStringKeys.FineTuningTableAverageArrowTooltip);
            }
            if (FineTuningSelectionManager.SoftCellSelectionInfoList.Any(csi => csi.IsHardSelected()))
            {
                return UITranslator.GetString(InspireStringKeys.FineTuningTableSoftArrowTooltip);
            }
            if (FineTuningSelectionManager.MaxOutputCellSelectionInfoList.Any(csi => csi.IsHardSelected()))
            {
                return UITranslator.GetString(InspireStringKeys.FineTuningTableMaxArrowTooltip);
            }
            
            return "";
        }

        /// <summary>
        /// Rebuilds the up/down adjustment view models and the table view model around the current
        /// selection manager.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // The previous adjustments are unhooked, disposed and nulled before the refresh, so
            // GetUpDownAdjustment finds no old instance to dispose a second time.
            if (_mostRecentUpDownAdjustment_Left != null)
            {
                _mostRecentUpDownAdjustment_Left.Incremented -= _mostRecentUpDownAdjustment_Left_Incremented;
                _mostRecentUpDownAdjustment_Left.Decremented -= _mostRecentUpDownAdjustment_Left_Decremented;
                _mostRecentUpDownAdjustment_Left.Dispose();
                _mostRecentUpDownAdjustment_Left = null;
            }
            if (_mostRecentUpDownAdjustment_Right != null)
            {
                _mostRecentUpDownAdjustment_Right.Incremented -= _mostRecentUpDownAdjustment_Right_Incremented;
                _mostRecentUpDownAdjustment_Right.Decremented -= _mostRecentUpDownAdjustment_Right_Decremented;
                _mostRecentUpDownAdjustment_Right.Dispose();        
                _mostRecentUpDownAdjustment_Right = null;
            }


            // RefreshAdjustmentViewModel calls GetUpDownAdjustment for each memory, which records
            // the new left and right adjustments and hooks their increment and decrement events.
            UpDownBinauralVM = RefreshAdjustmentViewModel(UpDownBinauralVM, GetUpDownAdjustment, updownTooltipProvider, true);

            if (UpDownBinauralVM != null)
            {
                // Preview changes on any child's increment or decrement command drive the graph
                // preview through OnPreviewableCommandPropertyChanged.
                foreach (var childVM in new IUpDownAdjustmentViewModel[] { UpDownBinauralVM.LeftAdjustment, UpDownBinauralVM.RightAdjustment, UpDownBinauralVM.BinauralAdjustment })
                {
                    if (childVM != null)
                    {
                        childVM.IncrementCommand.PropertyChanged += OnPreviewableCommandPropertyChanged;
                        childVM.DecrementCommand.PropertyChanged += OnPreviewableCommandPropertyChanged;
                    }
                }
            }

            if (DualCompressionFittingViewModel != null)
            {
                DualCompressionFittingViewModel.Dispose();
                DualCompressionFittingViewModel = null;
            }

            // A new table view model is built only while the view is active, then loaded with
            // model data, enabled state, collapsed groups and hidden rows before it is assigned,
            // so bindings see it already filled.
            if (IsActive)
            {
                DualCompressionFittingViewModel dc = new DualCompressionFittingViewModel(this, UpDownBinauralVM, FineTuningSelectionManager);

                dc.UpdateTablesWithModelData(dc.GetSupportedAndCompatibleSideFromCurrentSide());
                dc.UpdateIsSideEnabled();
                dc.UpdateChannelGroupsCollapsedState();
                dc.UpdateRowHiddenState();
                DualCompressionFittingViewModel = dc;
                DualCompressionFittingViewModel.RecalcSelectedCellsForUpDownButton();
            }
        }

        //Gets sent up to a parent style model when the left and right tables are on the same screen and the up/down buttons are concerned
        private void OnPreviewableCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCommandPreviewed")
            {
                // Every level is bumped without checking first, so mediator updates raised by the
                // calls below are ignored by mediator_SelectedAdjustmentsChanged.
                SelectionInProgressRefCountMap[CurveInputLevel.Soft]++;
                SelectionInProgressRefCountMap[CurveInputLevel.Medium]++;
                SelectionInProgressRefCountMap[CurveInputLevel.Medium]++;
                SelectionInProgressRefCountMap[CurveInputLevel.Loud]++;
                PreviewableCommand previewedUpDownCommand = (PreviewableCommand)sender;
                // The side follows whichever command raised the event, checked right, left and
                // then binaural, and any decrement command turns isIncrement off, e.g. the
                // binaural decrement yields Side.Both and false.
                Side sideToSetTable = Side.Left;
                bool isIncrement = true;
                if (UpDownBinauralVM.RightAdjustment != null)
                {
                    if (previewedUpDownCommand == UpDownBinauralVM.RightAdjustment.IncrementCommand ||
                        previewedUpDownCommand == UpDownBinauralVM.RightAdjustment.DecrementCommand)
                    {
                        sideToSetTable = Side.Right;
                    }
                    if (previewedUpDownCommand == UpDownBinauralVM.RightAdjustment.DecrementCommand)
                    {
                        isIncrement = false;
                    }
                }
                if (UpDownBinauralVM.LeftAdjustment != null)
                {
                    if (previewedUpDownCommand == UpDownBinauralVM.LeftAdjustment.IncrementCommand ||
                        previewedUpDownCommand == UpDownBinauralVM.LeftAdjustment.DecrementCommand)
                    {
                        sideToSetTable = Side.Left;
                    }
                    if (previewedUpDownCommand == UpDownBinauralVM.LeftAdjustment.DecrementCommand)
                    {
                        isIncrement = false;
                    }
                }
                if (UpDownBinauralVM.BinauralAdjustment != null)
                {
                    if (previewedUpDownCommand == UpDownBinauralVM.BinauralAdjustment.IncrementCommand ||
                        previewedUpDownCommand == UpDownBinauralVM.BinauralAdjustment.DecrementCommand)
                    {
                        sideToSetTable = Side.Both;
                    }
                    if (previewedUpDownCommand == UpDownBinauralVM.BinauralAdjustment.DecrementCommand)
                    {
                        isIncrement = false;
                    }
                }

                Dictionary<CurveInputLevel, List<FrequencyHighlightRange>> highlightRanges;
                Dictionary<string, List<int>> selectedIndices;
                Dictionary<string, List<int>> hoveredIndices;
                Dictionary<string, List<int>> weakSelectedIndices;

                List<int> nothingList = new List<int>();
                GetCurrentHighlightRangesAndSelectedIndices(out highlightRanges, out selectedIndices, out hoveredIndices, out weakSelectedIndices);

               // Arrows are shown only when no whole channel is selected.
               bool showArrows = FineTuningSelectionManager.AllChannelSelectionInfos.FirstOrDefault(chanSI => chanSI.Selected) == null;

               foreach (var entry in selectedIndices)
               {
                   // Selected and hovered indices are sent only while the command is previewed;
                   // otherwise empty lists clear them.
                   _visualCuesMediatorService.SetSelectedAdjustmentIndices(entry.Key, sideToSetTable, Side.None, previewedUpDownCommand.IsCommandPreviewed ? entry.Value : nothingList, showArrows ? isIncrement : false, showArrows ? !isIncrement : false);
               }

               foreach (var entry in hoveredIndices)
               {
                   _visualCuesMediatorService.SetHoveredAdjustmentIndices(entry.Key, sideToSetTable, Side.None, previewedUpDownCommand.IsCommandPreviewed ? entry.Value : nothingList);
               }

               foreach (var entry in weakSelectedIndices)
               {
                   // Weak-selected indices are always sent, whether or not a preview is active.
                   _visualCuesMediatorService.SetWeakSelectedAdjustmentIndices(entry.Key, sideToSetTable, Side.None, entry.Value);
               }

                // Releases the counts taken at the start of the preview.
                SelectionInProgressRefCountMap[CurveInputLevel.Soft]--;
                SelectionInProgressRefCountMap[CurveInputLevel.Medium]--;
                SelectionInProgressRefCountMap[CurveInputLevel.Medium]--;
                SelectionInProgressRefCountMap[CurveInputLevel.Loud]--;
            }
        }

        private DualCompressionFittingViewModel _dualCompressionFittingViewModel;
        public DualCompressionFittingViewModel DualCompressionFittingViewModel
        {
            get { return _dualCompressionFittingViewModel; }
            set
            {
                _dualCompressionFittingViewModel = value;
                RaisePropertyChanged<DualCompressionFittingViewModel>(() => DualCompressionFittingViewModel);
            }
        }

        private UpDownBinauralAdjustmentViewModel _upDownBinauralVM;
        public UpDownBinauralAdjustmentViewModel UpDownBinauralVM
        {
            get { return _upDownBinauralVM; }
            set
            {
                _upDownBinauralVM = value;
                RaisePropertyChanged<UpDownBinauralAdjustmentViewModel>(() => UpDownBinauralVM);
            }
        }

        /// <summary>
        /// Returns an implementation of IUpDownAdjustment that handles all the logic for this Table view. Called from RefreshAdjustmentViewModel
        /// </summary>
        private IUpDownAdjustment GetUpDownAdjustment(IMemory mem)
        {
            var upDownAdjustment = new TableMultiUpDownAdjustment(FineTuningSelectionManager, mem);

            if (MemBelongsToSide(mem, Side.Left))
            {
                if (_mostRecentUpDownAdjustment_Left != null)
                {
                    _mostRecentUpDownAdjustment_Left.Incremented -= _mostRecentUpDownAdjustment_Left_Incremented;
                    _mostRecentUpDownAdjustment_Left.Decremented -= _mostRecentUpDownAdjustment_Left_Decremented;
                    _mostRecentUpDownAdjustment_Left.Dispose();
                }

                _mostRecentUpDownAdjustment_Left = upDownAdjustment;
                _mostRecentUpDownAdjustment_Left.Incremented += _mostRecentUpDownAdjustment_Left_Incremented;
                _mostRecentUpDownAdjustment_Left.Decremented += _mostRecentUpDownAdjustment_Left_Decremented;
            }

            // A memory is tested against both sides independently, so a memory found in both
            // instruments would be stored for both.
            if (MemBelongsToSide(mem, Side.Right))
            {
                if (_mostRecentUpDownAdjustment_Right != null)
                {
                    _mostRecentUpDownAdjustment_Right.Incremented -= _mostRecentUpDownAdjustment_Right_Incremented;
                    _mostRecentUpDownAdjustment_Right.Decremented -= _mostRecentUpDownAdjustment_Right_Decremented;
                    _mostRecentUpDownAdjustment_Right.Dispose();
                }

                _mostRecentUpDownAdjustment_Right = upDownAdjustment;
                _mostRecentUpDownAdjustment_Right.Incremented += _mostRecentUpDownAdjustment_Right_Incremented;
                _mostRecentUpDownAdjustment_Right.Decremented += _mostRecentUpDownAdjustment_Right_Decremented;
            }

            return upDownAdjustment;
        }

        /// <summary>
        /// Latest up/down adjustment per side, kept so its Incremented and Decremented handlers can
        /// be detached and it can be disposed when replaced.
        /// </summary>
        private TableMultiUpDownAdjustment _mostRecentUpDownAdjustment_Left = null;
        private TableMultiUpDownAdjustment _mostRecentUpDownAdjustment_Right = null;

        void _mostRecentUpDownAdjustment_Right_Incremented(object sender, EventArgs e)
        {
            TrackIncrementDecrement(true, Side.Right);
        }

        void _mostRecentUpDownAdjustment_Left_Incremented(object sender, EventArgs e)
        {
            TrackIncrementDecrement(true, Side.Left);
        }

        void _mostRecentUpDownAdjustment_Right_Decremented(object sender, EventArgs e)
        {
            TrackIncrementDecrement(false, Side.Right);
        }

        void _mostRecentUpDownAdjustment_Left_Decremented(object sender, EventArgs e)
        {
            TrackIncrementDecrement(false, Side.Left);
        }

        /// <summary>
        /// False when the side has no fitting instrument or no instrument attached, so a missing
        /// side never claims a memory.
        /// </summary>
        private bool MemBelongsToSide(IMemory memory, Side side)
        {
            FittingInstrument fi = GetInstrument(side);
            return fi != null && fi.Instrument != null && fi.Instrument.Memories.Contains(memory);
        }

        DelegateCommand _navToSlidersCommand;
        public DelegateCommand NavToSlidersCommand
        {
            get
            {
                // Created once on first use and then reused; it records the mode toggle before
                // navigating to the slider fine-tuning screen.
                return _navToSlidersCommand ?? (_navToSlidersCommand = new DelegateCommand((obj) =>
                {
                    TrackData.TrackFineTuningModeToggle(false);
                    NavCommands.NavigateToFineTuning.Execute(null);
                }));
            }
        }

        DelegateCommand _navToQuickFitCommand;
        public DelegateCommand NavToQuickFitCommand
        {
            get
            {
                // Created once on first use; it records the quick-fit toggle before navigating.
                return _navToQuickFitCommand ?? (_navToQuickFitCommand = new DelegateCommand((obj) =>
                {
                    TrackData.TrackQuickFitFTToggle(true);
                    NavCommands.NavigateToQuickFit.Execute(null);
                }));
            }
        }

        /// <summary>
        /// Because the Table view has a different look for the Dedicated Music MemoryEnvironment, we use these flags to trigger it.
        /// True means "Audio/Control" (Important Sounds)
        /// False means "Music"
        /// This is cleaner than sending in an AlwaysTrueConverter and an AlwaysFalseConverter to a MultiBinding/StyleTrigger... somehow
        /// It's infinitely more clean than ...doing that, but with TemplateTriggers... ha... yeah right... multiple damned custom controls, ha...
        /// </summary>
        public bool AlwaysTrue
        {
            get { return true; }
        }

        /// <summary>
        /// Because the Table view has a different look for the Dedicated Music MemoryEnvironment, we use these flags to trigger it.
        /// True means "Audio/Control" (Important Sounds)
        /// False means "Music"
        /// This is cleaner than sending in an AlwaysTrueConverter and an AlwaysFalseConverter to a MultiBinding/StyleTrigger... somehow
        /// It's infinitely more clean than ...doing that, but with TemplateTriggers... ha... yeah right... multiple damned custom controls, ha...
        /// </summary>
        public bool AlwaysFalse
        {
            get { return false; }
        }

        DelegateCommand _nullCommand;
        public DelegateCommand NullCommand
        {
            get
            {
                // Running the command only re-raises change notifications for AlwaysTrue and
                // AlwaysFalse, which makes bindings on them evaluate again.
                return _nullCommand ?? (_nullCommand = new DelegateCommand((obj) =>
                {
                    FireAlwaysTrueFalsePropertyChangedEvents();
                }));
            }
        }

        private void FireAlwaysTrueFalsePropertyChangedEvents()
        {
            RaisePropertyChanged<bool>(() => AlwaysFalse);
            RaisePropertyChanged<bool>(() => AlwaysTrue);
        }

        /// <summary>
        /// Builds a usage record for one up/down press: the direction, the side, and the first and
        /// last row and column of the selection, then hands it to TrackData.
        /// </summary>
        private void TrackIncrementDecrement(bool increment, Side side)
        {
            FineTuningTableData ftData = new FineTuningTableData();
            ftData.Side = (int)side;
            ftData.ChangeDirection = increment ? "Increase" : "Decrease";
            bool atLeastOneSelected = FineTuningSelectionManager.AllChannelSelectionInfos.Any(chanSI => chanSI.Selected);
            // Both and Right read the right instrument's current memory, and Left reads the left
            // one.
            IMemory currentMemory = (side == Side.Both || side == Side.Right ? ViewModelContext.RightInstrument : ViewModelContext.LeftInstrument).CurrentMemory;
            int qtyChannels = currentMemory.Channels.Count;
            bool first = false;
            //Setup Collapsable Channel Group Matching Code
            int currentGrouping = 0;
            int currentGOG = 0;
            // Group and GOG positions are advanced as the channel index crosses each running
            // column total, e.g. columns {2,2,2,1,2,1} and GOGs {2,2,2} put channel 4 in group 2
            // and GOG 1.
            int currentTotnumcol = FineTuningSelectionManager.ColumnsPerGroup[0];
            int currentTotalgrpCount = FineTuningSelectionManager.GroupsPerGog[0];
            for (int iChannelIndex = 0; iChannelIndex < qtyChannels; iChannelIndex++)
            {
                if (iChannelIndex == currentTotnumcol)
                {
                    currentGrouping++;
                    currentTotnumcol += FineTuningSelectionManager.ColumnsPerGroup[currentGrouping];
                    if (currentGrouping == currentTotalgrpCount)
                    {
                        currentGOG++;
                        currentTotalgrpCount += FineTuningSelectionManager.GroupsPerGog[currentGOG];
                    }
                }
                Zenrovio.Hia.Audiology.Instrument.IChannel channel = currentMemory.Channels[iChannelIndex];
                Band band = currentMemory.Bands[iChannelIndex];

                ChannelSelectionInfo chanSI = FineTuningSelectionManager.AllChannelSelectionInfos[iChannelIndex];

                // When any whole channel is selected, only whole channels are recorded: rows span
                // the channel's first to last cell and columns span the first to last selected
                // channel.
                if (atLeastOneSelected)
                {
                    if (chanSI.Selected)
                    {
                        //This channel is included in the set of all selected, so calc it.
                        String currChannel = String.Empty;
                        //If the current group is collapsed and there is only one group we need to display the "All" in the headers
                        if (GogsCollapsed[currentGOG] && FineTuningSelectionManager.GroupsPerGog[currentGOG] == 1)
                        {
                            currChannel = FineTuningSelectionManager.GogHeaders[currentGOG];
                        }
                        else
                        {
                            // Frequencies are formatted with the invariant culture so records read
                            // the same under every UI locale.
                            currChannel = chanSI.CellSelectionInfos[0].CenterFrequency.ToString(CultureInfo.InvariantCulture);
                        }
                        if (!first)
                        {
                            ftData.MaxRow = chanSI.CellSelectionInfos[0].CurveInputLevel.ToString();
                            ftData.MinRow = chanSI.CellSelectionInfos[chanSI.CellSelectionInfos.Count - 1].CurveInputLevel.ToString();
                            ftData.MinCol = currChannel;
                            first = true;
                        }
                        ftData.MaxCol = currChannel;
                    }
                }
                else
                {
                    // Otherwise individual cells are recorded in channel order, so the first
                    // selected cell sets the minimum row and column and the last one sets the
                    // maximum.
                    foreach (var chanAuraSI in chanSI.CellSelectionInfos)
                    {
                        if (chanAuraSI.Selected)
                        {
                            //This channel is included in the set of all selected, so calc it.
                            String currChannel = String.Empty;
                            //If the current group is collapsed and there is only one group we need to display the "All" in the headers
                            if (GogsCollapsed[currentGOG] && FineTuningSelectionManager.GroupsPerGog[currentGOG] == 1)
                            {
                                currChannel = FineTuningSelectionManager.GogHeaders[currentGOG];
                            }
                            else
                            {
                                currChannel = chanAuraSI.CenterFrequency.ToString(CultureInfo.InvariantCulture);
                            }
                            String currRow = chanAuraSI.CurveInputLevel.ToString();
                            if (!first)
                            {
                                ftData.MinRow = currRow;
                                ftData.MinCol = currChannel;
                                first = true;
                            }
                            ftData.MaxRow = currRow;
                            ftData.MaxCol = currChannel;
                        }
                    }
                    //need to track the Max Output Info down here
                    if (FineTuningSelectionManager.MaxOutputCellSelectionInfoList[iChannelIndex].Selected)
                    {
                        //This channel is included in the set of all selected, so calc it.
                        String currChannel = String.Empty;
                        //If the current group is collapsed and there is only one group we need to display the "All" in the headers
                        if (GogsCollapsed[currentGOG] && FineTuningSelectionManager.GroupsPerGog[currentGOG] == 1)
                        {
                            currChannel = FineTuningSelectionManager.GogHeaders[currentGOG];
                        }
                        else
                        {
                            currChannel = channel.ModelCenterFrequency.ToString(CultureInfo.InvariantCulture);
                        }
                        if (!first)
                        {
                            ftData.MinRow = channel.Adjustments["MaxOutput"].Name;
                            ftData.MaxRow = ftData.MinRow;
                            ftData.MinCol = currChannel;
                            first = true;
                        }
                        ftData.MaxCol = currChannel;
                    }
                }
            }

            TrackData.TrackFineTuningTableData(ftData);
        }

        /// <summary>
        /// True when every GOG is collapsed; an empty list also counts as all collapsed.
        /// </summary>
        public bool AllGroupsCollapsed
        {
            get { return GogsCollapsed.All(b => b); }
        }

        /// <summary>
        /// Lets the table view model and this class re-announce AllGroupsCollapsed after collapse
        /// states change outside the property.
        /// </summary>
        internal void FireAllGroupsCollapsedEvent()
        {
            RaisePropertyChanged<bool>(() => AllGroupsCollapsed);
        }

        /// <summary>
        /// One flag per GOG, true meaning collapsed, in GOG order; it is replaced each time the
        /// selection manager is rebuilt.
        /// </summary>
        internal List<bool> GogsCollapsed;

    }
}
