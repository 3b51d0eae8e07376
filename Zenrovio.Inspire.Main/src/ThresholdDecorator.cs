/*
 * Shows the threshold audiogram as a black line curve on a graph, with a UCL decorator added as a
 * child by default. The base class chooses the audiogram data by the Threshold curve type and
 * passes it to OnRefreshAudiogramCurve, which copies each key and value into the curve's symbols.
 * The curve itself is created lazily on first read of AudiogramCurve.
 */
using System.Text;
using System.Drawing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using AudiologyCurve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Decorates a <see cref="GraphControl"/> to display the threshold audiogram curve.
    /// </summary>
    public class ThresholdDecorator : AudiogramCurveDecoratorBase
    {
        /// <summary>
        /// Stays null until AudiogramCurve is first read or a subclass assigns it through the
        /// protected setter.
        /// </summary>
        private Curve _AudiogramCurve;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThresholdDecorator"/> class.
        /// </summary>
        /// <param name="graphingData">The graphing data that is being graphed.</param>
        /// <param name="side">The side of the graph.</param>
        /// <param name="graphControl">The <see cref="Graphing.GraphControl"/> being decorated.</param>
        public ThresholdDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : this(graphingData, side, graphControl, true, false)
        { }

        /// <summary>
        /// When includeUclAsChild is true, a UCLDecorator for the same data, side and control is
        /// added as a child decorator.
        /// </summary>
        public ThresholdDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, bool includeUclAsChild, bool onFittingReport)
            : base(graphingData, side, graphControl, onFittingReport)
        {
            if (includeUclAsChild)
            {
                AddDecorator(new UCLDecorator(graphingData, side, graphControl, onFittingReport));
            }
        }

        /// <summary>
        /// Tells the base class which audiogram curve this decorator draws.
        /// </summary>
        protected override AudiogramManager.AudiogramCurveType AudiogramCurveType
        {
            get { return AudiogramManager.AudiogramCurveType.Threshold; }
        }

        public override Curve AudiogramCurve
        {
            get
            {
                // The curve is built on first access, with its color, width, legend and tag sort
                // order, and then reused.
                if (_AudiogramCurve == null)
                {
                    _AudiogramCurve = new Curve();
                    _AudiogramCurve.CurveStyle.Color = Color.Black;
                    _AudiogramCurve.CurveStyle.Width = 1;

                    _AudiogramCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10dB_HL_Increments);
                    _AudiogramCurve.Tag = new GraphObjectDescriptor(150);
                }

                return _AudiogramCurve;
            }
            protected set { _AudiogramCurve = value; }
        }

        protected override void OnRefreshAudiogramCurve(AudiologyCurve audiologyCurve)
        {
            // Points are loaded only once the curve has been created; a null or empty audiology
            // curve leaves the previous points in place.
            if (audiologyCurve != null && audiologyCurve.Count > 0 && _AudiogramCurve != null)
            {
                // Old symbols are cleared first, so the curve holds exactly one point per
                // audiology entry, in key order.
                _AudiogramCurve.Symbols.Clear();
                for (int i = 0; i < audiologyCurve.Count; i++)
                {
                    Symbol symbol = null;

                    symbol = new Symbol();
                    symbol.X = audiologyCurve.GetKey(i);
                    symbol.Y = (float)audiologyCurve.GetByIndex(i);
                    _AudiogramCurve.Symbols.Add(symbol);
                }
            }

        }
    }
}
