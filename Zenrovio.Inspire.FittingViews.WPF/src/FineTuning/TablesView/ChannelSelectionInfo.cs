/*
 * Groups the cells that share one frequency column across input levels into one channel. The
 * constructor subscribes to every cell's channel event, so a change in any cell raises this
 * channel's SelectedChanged with its combined state and then passes the notice up through
 * FireParentChannelGroupSelectedChangedAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class ChannelSelectionInfo : IDisposable
    {
        public List<CellSelectionInfo> CellSelectionInfos { get; private set; }
        private readonly int _frequency;
        public int Frequency { get { return _frequency; } }

        public ChannelSelectionInfo(int index, int frequency, List<CellSelectionInfo> childVMs)
        {
            Index = index;
            _frequency = frequency;
            CellSelectionInfos = childVMs;
            // The list is kept as given, not copied, so cells added to it later are not
            // subscribed.
            foreach (CellSelectionInfo child in CellSelectionInfos)
                child.FireParentChannelSelectedChangedAction += FireSelectedChanged;
        }
        public event Action<bool> SelectedChanged;
        public event Action FireParentChannelGroupSelectedChangedAction;

        public bool Selected
        {
            // True only when every cell in the channel counts as selected, hover included; an
            // empty channel gives true.
            get { return CellSelectionInfos.All(child => { return child.Selected; }); }
        }

        public bool IsHardSelected()
        {
            return CellSelectionInfos.All(child => { return child.IsHardSelected(); });
        }

        private void FireSelectedChanged()
        {
            if (SelectedChanged != null)
                SelectedChanged(Selected);

            // Raised after this channel's own event, so the group it belongs to sees the change
            // second.
            if (FireParentChannelGroupSelectedChangedAction != null)
                FireParentChannelGroupSelectedChangedAction();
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
