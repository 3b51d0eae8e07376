/*
 * Draws the provider's FOG curve for the real-ear coupler as a black dashed line with a legend
 * entry, and rebuilds it whenever the provider raises FOGCurveChanged. Decorate creates, fills and
 * adds the curve once. UnDecorate unsubscribes and removes it. Visibility follows the provider's
 * IsMemoryEnabled, which is read at each rebuild.
 */
using System;
using System.Text;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;
using System.Drawing.Drawing2D;
using Zenrovio.Hia.Audiology;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    class FOGCurveStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        #region Member Declarations

        MaxStableGainDataProvider _MaxStableGainDataProvider;
        Curve _FOGCurve;
        bool _IsDecorated = false;

        #endregion

        #region Constructor(s) and Finalizer(s) 

        public FOGCurveStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider) :
            base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
        }
        #endregion 

        #region Private Methods 

        /// <summary>
        /// Clears the existing symbols and adds one symbol per entry in the provider's curve, with
        /// the key as X and the value as Y. For example, an entry (1000, 35) becomes a symbol at
        /// (1000, 35). An empty source curve leaves the plotted curve with no symbols.
        /// </summary>
        private void RegenerateCurve()
        {
            // Clearing first stops repeated change events from piling up old points.
            _FOGCurve.Symbols.Clear();

            Zenrovio.Hia.Audiology.Curve fogCurve = _MaxStableGainDataProvider.GetFOGCurve(Coupler.RealEarCanal);

            for (int i = 0; i < fogCurve.Count; ++i)
            {
                Zenrovio.Graphing.GraphControl.Symbol symbol = new Zenrovio.Graphing.GraphControl.Symbol();
                symbol.X = (float)fogCurve.GetKey(i);
                symbol.Y = (float)fogCurve.GetByIndex(i);
                _FOGCurve.Symbols.Add(symbol);
            }

            _FOGCurve.Visible = _MaxStableGainDataProvider.IsMemoryEnabled;
        }
        #endregion

        #region Overrides

        protected override void Decorate()
        {
            if (_IsDecorated) { return; }

            _IsDecorated = true;

            _FOGCurve = new Curve();
            _FOGCurve.CurveStyle.Color = Color.Black;
            _FOGCurve.CurveStyle.Width = 3.0f;
            _FOGCurve.CurveStyle.DashStyle = DashStyle.Dash;
            _FOGCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficCouLegendFOG);
            _FOGCurve.Tag = new GraphObjectDescriptor(1000);
            // Points and visibility are filled in before the curve is handed to the graph control.
            RegenerateCurve();
            AddCurveToGraphControl(_FOGCurve, true);

            _MaxStableGainDataProvider.FOGCurveChanged += new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);

            base.Decorate();
        }

        /// <summary>
        /// The base undecoration runs before the unsubscribe, and the curve is removed last.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!_IsDecorated) { return; }

            _IsDecorated = false;

            base.UnDecorate();

            _MaxStableGainDataProvider.FOGCurveChanged -= new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);

            RemoveCurveFromGraphControl(_FOGCurve);
            _FOGCurve = null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Rebuilds the symbols in place on the same Curve object, so the graph keeps its reference
        /// to it.
        /// </summary>
        void MaxStableGainDataProvider_FOGCurveChanged(object sender, EventArgs e)
        {
            RegenerateCurve();
        }

        #endregion 
    }
}
