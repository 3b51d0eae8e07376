/*
 * Groups several per-cell selection objects built from parallel frequency lists, and reports the
 * group as selected only when every child is. Each child receives FireSelectedChanged as its
 * parent callback, so any hard or hover change on a child re-raises the group's SelectedChanged
 * with the recomputed aggregate.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public class CellGroupSelectionInfo : IDisposable
    {
        private readonly List<CellSelectionInfo> _children;

        public List<CellSelectionInfo> CellSelectionInfos
        {
            get { return _children; }
        }

        public CellGroupSelectionInfo(List<int> centerFrequencies, List<double> lowFrequencies, List<double> highFrequencies)
        {
            _children = new List<CellSelectionInfo>();
            int idx = 0;
            foreach (var de in centerFrequencies)
            {
                // The low and high lists are read at the same position as the centre list, so each
                // must be at least as long as centerFrequencies or an ArgumentOutOfRangeException
                // is thrown.
                _children.Add(new CellSelectionInfo(idx, de, lowFrequencies[idx], highFrequencies[idx], FireSelectedChanged));
                idx++;
            }
        }

        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            // All returns true on an empty list, so a group with no cells counts as selected.
            get { return _children.All(child => child.Selected); }
        }

        public bool IsHardSelected()
        {
            return _children.All(child => child.IsHardSelected());
        }
        private void FireSelectedChanged()
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this.Selected);
            }
        }

        public void Dispose()
        {
            SelectedChanged = null;
        }
    }
}
