/*
 * Builds and owns the selection model for the stimulus table, with one CellSelectionInfo per
 * stimulus band read from the instrument's current memory. Cells are split into
 * CellGroupSelectionInfos by ColumnsPerGroup. Each cell is also wrapped in a one-cell
 * ChannelSelectionInfo, and channels are collected into GroupSelectionInfos and then into gog
 * infos by GroupsPerGog. Every cell change funnels through its group into OnSelectedChanged.
 * Unless suppressed, that method notifies subscribers, pushes per-cell hard and hover-only flags
 * to the cues mediator, and fires the mediator events with source Table. Changes the mediator
 * reports from other sources clear all hard selections.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TinnitusSelectionManager : IDisposable
    {
        private ITinnitusCuesMediator _tinnitusCuesMediator;
        /// <summary>
        /// While true, OnSelectedChanged does nothing. Bulk operations set it so that many cell
        /// changes produce a single notification at the end.
        /// </summary>
        private bool _suppressSelectedChangedEvent;
        
        public List<CellGroupSelectionInfo> StimulusGroupsSelectionInfoList { get; private set; }
        public List<CellSelectionInfo> StimulusCellSelectionInfoList { get; private set; }

        public List<ChannelSelectionInfo> AllChannelSelectionInfos { get; set; }
        public List<GroupSelectionInfo> AllGroupSelectionInfos { get; set; }
        public List<GogSelectionInfo> AllGogSelectionInfos { get; set; }

        public List<string> GogHeaders { get; private set; }
        public List<int> GroupsPerGog { get; private set; }

        public List<int> ColumnsPerGroup { get; private set; }

        public TinnitusSelectionManager(FittingInstrument fi
            , List<int> columnsPerGroup
            , List<string> gogHeaders
            , List<int> groupsPerGOG
            , ITinnitusCuesMediator tinnitusCuesMediator)
        {
            _tinnitusCuesMediator = tinnitusCuesMediator;
            // Dispose removes this handler using a new delegate with the same target and method,
            // which delegate equality treats as the same handler.
            _tinnitusCuesMediator.SelectedIndexesChanged += new SelectionChangedHandler(_tinnitusCuesMediator_SelectedIndexesChanged);
            IMemory memory = fi.CurrentMemory;
            StimulusGroupsSelectionInfoList = new List<CellGroupSelectionInfo>();
            StimulusCellSelectionInfoList = new List<CellSelectionInfo>();
            this.ColumnsPerGroup = columnsPerGroup;
            this.GroupsPerGog = groupsPerGOG;
            this.GogHeaders = gogHeaders;
            var neuroStim = fi.Instrument.GetFeature<ITinnitusFeature>();
            var bandCount = neuroStim.BandCount;
            int index = 0;
            // Bands are read consecutively with one running index across all groups. Example:
            // ColumnsPerGroup [2,3] puts bands 0 and 1 in group 0 and bands 2 to 4 in group 1.
            for (int i = 0; i < ColumnsPerGroup.Count; i++)
            {
                var cfList = new List<int>();
                var lowList = new List<double>();
                var highList = new List<double>();
                for (int j = 0; j < ColumnsPerGroup[i]; j++)
                {
                    // All three values for a band come from the same memory index and band index.
                    cfList.Add(neuroStim.GetBandController(memory.MemoryIndex, index).StimulusDisplayFrequency);
                    lowList.Add(neuroStim.GetBandController(memory.MemoryIndex, index).StimulusLowFrequency);
                    highList.Add(neuroStim.GetBandController(memory.MemoryIndex, index).StimulusHighFrequency);
                    index++;
                }
                CellGroupSelectionInfo cgsl = new CellGroupSelectionInfo(cfList, lowList, highList);
                StimulusGroupsSelectionInfoList.Add(cgsl);
                // This flat list keeps band order, which defines the index order later sent to the
                // mediator.
                StimulusCellSelectionInfoList.AddRange(cgsl.CellSelectionInfos);
                // Only groups are subscribed. A single cell change reaches this manager through
                // its group's callback.
                cgsl.SelectedChanged += OnSelectedChanged;
            }
            AllChannelSelectionInfos = new List<ChannelSelectionInfo>();
            AllGroupSelectionInfos = new List<GroupSelectionInfo>();
            int groupCount = ColumnsPerGroup.Count;
            AllGogSelectionInfos = new List<GogSelectionInfo>();

            int currentGogIdx = 0;
            GogSelectionInfo gogSelectionInfo = new GogSelectionInfo(currentGogIdx);
            // Reset so that channel indices again run from 0 in band order, matching the cell
            // order.
            index = 0;
            for (int gIdx = 0; gIdx < groupCount; gIdx++)
            {
                var csis = new List<ChannelSelectionInfo>();
                for (int channelIdx = 0; channelIdx < ColumnsPerGroup[gIdx]; channelIdx++)
                {
                    var cells = new List<CellSelectionInfo>();
                    // Each channel wraps exactly one cell, the one at the same position in the
                    // same group.
                    cells.Add(StimulusGroupsSelectionInfoList[gIdx].CellSelectionInfos[channelIdx]);
                    var fr = cells[0].CenterFrequency;
                    var csi = new ChannelSelectionInfo(index, fr, cells);
                    index++;
                    AllChannelSelectionInfos.Add(csi);
                    csis.Add(csi);
                }
                var gsi = new GroupSelectionInfo(gIdx, csis);
                AllGroupSelectionInfos.Add(gsi);
                gogSelectionInfo.GroupSelectionInfos.Add(gsi);
                // A gog is closed once its group count reaches GroupsPerGog for the current gog.
                // Example: with GroupsPerGog [2,3] and 5 groups, groups 0 and 1 form the first gog
                // and groups 2 to 4 the second. A partly filled last gog, or groups beyond the sum
                // of GroupsPerGog, never reach AllGogSelectionInfos.
                if (currentGogIdx < GroupsPerGog.Count && gogSelectionInfo.GroupSelectionInfos.Count == GroupsPerGog[currentGogIdx])
                {
                    AllGogSelectionInfos.Add(gogSelectionInfo);
                    gogSelectionInfo = new GogSelectionInfo(currentGogIdx);
                    currentGogIdx++;
                }
            }
        }

        /// <summary>
        /// Hard-selects every cell in the given group and clears every other cell. An index outside
        /// the range clears all cells. This path is not suppressed, so each changed cell notifies
        /// separately.
        /// </summary>
        internal void SelectAllCellsInOneGroup(int selectedGroupIndex)
        {
            for (int i = 0; i < AllGroupSelectionInfos.Count; i++)
            {
                bool shouldSelect = i == selectedGroupIndex;
                AllGroupSelectionInfos[i].ChannelSelectionInfos.ForEach(band =>
                {
                    band.CellSelectionInfos.ForEach(child =>
                    {
                        child.Selected = shouldSelect;
                    });
                });
            }
        }

        private void _tinnitusCuesMediator_SelectedIndexesChanged(object sender, TinnitusSelectionChangedEventArgs e)
        {
            // Changes this manager published itself carry source Table and are ignored. Otherwise
            // the selection just sent would be cleared immediately.
            if (e.Source == TinnitusSelectionChangedSource.Table)
            {
                return;
            }
            // Only hard selections are cleared. Hover flags are left as they were.
            DeselectAllCells();
        }

        //Informational Helpers
        public List<CellSelectionInfo> GetAllCellSelectionInfosForGroup(int idxGroup)
        {
            // Group indices match AllGroupSelectionInfos because both lists were built in the same
            // group loop.
            return this.StimulusGroupsSelectionInfoList[idxGroup].CellSelectionInfos;
        }

        public List<CellSelectionInfo> GetAllCellSelectionInfosForGog(int idxGog)
        {
            var retVal = new List<CellSelectionInfo>();
            foreach (var groupSelInfo in this.AllGogSelectionInfos[idxGog].GroupSelectionInfos)
            {
                // GroupSelectionInfo.Index was set to the group's position, so it maps back to the
                // matching cell group.
                retVal.AddRange(this.GetAllCellSelectionInfosForGroup(groupSelInfo.Index));
            }
            return retVal;
        }

        public List<CellSelectionInfo> GetAllCellSelectionInfosForInputLevel()
        {
            // Returns the manager's own list, not a copy.
            return this.StimulusCellSelectionInfoList;
        }

        private void ForEachCellGroupSelectionInfoList(Action<List<CellGroupSelectionInfo>> action)
        {
            // The array has one element, so the action runs once on
            // StimulusGroupsSelectionInfoList.
            foreach (var list in new List<CellGroupSelectionInfo>[] {StimulusGroupsSelectionInfoList})
            {
                action.Invoke(list);
            }
        }

        private void ForEachCellSelectionInfo(Action<CellSelectionInfo> action)
        {
            ForEachCellGroupSelectionInfoList(list =>
            {
                foreach (var cellGroup in list)
                {
                    foreach (var csi in cellGroup.CellSelectionInfos)
                    {
                        action.Invoke(csi);
                    }
                }
            });
        }

        //Selection Helpers
        public void DeselectAllCells()
        {
            // Each cell that actually changes fires its events and, unless suppressed, a full
            // mediator update.
            ForEachCellSelectionInfo(csi => csi.Selected = false);
        }

        public void DeselectAllCells_HoverOnly()
        {
            // Clears hover only and keeps hard selections.
            ForEachCellSelectionInfo(csi => csi.HoverSelected = false);
        }

        public List<CellGroupSelectionInfo> GetGroupSelectionInfoListFromInputLevel()
        {
            return this.StimulusGroupsSelectionInfoList;
        }

        /// <summary>
        /// Checks hard selection only, so hover is ignored. An empty row counts as fully selected.
        /// </summary>
        private bool IsRowFullySelected()
        {
            foreach (var groupSelInfo in this.GetGroupSelectionInfoListFromInputLevel())
            {
                foreach (var childCellSelInfo in groupSelInfo.CellSelectionInfos)
                {
                    if (!childCellSelInfo.IsHardSelected())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void ToggleSelectAllCellsForRow()
        {
            // If any cell lacks a hard selection, every cell is selected; otherwise all are
            // cleared. Example: 3 of 5 selected leads to all 5 selected, and all 5 selected leads
            // to none.
            var shouldSelect = !IsRowFullySelected();
            foreach (var groupSelInfo in this.GetGroupSelectionInfoListFromInputLevel())
            {
                foreach (var childCellSelInfo in groupSelInfo.CellSelectionInfos)
                {
                    childCellSelInfo.Selected = shouldSelect;
                }
            }
        }

        public void ToggleSelectAllCells()
        {
            // Same rule and same cell list as the row toggle.
            var shouldSelect = !IsRowFullySelected();
            foreach (var groupSelInfo in GetGroupSelectionInfoListFromInputLevel())
            {
                foreach (var childCellSelInfo in groupSelInfo.CellSelectionInfos)
                {
                    childCellSelInfo.Selected = shouldSelect;
                }
            }
        }

        public bool GetCurrentSelectionCIL()
        {
            var groupsClicked = false;
            var childsClicked = false;

            // True if any channel reports a hard selection.
            if (AllChannelSelectionInfos.FirstOrDefault(si => si.IsHardSelected()) != null)
            {
                groupsClicked = true;
            }

            // True if any cell reports a hard selection.
            if (GetAllCellSelectionInfosForInputLevel().Any(csi => csi.IsHardSelected()))
            {
                childsClicked = true;
            }

            // if we clicked on a group or on one child of a group take this as selection.
            if (groupsClicked || childsClicked)
            {
                return true;
            }

            return false;
        }

        public void SelectAllBetweenCells(CellSelectionInfo cell1, CellSelectionInfo cell2)
        {
            List<CellSelectionInfo> cells = GetAllCellSelectionInfosForInputLevel();
            // Suppression spans the clear and the reselection, so subscribers and the mediator see
            // only the final state.
            SuppressSelectedChangedEvent();
            DeselectAllCells();
            bool betweenMatchingCells = false;
            foreach (var csi in cells)
            {
                // Cells are walked in band order. The first endpoint met turns the range on, the
                // second turns it off, and both endpoints are selected. Example: for cells A to E
                // with cell1 D and cell2 B, cells B, C and D are selected. If both arguments are
                // the same cell, only it is selected. If only one is found, everything from it to
                // the end is selected.
                if (csi == cell1 || csi == cell2)
                {
                    if (!betweenMatchingCells && cell1 != cell2)
                    {
                        betweenMatchingCells = true;
                    }
                    else
                    {
                        betweenMatchingCells = false;
                    }
                    csi.Selected = true;
                }
                else
                {
                    csi.Selected = betweenMatchingCells;
                }
            }
            // Ends suppression and fires one notification for the whole range.
            StopSuppressingSelectedChangedEvent(true);
        }

        public void SelectAllBetweenChannels(ChannelSelectionInfo chan1, ChannelSelectionInfo chan2)
        {
            SuppressSelectedChangedEvent();
            DeselectAllCells();
            bool betweenMatchingChannels = false;
            foreach (var csi in AllChannelSelectionInfos)
            {
                // The range logic matches the cell version, applied to channels in
                // AllChannelSelectionInfos order. Every cell of a channel is set together.
                if (csi == chan1 || csi == chan2)
                {
                    if (!betweenMatchingChannels && chan1 != chan2)
                    {
                        betweenMatchingChannels = true;
                    }
                    else
                    {
                        betweenMatchingChannels = false;
                    }
                    csi.CellSelectionInfos.ForEach(si => si.Selected = true);
                }
                else
                {
                    csi.CellSelectionInfos.ForEach(si => si.Selected = betweenMatchingChannels);
                }
            }
            StopSuppressingSelectedChangedEvent(true);
        }

        /// <summary>
        /// Reset to false on each unsuppressed selection notification.
        /// </summary>
        public bool HoverSelectionChangesOnlyFlag { get; set; }

        /// <summary>
        /// Must be paired with StopSuppressingSelectedChangedEvent. Until then, no subscriber or
        /// mediator update happens for any cell change.
        /// </summary>
        public void SuppressSelectedChangedEvent()
        {
            _suppressSelectedChangedEvent = true;
        }

        public void StopSuppressingSelectedChangedEvent(bool fireEvent)
        {
            _suppressSelectedChangedEvent = false;
            // With false, changes made during suppression are not published until the next cell
            // change.
            if (fireEvent)
            {
                OnSelectedChanged(true);
            }
        }
        public event Action SelectedChanged;
        /// <summary>
        /// The argument is ignored. All state is re-read from the cells.
        /// </summary>
        private void OnSelectedChanged(bool newValue)
        {
            if (!_suppressSelectedChangedEvent)
            {
                if (SelectedChanged != null)
                {
                    SelectedChanged();
                }
                HoverSelectionChangesOnlyFlag = false;
                // The mediator's index lists are updated before its events fire, so handlers read
                // the new state.
                UpdateTinnitusCuesMediator();
                _tinnitusCuesMediator.FireHoveredIndexesChanged();
                // Tagging the source as Table makes this manager's own mediator handler skip the
                // event.
                _tinnitusCuesMediator.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Table);
            }
        }

        public void Dispose()
        {
            SelectedChanged = null;
            // Subscribers are dropped and the mediator handler is detached. The group-level
            // handlers added in the constructor stay attached.
            _tinnitusCuesMediator.SelectedIndexesChanged -= new SelectionChangedHandler(_tinnitusCuesMediator_SelectedIndexesChanged);
        }

        private void UpdateTinnitusCuesMediator()
        {
            List<CellSelectionInfo> selList = GetAllCellSelectionInfosForInputLevel();
            var updatedSelectedIndexes = new List<bool>();
            var updatedHoveredIndexes = new List<bool>();
            // One entry per cell in band order. A cell that is both hard- and hover-selected is
            // true in the selected list and false in the hovered list.
            foreach (var cell in selList)
            {
                if (cell.IsHardSelected())
                {
                    updatedSelectedIndexes.Add(true);
                }
                else
                {
                    updatedSelectedIndexes.Add(false);
                }
                if (cell.IsHoverSelectedOnly())
                {
                    updatedHoveredIndexes.Add(true);
                }
                else
                {
                    updatedHoveredIndexes.Add(false);
                }
            }
            _tinnitusCuesMediator.SelectedIndexes = updatedSelectedIndexes;
            _tinnitusCuesMediator.HoveredIndexes = updatedHoveredIndexes;
        }
    }
}
