/*
 * Holds one cell's frequency band and two independent flags, a hard selection and a hover
 * selection, whose OR forms Selected. Either setter acts only on a real change. It then notifies
 * in a fixed order: its own SelectedChanged subscribers first, then the parent group callback
 * given at construction, then any FireParentChannelSelectedChangedAction handlers.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using System;

    public class CellSelectionInfo : IDisposable
    {
        private readonly int _centerFrequency;
        private readonly double _lowFrequency;
        private readonly double _highFrequency;
        private readonly Action _fireParentGroupSelectedChangedAction;
        private bool _selected;
        private bool _hoverSelected;

        public CellSelectionInfo(int index
            , int centerFrequency
            , double lowFrequency
            , double highFrequency
            , Action fireParentGroupSelectedChangedAction)
        {
            this.Index = index;
            this._centerFrequency = centerFrequency;
            this._lowFrequency = lowFrequency;
            this._highFrequency = highFrequency;
            this._fireParentGroupSelectedChangedAction = fireParentGroupSelectedChangedAction;
        }

        public int Index { get; private set; }
        public int CenterFrequency { get { return this._centerFrequency; } }
        public double LowFrequency { get { return this._lowFrequency; } }
        public double HighFrequency { get { return this._highFrequency; } }

        public event Action FireParentChannelSelectedChangedAction;

        public event Action<bool> SelectedChanged;

        public bool Selected
        {
            get
            {
                // Hover counts as selection here. For example, hover true with hard false yields
                // Selected true. Callers that need the distinction use IsHardSelected or
                // IsHoverSelectedOnly.
                return _selected || _hoverSelected;
            }
            set
            {
                // Assigning the current value does nothing and fires nothing. Bulk deselection of
                // cells that are already clear therefore produces no notifications.
                if (_selected != value)
                {
                    _selected = value;
                    FireSelectedChangedEvents();
                }
            }
        }

        public bool HoverSelected
        {
            get
            {
                return _hoverSelected;
            }
            set
            {
                if (_hoverSelected != value)
                {
                    _hoverSelected = value;
                    // A hover change notifies through the same path as a hard change, so listeners
                    // cannot tell from the event which flag moved.
                    FireSelectedChangedEvents();
                }
            }
        }

        public bool IsHoverSelectedOnly()
        {
            // True only for a hover without a hard selection. A cell that is both hard- and
            // hover-selected returns false.
            return _hoverSelected && !_selected;
        }

        public bool IsHardSelected()
        {
            return _selected;
        }

        //groups are "designed to be" implicitly watching elements so it should be safe to fire on self selected changed
        private void FireSelectedChangedEvents()
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this.Selected);
            }
            // Invoked with no null check, so the action passed to the constructor must not be
            // null. Otherwise every selection change throws NullReferenceException.
            this._fireParentGroupSelectedChangedAction();
            if (FireParentChannelSelectedChangedAction != null)
            {
                FireParentChannelSelectedChangedAction();
            }
        }

        public void Dispose()
        {
            // Only SelectedChanged subscribers are dropped. The parent callback and
            // FireParentChannelSelectedChangedAction handlers still run on later changes.
            SelectedChanged = null;
        }
    }
}
