/*
 * Models one group of adjacent table cells at a single input level. The constructor creates one
 * CellSelectionInfo per center frequency and passes each cell this group's FireSelectedChanged as
 * a callback, so a change on any cell re-raises SelectedChanged with the group's combined state.
 * The group counts as selected only when all its cells are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class CellGroupSelectionInfo : IDisposable
    {
        private readonly List<CellSelectionInfo> _children;
        private CurveInputLevel _curveInputLevel;
        private bool _isCR1;
        private bool _isCR2;

        public List<CellSelectionInfo> CellSelectionInfos
        {
            get { return _children; }
        }

        public CurveInputLevel CurveInputLevel
        {
            get { return _curveInputLevel; }
        }

        public bool IsCR1
        {
            get { return _isCR1; }
        }

        public bool IsCR2
        {
            get { return _isCR2; }
        }

        /// <summary>
        /// Each list is read by the same position i as centerFrequencies, so lowFrequencies and
        /// highFrequencies need at least that many entries or the indexer throws.
        /// </summary>
        public CellGroupSelectionInfo(CurveInputLevel cil, bool isCR1, bool isCR2, List<int> centerFrequencies, List<int> lowFrequencies, List<int> highFrequencies)
        {
            _curveInputLevel = cil;
            _isCR1 = isCR1;
            _isCR2 = isCR2;
 
            _children = new List<CellSelectionInfo>();

            int i = 0;
            foreach (int cf in centerFrequencies)
            {
                // The cell's index i is its position inside this group, not a channel number
                // across the whole table.
                _children.Add(new CellSelectionInfo(i, _curveInputLevel, _isCR1, _isCR2, cf, lowFrequencies[i], highFrequencies[i], FireSelectedChanged));
                i++;
            }
        }

        #region selection stuff

        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            // True when every cell is hard- or hover-selected, and also true for a group with no
            // cells, since All returns true on an empty sequence.
            get { return _children.All(child => { return child.Selected; }); }
        }

        /// <summary>
        /// Checks only hard selection, so a group whose cells are merely hovered returns false here
        /// while Selected returns true.
        /// </summary>
        public bool IsHardSelected()
        {
            return _children.All(child => { return child.IsHardSelected(); });
        }

        /// <summary>
        /// Runs on every change in any cell and passes the recomputed group state, not the cell's
        /// own value.
        /// </summary>
        private void FireSelectedChanged()
        {
            if (SelectedChanged != null)
                SelectedChanged(Selected);
        }
        #endregion        

        #region IDisposable Members

        /// <summary>
        /// Clears only this group's subscribers; the cells keep their callbacks into this object.
        /// </summary>
        public void Dispose()
        {
            SelectedChanged = null;
        }

        #endregion
    }
}
