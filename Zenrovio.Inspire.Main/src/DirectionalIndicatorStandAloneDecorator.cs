/*
 * Places an image symbol near the top-left of the graph's plot area and shows it only while the
 * max stable gain data provider reports directional-only status. Decorate builds a one-symbol
 * curve, adds it, and subscribes to Y-axis maximum changes and to the provider's
 * directional-status event. UnDecorate reverses this, and _IsDecorated makes both idempotent. The
 * symbol's X is fixed at decoration time, while its Y follows the Y-axis maximum.
 */
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zenrovio.Inspire.Main
{
    class DirectionalIndicatorStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        #region Constants 

        /// this is to offset the start of the image from min/max axes

        private const int IMAGE_OFFSET_FROM_XAXIS_MIN = 36;
        /// <summary>
        /// These offsets are added to the axis values. For example, an X-axis minimum of 100 and a
        /// Y-axis maximum of 120 place the symbol at (136, 113).
        /// </summary>
        private const int IMAGE_OFFSET_FROM_YAXIS_MAX = -7;

        #endregion

        #region Member Declarations

        private MaxStableGainDataProvider _MaxStableGainDataProvider;
        private Curve _IndicatorSymbolCurve = null;
        private bool _IsDecorated = false;

        #endregion

        #region Constructor(s) and Finalizer(s) 

        public DirectionalIndicatorStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider) :
            base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
        }
        #endregion 

        #region Overrides
        protected override void Decorate()
        {
            if (_IsDecorated) { return; }

            _IsDecorated = true;

            _IndicatorSymbolCurve = new Curve();
            Image imageFromFile = ThemeManager.Instance.GetThemeImage(ThemeImage.FM_Directional_Indicator_3);
            Zenrovio.Graphing.GraphControl.SymbolStyle symbolStyle = new Zenrovio.Graphing.GraphControl.SymbolStyle(SymbolType.Image, imageFromFile.Width,
                imageFromFile.Height, 0f, 0f, 0f, Color.Transparent, 0f, Color.Transparent, false, false, imageFromFile);
            // X is computed from XAxis.Min only here, so a later change to the X-axis minimum
            // leaves the symbol where it is. Only Y is updated afterwards.
            Zenrovio.Graphing.GraphControl.Symbol symbol = new Zenrovio.Graphing.GraphControl.Symbol((Convert.ToSingle(GraphControl.XAxis.Min) + IMAGE_OFFSET_FROM_XAXIS_MIN), (Convert.ToSingle(GraphControl.YAxis.Max) + IMAGE_OFFSET_FROM_YAXIS_MAX), false, symbolStyle, true);
            _IndicatorSymbolCurve.Symbols.Add(symbol);            
            // The initial visibility is taken from the provider now. After this, the status event
            // keeps it current.
            _IndicatorSymbolCurve.Visible = _MaxStableGainDataProvider.IsDirectionalOnly;
            this.AddCurveToGraphControl(_IndicatorSymbolCurve, false, ThemeManager.Instance.GetThemeImage(ThemeImage.FM_Directional_Indicator_3), ThemeManager.Instance.GetThemeImage(ThemeImage.FM_Directional_Indicator_4));

            GraphControl.YAxis.MaxChanged += new EventHandler(YAxis_MaxChanged);
            _MaxStableGainDataProvider.DirectionalStatusChanged += new EventHandler(MaxStableGainDataProvider_DirectionalStatusChanged);

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated) { return; }

            _IsDecorated = false;

            // The base undecoration runs first here, the reverse of Decorate, where base.Decorate
            // runs last.
            base.UnDecorate();

            GraphControl.YAxis.MaxChanged -= new EventHandler(YAxis_MaxChanged);
            _MaxStableGainDataProvider.DirectionalStatusChanged -= new EventHandler(MaxStableGainDataProvider_DirectionalStatusChanged);

            this.RemoveCurveFromGraphControl(_IndicatorSymbolCurve);
            _IndicatorSymbolCurve = null;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Moves only the first symbol, which is the only one the curve holds.
        /// </summary>
        void YAxis_MaxChanged(object sender, EventArgs e)
        {
            _IndicatorSymbolCurve.Symbols[0].Y = (Convert.ToSingle(GraphControl.YAxis.Max) + IMAGE_OFFSET_FROM_YAXIS_MAX);
        }

        void MaxStableGainDataProvider_DirectionalStatusChanged(object sender, EventArgs e)
        {
            _IndicatorSymbolCurve.Visible = _MaxStableGainDataProvider.IsDirectionalOnly;
        }

        #endregion
    }
}
