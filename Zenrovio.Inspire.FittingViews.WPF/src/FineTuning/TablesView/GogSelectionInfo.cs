/*
 * Holds the index of one group of groups and the list of GroupSelectionInfo objects the manager
 * puts into it while it builds the gogs.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class GogSelectionInfo
    {
        public GogSelectionInfo(int index)        {
            Index = index;
            GroupSelectionInfos = new List<GroupSelectionInfo>();
        }

        #region ChildVMs
        public List<GroupSelectionInfo> GroupSelectionInfos { get; private set; }
        #endregion

        public int Index { get; private set; }

        public void Dispose()
        {

        }
    }
}
