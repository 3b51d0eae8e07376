/*
 * Builds a three-level selection tree: each channel wraps a list of cells, each group wraps a list
 * of channels, and the outermost container holds a list of groups that callers fill in after
 * construction. Change notices flow upward. A cell raises its parent action, then the channel
 * reports its own aggregate state and prompts its group, which reports the group's state. A level
 * counts as selected or hard-selected only when every child is.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class ChannelSelectionInfo : IDisposable
    {
        private readonly int _frequency;

        public ChannelSelectionInfo(int index, int frequency, List<CellSelectionInfo> childVMs)
        {
            Index = index;
            _frequency = frequency;
            CellSelectionInfos = childVMs;
            foreach (var childCol in CellSelectionInfos)
            {
                childCol.FireParentChannelSelectedChangedAction += FireSelectedChanged;
            }
        }

        public List<CellSelectionInfo> CellSelectionInfos { get; private set; }

        public int Frequency {get { return _frequency; }}

        public int Index { get; private set; }
        public event Action<bool> SelectedChanged;
        public event Action FireParentChannelGroupSelectedChangedAction;


        public bool Selected
        {
            // All returns true for an empty list, so a channel with no cells reads as selected,
            // while one unselected cell makes it false.
            get { return CellSelectionInfos.All(child => child.Selected); }
        }

        public bool IsHardSelected()
        {
            return CellSelectionInfos.All(child => child.IsHardSelected());
        }

        private void FireSelectedChanged()
        {
            // Listeners receive the freshly computed Selected value, and only afterwards is the
            // group prompted to recompute its own state.
            if (SelectedChanged != null)
            {
                SelectedChanged(Selected);
            }

            if (FireParentChannelGroupSelectedChangedAction != null)
            {
                FireParentChannelGroupSelectedChangedAction();
            }
        }

        public void Dispose()
        {
            // This clears only this channel's own listeners; the handlers attached to the cells in
            // the constructor stay attached.
            SelectedChanged = null;
        }
    }

    public class GroupSelectionInfo : IDisposable
    {
        public List<ChannelSelectionInfo> ChannelSelectionInfos { get; private set; }

        public GroupSelectionInfo(int index, List<ChannelSelectionInfo> childVMs)
        {
            Index = index;
            ChannelSelectionInfos = childVMs;
            foreach (var childRow in childVMs)
            {
                // Group notices come only from channels, which fire this action after raising
                // their own SelectedChanged.
                childRow.FireParentChannelGroupSelectedChangedAction += FireSelectedChanged;
            }
        }

        public int Index { get; private set; }
        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            get { return ChannelSelectionInfos.All(child => child.Selected); }
        }

        public bool IsHardSelected()
        {
            return ChannelSelectionInfos.All(child => child.IsHardSelected());
        }

        private void FireSelectedChanged()
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(Selected);
            }
        }

        public void Dispose()
        {
            SelectedChanged = null;
        }
    }

    public class GogSelectionInfo
    {
        public GogSelectionInfo(int index)
        {
            Index = index;
            // The list starts empty and is filled by callers, and no change events are wired at
            // this level.
            GroupSelectionInfos = new List<GroupSelectionInfo>();
        }

        public int Index { get; private set; }
        public List<GroupSelectionInfo> GroupSelectionInfos { get; private set; }

        public void Dispose()
        {
        }
    }
}
