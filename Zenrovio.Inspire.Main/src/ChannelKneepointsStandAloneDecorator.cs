/*
 * Shows the target kneepoints of a max-stable-gain data provider as image markers on a graph, one
 * marker per point of the provider's TKCurve. Decorate builds the curve once, fills it through
 * RegenerateCurve, adds it to the graph and subscribes to TKCurveChanged so the markers are
 * rebuilt whenever the provider's curve changes. UnDecorate unsubscribes, removes the curve and
 * drops it, so the next Decorate starts from a fresh curve.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using System.Drawing;

namespace Zenrovio.Inspire.Main
{
    internal class ChannelKneepointsStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        private MaxStableGainDataProvider _MaxStableGainDataProvider;
        /// <summary>
        /// Only non-null between Decorate and UnDecorate; RegenerateCurve relies on it existing.
        /// </summary>
        private Curve _KneepointsCurve;
        /// <summary>
        /// Guards against adding the curve or subscribing to the event twice.
        /// </summary>
        private bool _IsDecorated;

        public ChannelKneepointsStandAloneDecorator(Zenrovio.Graphing.GraphControl.GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider) 
            : base(graphControl)
        {
            this._MaxStableGainDataProvider = maxStableGainDataProvider;
        }

        /// <summary>
        /// Rebuilds every marker from scratch so removed or moved points never linger; the marker
        /// image follows Enabled and the whole curve is hidden while the current memory is
        /// disabled.
        /// </summary>
        private void RegenerateCurve()
        {
            _KneepointsCurve.Symbols.Clear();
            Image kneepointImage = ThemeManager.Instance.GetThemeImage(this.Enabled ? ThemeImage.KneepointEnabled : ThemeImage.KneepointDisabled);
            Hia.Audiology.Curve targetCurve = _MaxStableGainDataProvider.TKCurve;
            for (int index = 0; index < targetCurve.Count; index++)
            {
                SymbolStyle symbolStyle = new SymbolStyle(SymbolType.Image, kneepointImage.Width, kneepointImage.Height, 0, 0, 0, Color.Transparent, 
                                                            0, Color.Transparent, false, false, kneepointImage);
                // Key is the X position and the stored value the Y position of the kneepoint.
                Symbol symbol = new Symbol(targetCurve.GetKey(index), (float)targetCurve.GetByIndex(index), false, symbolStyle, true);
                _KneepointsCurve.Symbols.Add(symbol);
            }
            _KneepointsCurve.Visible = _MaxStableGainDataProvider.IsMemoryEnabled;
        }

        protected override void Decorate()
        {
            if (_IsDecorated)
            {
                return;
            }
            _IsDecorated = true;

            _KneepointsCurve = new Curve();
            _KneepointsCurve.CurveStyle.CurveType = CurveType.NoLineMarkerAtPoint;
            _KneepointsCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Legend_Kneepoints);
            _KneepointsCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.MSG_ThresholdKneepointGainCurve);

            // Markers are filled before the curve is added so it never appears empty.
            RegenerateCurve();

            AddCurveToGraphControl(_KneepointsCurve, false, ThemeManager.Instance.GetThemeImage(ThemeImage.KneepointEnabled), ThemeManager.Instance.GetThemeImage(ThemeImage.KneepointDisabled));

            _MaxStableGainDataProvider.TKCurveChanged += MaxStableGainDataProvider_TKCurveChanged;

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }
            _IsDecorated = false;

            // Base teardown runs before the event is detached and the curve removed.
            base.UnDecorate();

            _MaxStableGainDataProvider.TKCurveChanged -= MaxStableGainDataProvider_TKCurveChanged;

            RemoveCurveFromGraphControl(_KneepointsCurve);
            _KneepointsCurve = null;
        }

        private void MaxStableGainDataProvider_TKCurveChanged(object sender, System.EventArgs e)
        {
            RegenerateCurve();
        }
    }
}
