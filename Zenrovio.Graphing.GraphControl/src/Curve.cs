// The program's graph library, as Zenrovio.Inspire.TechnicalToolbox uses it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenrovio.Graphing.GraphControl
{
    /// <summary>
    /// A point of a curve, in axis units; drawn as a marker when it and its curve's symbols are visible.
    /// </summary>
    public partial class Symbol : PointF
    {
        public bool Visible { get; set; } = true;
    }

    public class Symbols : List<Symbol>
    {
        public bool Visible { get; set; }
    }

    /// <summary>
    /// A curve of the graph: its points, style and legend text.
    /// </summary>
    public partial class Curve
    {
        private bool _visible = true;

        private Symbols _symbols = new Symbols();

        /// <summary>The curve's points; replacing them raises Changed.</summary>
        public Symbols Symbols
        {
            get { return _symbols; }
            set { _symbols = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler Changed;
        public string LegendText { get; set; }
        public CurveStyle CurveStyle { get; set; } = new CurveStyle();
        public object Tag { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                {
                    return;
                }
                _visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler VisibleChanged;
    }

    /// <summary>
    /// The curves of a graph. The graph is repainted when a curve is added, removed or shown/hidden.
    /// </summary>
    public partial class Curves : Collection<Curve>
    {
        private readonly Action _changed;

        internal Curves(Action changed)
        {
            _changed = changed;
        }

        public bool Visible { get; set; } = true;

        protected override void InsertItem(int index, Curve item)
        {
            base.InsertItem(index, item);
            if (item != null)
            {
                item.VisibleChanged += OnCurveVisibleChanged;
            }
            _changed();
        }

        protected override void SetItem(int index, Curve item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            if (item != null)
            {
                item.VisibleChanged += OnCurveVisibleChanged;
            }
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            Detach(this[index]);
            base.RemoveItem(index);
            _changed();
        }

        protected override void ClearItems()
        {
            foreach (Curve curve in this)
            {
                Detach(curve);
            }
            base.ClearItems();
            _changed();
        }

        private void Detach(Curve curve)
        {
            if (curve != null)
            {
                curve.VisibleChanged -= OnCurveVisibleChanged;
            }
        }

        private void OnCurveVisibleChanged(object sender, EventArgs e)
        {
            _changed();
        }
    }
}
