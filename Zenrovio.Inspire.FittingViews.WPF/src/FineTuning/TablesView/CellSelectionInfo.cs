/*
 * Keeps the selection state of one table cell: a hard flag set by Selected and a hover flag set by
 * HoverSelected, read together through the Selected getter. A real change to either flag raises
 * three notifications in turn: its own SelectedChanged, the callback into its
 * CellGroupSelectionInfo, and FireParentChannelSelectedChangedAction, which a ChannelSelectionInfo
 * subscribes to.
 */
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class CellSelectionInfo : IDisposable
    {
        private CurveInputLevel _curveInputLevel;
        private bool _isCR1;
        private bool _isCR2;
        private readonly int _centerFrequency;
        private readonly int _lowFrequency;
        private readonly int _highFrequency;
        /// <summary>
        /// Invoked with no null check in FireSelectedChangedEvents, so it must be given a non-null
        /// action.
        /// </summary>
        private readonly Action _fireParentGroupSelectedChangedAction;

        public int Index { get; private set; }
        public CurveInputLevel CurveInputLevel { get { return _curveInputLevel; } }
        public bool IsCR1 { get { return _isCR1; } }
        public bool IsCR2 { get { return _isCR2; } }
        public int CenterFrequency { get { return _centerFrequency; } }
        public int LowFrequency { get { return _lowFrequency; } }
        public int HighFrequency { get { return _highFrequency; } }

        #region Constructors

        public CellSelectionInfo(int index, CurveInputLevel curveInputLevel, bool isCR1, bool isCR2, int centerFrequency, int lowFrequency, int highFrequency, Action fireParentGroupSelectedChangedAction)
        {
            Index = index;
            _curveInputLevel = curveInputLevel;
            _isCR1 = isCR1;
            _isCR2 = isCR2;
            _centerFrequency = centerFrequency;
            _lowFrequency = lowFrequency;
            _highFrequency = highFrequency;
            _fireParentGroupSelectedChangedAction = fireParentGroupSelectedChangedAction;
        }
        #endregion

        #region Selection Things

        private bool _selected;
        private bool _hoverSelected;

        /// <summary>
        /// Only a ChannelSelectionInfo subscribes to this; MaxOutput cells are never put in a
        /// channel, so for them it stays empty.
        /// </summary>
        public event Action FireParentChannelSelectedChangedAction;
        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            // The setter writes only the hard flag, so after Selected = false a hovered cell still
            // reads true here.
            get { return _selected || _hoverSelected; }
            set
            {
                // Assigning the same value again raises no events, which keeps bulk loops from
                // notifying for cells that do not change.
                if (_selected != value)
                {
                    _selected = value;
                    FireSelectedChangedEvents();
                }
            }
        }

        public bool HoverSelected
        {
            get { return _hoverSelected; }
            set
            {
                if (_hoverSelected != value)
                {
                    _hoverSelected = value;
                    FireSelectedChangedEvents();
                }
            }
        }

        /// <summary>
        /// Example: hovered and hard-selected gives false, hovered only gives true; the manager
        /// uses this for the hovered index lists.
        /// </summary>
        public bool IsHoverSelectedOnly()
        {
            return _hoverSelected && !_selected;
        }

        public bool IsHardSelected()
        {
            return _selected;
        }

        /// <summary>
        /// SelectedChanged receives the combined hard-or-hover value, not just the flag that
        /// changed.
        /// </summary>
        private void FireSelectedChangedEvents()
        {
            if (SelectedChanged != null)
                SelectedChanged(Selected);

            //notify the parent CellGroupVM
            _fireParentGroupSelectedChangedAction();

            //notify the parent ChannelVM if there is one
            if (FireParentChannelSelectedChangedAction != null)
                FireParentChannelSelectedChangedAction();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only SelectedChanged is cleared; the channel event and the parent callback still run on
        /// later changes.
        /// </summary>
        public void Dispose()
        {
            SelectedChanged = null;
        }

        #endregion
    }
}
