/*
 * Draws a directional indicator image near the top-left corner of a graph as its own legend-tagged
 * curve, visible only while the graphing data reports directional-only. Decorate builds the curve,
 * adds it to the graph with themed images, and subscribes to changes of the X-axis minimum and
 * Y-axis maximum. Axis_Changed then keeps the symbols at fixed offsets from those two edges.
 * UnDecorate unsubscribes and removes the curve. The _IsDecorated flag turns repeated Decorate or
 * UnDecorate calls into no-ops, so subscriptions are never doubled.
 */
using System;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    class DirectionalIndicatorGraphDecorator : GraphDecoratorBase
    {
        Zenrovio.Graphing.GraphControl.Curve _IndicatorSymbolCurve = null;
        bool _IsDecorated = false;

        /// <summary>
        /// Offsets are added in axis units: with an X minimum of 125 and a Y maximum of 120, the
        /// image sits at X 161, Y 113.
        /// </summary>
        private const int IMAGE_OFFSET_FROM_XAXIS_MIN = 36;
        private const int IMAGE_OFFSET_FROM_YAXIS_MAX = -7;

        public DirectionalIndicatorGraphDecorator(IGraphingData graphingData, Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {

        }

        /// <summary>
        /// Builds a transparent-colored curve holding two symbols at the same X: index 0 is the
        /// image, placed at the offset position, and index 1 is a zero-size point one unit above
        /// it. Axis_Changed relies on this index order.
        /// </summary>
        private void CreateCurve()
        {
            _IndicatorSymbolCurve = new Zenrovio.Graphing.GraphControl.Curve();
            _IndicatorSymbolCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.DirectionalityCurve);
            _IndicatorSymbolCurve.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIRECTIONAL_INDICATOR);
            _IndicatorSymbolCurve.CurveStyle.Color = System.Drawing.Color.Transparent;

            System.Drawing.Image indicatorSymbol = Zenrovio.Inspire.Framework.GlobalResources.ThemeManager.Instance.GetThemeImage( Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.DirectionalIndicatorImage );

            Symbol indicator = new Symbol(Convert.ToSingle(this.GraphControl.XAxis.Min) + IMAGE_OFFSET_FROM_XAXIS_MIN,
                Convert.ToSingle(this.GraphControl.YAxis.Max) + IMAGE_OFFSET_FROM_YAXIS_MAX,
                false,
                new SymbolStyle(Zenrovio.Graphing.GraphControl.SymbolType.Image,
                    indicatorSymbol.Width, indicatorSymbol.Height,
                    0, 0, 0, 
                    System.Drawing.Color.Transparent,
                    0,
                    System.Drawing.Color.Transparent,
                    false,
                    false,
                    indicatorSymbol),
                true);
            _IndicatorSymbolCurve.Symbols.Add(indicator);
            // The second symbol copies X and adds 1 to Y; Axis_Changed recomputes it with the same
            // relation.
            _IndicatorSymbolCurve.Symbols.Add(new Symbol(indicator.X, indicator.Y + 1, false,
                new SymbolStyle(Zenrovio.Graphing.GraphControl.SymbolType.Point,
                    0, 0,
                    0, 0, 0,
                    System.Drawing.Color.Transparent,
                    0,
                    System.Drawing.Color.Transparent,
                    false,
                    false,
                    indicatorSymbol),
                true));

        }

        /// <summary>
        /// The flag is set before the curve is built, so a second call returns at once. The curve's
        /// visibility is taken from IsDirectionalOnly at this moment, and later changes arrive
        /// through GraphingData_PropertyChanged.
        /// </summary>
        protected override void Decorate()
        {
            if (_IsDecorated) { return; }
            _IsDecorated = true;
            this.CreateCurve();
            if (_IndicatorSymbolCurve != null)
            {
                _IndicatorSymbolCurve.Visible = GraphingData.IsDirectionalOnly;
                this.AddCurveToGraphControl( _IndicatorSymbolCurve,
                    false,
                    Zenrovio.Inspire.Framework.GlobalResources.ThemeManager.Instance.GetThemeImage( Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.DirectionalIndicatorImage ),
                    Zenrovio.Inspire.Framework.GlobalResources.ThemeManager.Instance.GetThemeImage( Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.DirectionalIndicatorImageEvent ) );
            }
            // Subscribing only after the curve exists keeps Axis_Changed from indexing Symbols on
            // a null curve.
            this.GraphControl.XAxis.MinChanged += new EventHandler(Axis_Changed);
            this.GraphControl.YAxis.MaxChanged += new EventHandler(Axis_Changed);
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated) { return; }
            _IsDecorated = false;
            // Removing with a new delegate works because delegates compare equal when they share
            // target and method.
            this.GraphControl.XAxis.MinChanged -= new EventHandler(Axis_Changed);
            this.GraphControl.YAxis.MaxChanged -= new EventHandler(Axis_Changed);
            if (_IndicatorSymbolCurve != null)
            {
                this.RemoveCurveFromGraphControl(_IndicatorSymbolCurve);
                _IndicatorSymbolCurve = null;
            }
            base.UnDecorate();
        }

        /// <summary>
        /// Repeats CreateCurve's positioning formulas, so the image stays a fixed distance from the
        /// left and top edges as the axes pan or zoom. Symbol 1 is moved after symbol 0, because
        /// its position is computed from symbol 0's new coordinates.
        /// </summary>
        private void Axis_Changed(object sender, EventArgs e)
        {
            _IndicatorSymbolCurve.Symbols[0].X = Convert.ToSingle(GraphControl.XAxis.Min) + IMAGE_OFFSET_FROM_XAXIS_MIN;
            _IndicatorSymbolCurve.Symbols[0].Y = Convert.ToSingle(GraphControl.YAxis.Max) + IMAGE_OFFSET_FROM_YAXIS_MAX;
            _IndicatorSymbolCurve.Symbols[1].X = _IndicatorSymbolCurve.Symbols[0].X;
            _IndicatorSymbolCurve.Symbols[1].Y = _IndicatorSymbolCurve.Symbols[0].Y + 1;
        }

        /// <summary>
        /// The base handler runs first; only the IsDirectionalOnly property changes this curve, and
        /// it changes nothing but visibility.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            if (e.PropertyName == "IsDirectionalOnly")
            {
                _IndicatorSymbolCurve.Visible = GraphingData.IsDirectionalOnly;
            }
        }


    }
}
