/*
 * Builds and drives the selection model behind the fine-tuning tables. The constructor walks the
 * memory's channels in column order and builds one CellGroupSelectionInfo per group for each of
 * the loud, medium, soft and max output rows. It then builds channel, group and gog objects over
 * the loud, medium and soft cells of each column. Every cell change travels up to
 * OnSelectedChanged, which pushes the soft and loud hard-selection and hover-only flags to the
 * music cues mediator unless a bulk operation has suppressed it. Changes that come from the
 * mediator, but not from the table itself, clear all hard selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class FineTuningSelectionManager
    {
        /// <summary>
        /// Written to on every unsuppressed selection change and read from its events after
        /// AttachToEvents.
        /// </summary>
        private IMusicCuesMediator _musicCuesMediator;
        /// <summary>
        /// While true, OnSelectedChanged does nothing; the bulk methods set it and then clear it
        /// with one final notification.
        /// </summary>
        private bool _suppressSelectedChangedEvent = false;

        #region PublicInfoGettingProperties

        /// <summary>
        /// These four lists have one entry per group, in column order, so the same index points to
        /// the same group in each row.
        /// </summary>
        public List<CellGroupSelectionInfo> LoudGroupsSelectionInfoList { get; private set; }
        public List<CellGroupSelectionInfo> AverageGroupsSelectionInfoList { get; private set; }
        public List<CellGroupSelectionInfo> SoftGroupsSelectionInfoList { get; private set; }
        public List<CellGroupSelectionInfo> MaxOutputGroupsSelectionInfoList { get; private set; }
        /// <summary>
        /// Flat lists of each row's cells in channel order; for example, ColumnsPerGroup {3,2}
        /// gives five cells per row.
        /// </summary>
        public List<CellSelectionInfo> LoudCellSelectionInfoList { get; private set; }
        public List<CellSelectionInfo> AverageCellSelectionInfoList { get; private set; }
        public List<CellSelectionInfo> SoftCellSelectionInfoList { get; private set; }
        public List<CellSelectionInfo> MaxOutputCellSelectionInfoList { get; private set; }
        /// <summary>
        /// One channel per table column, with indexes counted across all groups.
        /// </summary>
        public List<ChannelSelectionInfo> AllChannelSelectionInfos { get; set; }
        public List<GroupSelectionInfo> AllGroupSelectionInfos { get; set; }
        public List<GogSelectionInfo> AllGogSelectionInfos { get; set; }

        #region Gog Variables
        public List<string> GogHeaders { get; private set; }
        public List<int> GroupsPerGog { get; private set; }
        public List<int> ColumnsPerGroup { get; private set; }
        #endregion

        #endregion


        /// <summary>
        /// The sum of columnsPerGroup must not exceed the memory's channel count, and groupsPerGOG
        /// must cover every group, or the loops index past the end.
        /// </summary>
        public FineTuningSelectionManager(FittingInstrument fi, List<int> columnsPerGroup, List<string> gogHeaders, List<int> groupsPerGOG, IMusicCuesMediator musicCuesMediator)
        {
            _musicCuesMediator = musicCuesMediator;
            IMemory mem = fi.CurrentMemory;

            #region Init Lists
            LoudGroupsSelectionInfoList = new List<CellGroupSelectionInfo>();
            AverageGroupsSelectionInfoList = new List<CellGroupSelectionInfo>();
            SoftGroupsSelectionInfoList = new List<CellGroupSelectionInfo>();
            MaxOutputGroupsSelectionInfoList = new List<CellGroupSelectionInfo>();
            LoudCellSelectionInfoList = new List<CellSelectionInfo>();
            AverageCellSelectionInfoList = new List<CellSelectionInfo>();
            SoftCellSelectionInfoList = new List<CellSelectionInfo>();
            MaxOutputCellSelectionInfoList = new List<CellSelectionInfo>();
            #endregion

            ColumnsPerGroup = columnsPerGroup;
            GroupsPerGog = groupsPerGOG;
            GogHeaders = gogHeaders;
            int channelCount = mem.Channels.Count;

            CellGroupSelectionInfo vm;
            #region Generate CellGroupSelectionInfo for each column and cell
            int idxChan = 0;
            // Example with ColumnsPerGroup {3,2}: group 0 reads channels 0 to 2, and group 1 reads
            // channels 3 and 4, because idxChan keeps counting across groups.
            for (int idxGroup = 0; idxGroup < ColumnsPerGroup.Count; idxGroup++)
            {
                List<int> centerFreqsPerGroup = new List<int>();
                List<int> lowFreqsPerGroup = new List<int>();
                List<int> highFreqsPerGroup = new List<int>();
                for (int idxColumn = 0; idxColumn < ColumnsPerGroup[idxGroup]; idxColumn++)
                {
                    centerFreqsPerGroup.Add(mem.Channels[idxChan].ModelCenterFrequency);
                    lowFreqsPerGroup.Add(mem.Channels[idxChan].LowFrequency);
                    highFreqsPerGroup.Add(mem.Channels[idxChan].HighFrequency);
                    idxChan++;
                }
                // The four rows share the same frequency lists, but each CellGroupSelectionInfo
                // builds its own cell objects, so selection is kept separately per row.
                vm = new CellGroupSelectionInfo(CurveInputLevel.Loud, false, false, centerFreqsPerGroup, lowFreqsPerGroup, highFreqsPerGroup);
                LoudGroupsSelectionInfoList.Add(vm);
                LoudCellSelectionInfoList.AddRange(vm.CellSelectionInfos);
                // Every group of every row, MaxOutput included, feeds OnSelectedChanged, so a
                // change in any cell reaches the mediator.
                vm.SelectedChanged += OnSelectedChanged;

                vm = new CellGroupSelectionInfo(CurveInputLevel.Medium, false, false, centerFreqsPerGroup, lowFreqsPerGroup, highFreqsPerGroup);
                AverageGroupsSelectionInfoList.Add(vm);
                AverageCellSelectionInfoList.AddRange(vm.CellSelectionInfos);
                vm.SelectedChanged += OnSelectedChanged;

                vm = new CellGroupSelectionInfo(CurveInputLevel.Soft, false, false, centerFreqsPerGroup, lowFreqsPerGroup, highFreqsPerGroup);
                SoftGroupsSelectionInfoList.Add(vm);
                SoftCellSelectionInfoList.AddRange(vm.CellSelectionInfos);
                vm.SelectedChanged += OnSelectedChanged;

                vm = new CellGroupSelectionInfo(CurveInputLevel.MaxOutput, false, false, centerFreqsPerGroup, lowFreqsPerGroup, highFreqsPerGroup);
                MaxOutputGroupsSelectionInfoList.Add(vm);
                MaxOutputCellSelectionInfoList.AddRange(vm.CellSelectionInfos);
                vm.SelectedChanged += OnSelectedChanged;
            }
            #endregion
           
            #region Sort all of the Automation Control View Information into AllGroupSelectionInfos and AllChannelSelectionInfos
            AllGroupSelectionInfos = new List<GroupSelectionInfo>();
            AllChannelSelectionInfos = new List<ChannelSelectionInfo>();    

            int countGroups = ColumnsPerGroup.Count;
            int currentGOG = 0;
            AllGogSelectionInfos = new List<GogSelectionInfo>();
            GogSelectionInfo gvm = new GogSelectionInfo(currentGOG);
            // Reset so the channel indexes in this second pass follow the same numbering as the
            // channels read above.
            idxChan = 0;

            for (int idxGroup = 0; idxGroup < countGroups; idxGroup++)
            {
                List<ChannelSelectionInfo> channelSelectionInfos = new List<ChannelSelectionInfo>();
                for (int idxColumn = 0; idxColumn < ColumnsPerGroup[idxGroup]; idxColumn++)
                {
                    // Only the loud, medium and soft cells join a channel; MaxOutput cells are
                    // left out of channel and group selection.
                    List<CellSelectionInfo> cvms = new List<CellSelectionInfo>();
                    cvms.Add(LoudGroupsSelectionInfoList[idxGroup].CellSelectionInfos[idxColumn]);
                    cvms.Add(AverageGroupsSelectionInfoList[idxGroup].CellSelectionInfos[idxColumn]);
                    cvms.Add(SoftGroupsSelectionInfoList[idxGroup].CellSelectionInfos[idxColumn]);

                    // Taken from the loud cell, but all three cells of the column were built from
                    // the same center frequency.
                    int cf = cvms[0].CenterFrequency;
                    ChannelSelectionInfo cvm = new ChannelSelectionInfo(idxChan, cf, cvms);
                    idxChan++;
                    AllChannelSelectionInfos.Add(cvm);
                    channelSelectionInfos.Add(cvm);     
                }

                GroupSelectionInfo gsvm = new GroupSelectionInfo(idxGroup, channelSelectionInfos);
                AllGroupSelectionInfos.Add(gsvm);
                gvm.GroupSelectionInfos.Add(gsvm);

                // A gog is closed once it holds as many groups as GroupsPerGog gives for it;
                // groups after the last closed gog are added only to AllGroupSelectionInfos.
                if (gvm.GroupSelectionInfos.Count == GroupsPerGog[currentGOG])
                {
                    AllGogSelectionInfos.Add(gvm);
                    // currentGOG is incremented before the new set is built. With {2,2}, the sets
                    // added carry indexes 0 and 1, and a leftover empty set is built with index 2.
                    currentGOG++;
                    gvm = new GogSelectionInfo(currentGOG);
                }
            }
            #endregion
        }

        void _musicCuesMediator_SelectedSoftIndexesChanged(object sender, MusicSelectionChangedEventArgs e)
        {
            // Source Table means this manager raised the change itself in OnSelectedChanged;
            // returning here stops its own notice from clearing the cells it just set.
            if (e.Source == MusicSelectionChangedSource.Table)
                return;

            // Clears hard selection in all four rows; each cell that changes raises
            // OnSelectedChanged again, this time with Source Table.
            DeselectAllCells();
        }

        void _musicCuesMediator_SelectedLoudIndexesChanged(object sender, MusicSelectionChangedEventArgs e)
        {
            if (e.Source == MusicSelectionChangedSource.Table)
                return;

            DeselectAllCells();
        }

        /// <summary>
        /// Returns the group's own list, not a copy, so changes to it change the group; any level
        /// other than the four rows throws.
        /// </summary>
        public List<CellSelectionInfo> GetAllCellSelectionInfosForGroup(CurveInputLevel cil, int idxGroup)
        {
            List<CellGroupSelectionInfo> groupList = null;
            switch (cil)
            {
                case CurveInputLevel.Soft:
                    groupList = SoftGroupsSelectionInfoList;
                    break;
                case CurveInputLevel.Medium:
                    groupList = AverageGroupsSelectionInfoList;
                    break;
                case CurveInputLevel.Loud:
                    groupList = LoudGroupsSelectionInfoList;
                    break;
                case CurveInputLevel.MaxOutput:
                    groupList = MaxOutputGroupsSelectionInfoList;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return groupList[idxGroup].CellSelectionInfos;
        }

        public List<CellSelectionInfo> GetAllCellSelectionInfosForGog(CurveInputLevel cil, int idxGog)
        {
            List<CellSelectionInfo> cells = new List<CellSelectionInfo>();
            // Works because a group's Index equals its position in the row lists, since both come
            // from the same idxGroup.
            foreach (GroupSelectionInfo g in AllGogSelectionInfos[idxGog].GroupSelectionInfos)
                cells.AddRange(GetAllCellSelectionInfosForGroup(cil, g.Index));
            return cells;
        }

        /// <summary>
        /// Returns the stored flat list itself; levels other than these four, such as Flat, throw.
        /// </summary>
        public List<CellSelectionInfo> GetAllCellSelectionInfosForInputLevel(CurveInputLevel cil)
        {
            switch (cil)
            {
                case CurveInputLevel.Soft: return SoftCellSelectionInfoList;
                case CurveInputLevel.Medium: return AverageCellSelectionInfoList;
                case CurveInputLevel.Loud: return LoudCellSelectionInfoList;
                case CurveInputLevel.MaxOutput: return MaxOutputCellSelectionInfoList;
                default: throw new InvalidOperationException();
            }            
        }

        #region HoverCode

        /// <summary>
        /// Visits the rows in the order loud, medium, soft, max output.
        /// </summary>
        void ForEachCellGroupSelectionInfoList(Action<List<CellGroupSelectionInfo>> action)
        {
            List<List<CellGroupSelectionInfo>> lists = new List<List<CellGroupSelectionInfo>>
            {
                LoudGroupsSelectionInfoList,
                AverageGroupsSelectionInfoList,
                SoftGroupsSelectionInfoList,
                MaxOutputGroupsSelectionInfoList
            };
            foreach (List<CellGroupSelectionInfo> list in lists)
                action(list);
        }

        void ForEachCellSelectionInfo(Action<CellSelectionInfo> action)
        {
            ForEachCellGroupSelectionInfoList(
                (List<CellGroupSelectionInfo> list) =>
                {
                    foreach (CellGroupSelectionInfo g in list)
                        foreach (CellSelectionInfo vm in g.CellSelectionInfos)
                            action(vm);
                });
        }

        /// <summary>
        /// Clears only the hard flag, so cells that are still hovered keep reporting Selected.
        /// </summary>
        public void DeselectAllCells()
        {
            ForEachCellSelectionInfo((CellSelectionInfo csi) => { csi.Selected = false; });
        }

        /// <summary>
        /// Clears only the hover flag and leaves hard selections in place.
        /// </summary>
        public void DeselectAllCells_HoverOnly()
        {
            ForEachCellSelectionInfo((CellSelectionInfo csi) => { csi.HoverSelected = false; });
        }
        #endregion

        #region Selection Code

        public List<CellGroupSelectionInfo> GetGroupSelectionInfoListFromInputLevel(CurveInputLevel cil)
        {
            switch (cil)
            {
                case CurveInputLevel.Loud: return LoudGroupsSelectionInfoList;
                case CurveInputLevel.Medium: return AverageGroupsSelectionInfoList;
                case CurveInputLevel.Soft: return SoftGroupsSelectionInfoList;
                case CurveInputLevel.MaxOutput: return MaxOutputGroupsSelectionInfoList;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Only hard selection counts, and a row with no cells counts as fully selected.
        /// </summary>
        bool IsRowFullySelected(CurveInputLevel cil)
        {
            foreach (CellGroupSelectionInfo vm in GetGroupSelectionInfoListFromInputLevel(cil))
                foreach (CellSelectionInfo cell in vm.CellSelectionInfos)
                    if (!cell.IsHardSelected())
                        return false;
            return true;
        }

        public void ToggleSelectAllCellsForRow(CurveInputLevel cil)
        {
            // If every cell is already hard-selected the row is cleared; otherwise the whole row
            // is selected.
            bool selected = !IsRowFullySelected(cil);
            foreach (CellGroupSelectionInfo vm in GetGroupSelectionInfoListFromInputLevel(cil))
                foreach (CellSelectionInfo cell in vm.CellSelectionInfos)
                    cell.Selected = selected;
        }

        public void ToggleSelectAllCells()
        {
            // Example: loud full and medium partly selected gives true, so all three rows become
            // selected; only when all three are full are they cleared. MaxOutput is neither
            // checked nor changed.
            bool selected =
                !IsRowFullySelected(CurveInputLevel.Loud) ||
                !IsRowFullySelected(CurveInputLevel.Medium) ||
                !IsRowFullySelected(CurveInputLevel.Soft);
            foreach (CurveInputLevel cil in new List<CurveInputLevel>
                { CurveInputLevel.Loud, CurveInputLevel.Medium, CurveInputLevel.Soft }) {
                foreach (CellGroupSelectionInfo vm in GetGroupSelectionInfoListFromInputLevel(cil)) {
                    foreach (CellSelectionInfo cell in vm.CellSelectionInfos) {
                        cell.Selected = selected;
                    }
                }
            }
        }

        #region Universal Macro Code
        /// <summary>
        /// Returns the CurveInputLevel for the current selection. 
        /// This function will return true and a CurveInputLevel if there is a selection otherwise false.
        /// </summary>
        public bool GetCurrentSelectionCIL(ref CurveInputLevel cil)
        {
            // A channel whose loud, medium and soft cells are all hard-selected makes the
            // selection count as Flat, ahead of any single row.
            ChannelSelectionInfo selectedAllChannelVM = AllChannelSelectionInfos.FirstOrDefault(si => { return si.IsHardSelected(); });
            if (selectedAllChannelVM != null)
            {
                cil = CurveInputLevel.Flat;
                return true;
            }
            // Otherwise the first row in this order with any hard-selected cell wins, so loud
            // beats medium even when both have selections.
            foreach (CurveInputLevel cil1 in new List<CurveInputLevel> { CurveInputLevel.Loud, CurveInputLevel.Medium, CurveInputLevel.Soft, CurveInputLevel.MaxOutput })
            {
                //ChannelVMs only return true for IsHardSelected iff all of its cells are selected.
                if (GetAllCellSelectionInfosForInputLevel(cil1).Any(csi => { return csi.IsHardSelected(); }))
                {
                    cil = cil1;
                    return true;
                }
            }
            // cil keeps the value it was given when nothing is hard-selected.
            return false;
        }

        /// <summary>
        /// Select All Between Selected Cells
        /// This method only works on the CurveInputLevel of the CellSelectionInfos. It cannot select accros 2 rows.
        /// The cells cell1 and cell2 and all cells between them are selected, and all others unselected.
        /// </summary>
        public void SelectAllBetweenCells(CellSelectionInfo cell1, CellSelectionInfo cell2)
        {
            // Only cell1's row is scanned, so cell2 must be from the same row to close the range.
            List<CellSelectionInfo> cells = GetAllCellSelectionInfosForInputLevel(cell1.CurveInputLevel);

            // Without this, every cell change below would rebuild the mediator lists and raise its
            // events again.
            SuppressSelectedChangedEvent(); // to avoid excessive event firing

            DeselectAllCells();
            
            //start with false since both endpoints are included, and we need to deselect on either side of the cells array
            bool betweenCells = false;
            // Example with row a b c d e, cell1 d and cell2 b: a false; b turns the range on and
            // is selected; c true; d turns it off and is selected; e false. Swapping the two
            // endpoints gives the same result.
            foreach (CellSelectionInfo csi in cells)
            {
                if (csi == cell1 || csi == cell2)
                {
                    // When cell1 and cell2 are the same cell, the range never opens, so only that
                    // cell is selected.
                    if (!betweenCells && cell1 != cell2)
                        betweenCells = true;
                    else
                        betweenCells = false; //will always turn off regardless of the last action
                    csi.Selected = true;
                }
                else
                {
                    csi.Selected = betweenCells;
                }
            }
            // Clears the flag and sends a single notification for the whole operation.
            StopSuppressingSelectedChangedEvent(true);
        }



        /// <summary>
        /// Select All Between Selected Channels
        /// The cells of chan1, chan2 and all channels between them are selected, and all others unselected.
        /// </summary>
        public void SelectAllBetweenChannels(ChannelSelectionInfo chan1, ChannelSelectionInfo chan2)
        {
            SuppressSelectedChangedEvent(); // to avoid excessive event firing

            DeselectAllCells();
            bool betweenChannels = false;
            // Same range walk as for cells, but over channels in column order, setting the loud,
            // medium and soft cells of each channel.
            foreach (ChannelSelectionInfo cvm in AllChannelSelectionInfos)
            {
                if (cvm == chan1 || cvm == chan2)
                {
                    if (!betweenChannels && chan1 != chan2)
                        betweenChannels = true;
                    else
                        betweenChannels = false; //will always turn off regardless of the last action
                    cvm.CellSelectionInfos.ForEach(si => { si.Selected = true; });
                }
                else
                {
                    cvm.CellSelectionInfos.ForEach(si => { si.Selected = betweenChannels; });
                }
            }

            StopSuppressingSelectedChangedEvent(true);
        }

        #endregion

        #region generic xaml stuff/
        public event Action SelectedChanged;
        public bool HoverSelectionChangesOnlyFlag { get; set; }

        public void SuppressSelectedChangedEvent()
        {
            _suppressSelectedChangedEvent = true;
        }

        /// <summary>
        /// Passing false leaves the mediator out of date until the next cell change.
        /// </summary>
        public void StopSuppressingSelectedChangedEvent(bool fireEvent)
        {
            _suppressSelectedChangedEvent = false;
            if (fireEvent)
                OnSelectedChanged(true);
        }

        //Any Selected property changes can be passed onto the mediator
        void OnSelectedChanged(bool newValue)
        {
            // Runs once per changed group notice; each call rebuilds the full soft and loud lists
            // before the mediator's events are raised.
            if (!_suppressSelectedChangedEvent)
            {
                if (SelectedChanged != null)
                    SelectedChanged();
                // Any change that reaches here clears this flag; the manager never sets it to true
                // itself.
                HoverSelectionChangesOnlyFlag = false;
                UpdateMusicCuesMediator();
                _musicCuesMediator.FireHoveredIndexesChanged();
                // Tagged Table so the manager's own mediator handlers ignore it and do not clear
                // the selection.
                _musicCuesMediator.FireSelectedIndexesChanged(MusicSelectionChangedSource.Table);
            }
        }

        /// <summary>
        /// The constructor does not subscribe, so this must be called before mediator changes can
        /// clear the table.
        /// </summary>
        public void AttachToEvents()
        {
            _musicCuesMediator.SelectedSoftIndexesChanged += _musicCuesMediator_SelectedSoftIndexesChanged;
            _musicCuesMediator.SelectedLoudIndexesChanged += _musicCuesMediator_SelectedLoudIndexesChanged;
        }

        public void DetachFromEvents()
        {
            // Also drops every subscriber of this manager's SelectedChanged, so AttachToEvents
            // alone does not restore them.
            SelectedChanged = null;
            _musicCuesMediator.SelectedSoftIndexesChanged -= _musicCuesMediator_SelectedSoftIndexesChanged;
            _musicCuesMediator.SelectedLoudIndexesChanged -= _musicCuesMediator_SelectedLoudIndexesChanged;
        }
        #endregion

        #region music cues stuff

        /// <summary>
        /// Only the soft and loud rows are sent; medium and max output selection never reach the
        /// mediator.
        /// </summary>
        private void UpdateMusicCuesMediator()
        {
            List<CellSelectionInfo> softCells = GetAllCellSelectionInfosForInputLevel(CurveInputLevel.Soft);
            var softIndexes = new List<bool>();
            var hoveredSoftIndexes = new List<bool>();
            // Builds one entry per soft cell in channel order. Example: a cell both hard-selected
            // and hovered gives true in softIndexes and false in hoveredSoftIndexes.
            foreach (CellSelectionInfo cell in softCells)
            {
                if (cell.IsHardSelected())
                    softIndexes.Add(true);
                else
                    softIndexes.Add(false);

                if (cell.IsHoverSelectedOnly())
                    hoveredSoftIndexes.Add(true);
                else
                    hoveredSoftIndexes.Add(false);
            }

            // New lists are assigned on each call rather than changing the previous ones.
            _musicCuesMediator.SelectedSoftIndexes = softIndexes;
            _musicCuesMediator.HoveredSoftIndexes = hoveredSoftIndexes;

            List<CellSelectionInfo> loudCells = GetAllCellSelectionInfosForInputLevel(CurveInputLevel.Loud);
            var loudIndexes = new List<bool>();
            var hoveredLoudIndexes = new List<bool>();
            foreach (CellSelectionInfo cell in loudCells)
            {
                if (cell.IsHardSelected())
                    loudIndexes.Add(true);
                else
                    loudIndexes.Add(false);

                if (cell.IsHoverSelectedOnly())
                    hoveredLoudIndexes.Add(true);
                else
                    hoveredLoudIndexes.Add(false);

            }

            _musicCuesMediator.SelectedLoudIndexes = loudIndexes;
            _musicCuesMediator.HoveredLoudIndexes = hoveredLoudIndexes;
        }

        #endregion
        #endregion
    }
}
