/*
 * Combines the channels of one table group. The constructor subscribes to each channel's
 * group-level event, so a change in any cell of the group's channels raises this group's
 * SelectedChanged with the group's combined state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class GroupSelectionInfo : IDisposable
    {
        public List<ChannelSelectionInfo> ChannelSelectionInfos { get; private set; }

        public GroupSelectionInfo(int index, List<ChannelSelectionInfo> childVMs)
        {
            Index = index;
            ChannelSelectionInfos = childVMs;
            // The list is kept as given, so channels added to it later are not subscribed.
            foreach (ChannelSelectionInfo child in childVMs)
                child.FireParentChannelGroupSelectedChangedAction += FireSelectedChanged;
        }
        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            // True only when every channel is fully selected, hover included; a group with no
            // channels gives true.
            get { return ChannelSelectionInfos.All(child => { return child.Selected; }); }
        }

        public bool IsHardSelected()
        {
            return ChannelSelectionInfos.All(child => { return child.IsHardSelected(); });
        }

        /// <summary>
        /// Ends the chain here: nothing above the group is notified from this class.
        /// </summary>
        private void FireSelectedChanged()
        {
            if (SelectedChanged != null)
                SelectedChanged(Selected);
        }

        public int Index { get; private set; }

        #region IDisposable Members

        public void Dispose()
        {
            SelectedChanged = null;
        }

        #endregion
    }
}
