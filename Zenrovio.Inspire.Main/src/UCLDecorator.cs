/*
 * Draws uncomfortable-loudness levels on an audiogram graph as image markers, one per point of the
 * audiology curve supplied by the audiogram decorator base. The display curve is created lazily on
 * first access to AudiogramCurve, and OnRefreshAudiogramCurve replaces its markers each time the
 * base refreshes the data.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;

namespace Zenrovio.Inspire.Main
{
    public class UCLDecorator : AudiogramCurveDecoratorBase
    {
        /// <summary>
        /// Created by the AudiogramCurve getter; the protected setter can replace it.
        /// </summary>
        private Curve _AudiogramCurve;
        #region Constructors
        public UCLDecorator(IGraphingData graphingData, Hia.Audiology.Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl, bool onFittingReport)
            :
            base(graphingData, side, graphControl, onFittingReport)
        {
        }
        #endregion Constructors

        #region AudiogramCurveDecoratorBase Methods
        /// <summary>
        /// Tells the base which audiogram curve to fetch and pass to OnRefreshAudiogramCurve.
        /// </summary>
        protected override AudiogramManager.AudiogramCurveType AudiogramCurveType
        {
            get
            {
                return AudiogramManager.AudiogramCurveType.UCL;
            }
        }

        public override Curve AudiogramCurve
        {
            get
            {
                if (_AudiogramCurve == null)
                {
                    _AudiogramCurve = new Curve();
                    // Transparent line so only the markers show.
                    _AudiogramCurve.CurveStyle.Color = Color.Transparent;
                    // The legend text is chosen only when the curve is created, from IsUCLMeasured
                    // at that moment.
                    _AudiogramCurve.LegendText = GraphingData.IsUCLMeasured ?
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_Measured) : 
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.Symbol_LegendUncomfortableSound);

                    _AudiogramCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.UCLCurve);
                }

                return _AudiogramCurve;
            }

            protected set
            {
                _AudiogramCurve = value;
            }
        }

        protected override void OnRefreshAudiogramCurve(Hia.Audiology.Curve audiologyCurve)
        {
            // While UCL values are taken from the target, every marker is removed and nothing is
            // drawn here.
            if (GraphingData.ShowUCLFromTarget)
            {
                _AudiogramCurve.Symbols.Clear();
                return;
            }

            // A null or empty input curve leaves the existing markers in place instead of clearing
            // them.
            if (audiologyCurve != null && audiologyCurve.Count > 0 && _AudiogramCurve != null)
            {                
                _AudiogramCurve.Symbols.Clear();
                for (int index = 0; index < audiologyCurve.Count; ++index)
                {
                    // The same theme image is used for every point.
                    Image thresholdImage = ThemeManager.Instance.GetThemeImage(ThemeImage.SymbolErrorRight);
                    // Key is the X position and the stored value the Y position of each marker.
                    var symbol = new Symbol(
                        audiologyCurve.GetKey(index),
                        (float)audiologyCurve.GetByIndex(index),
                        false,
                        new SymbolStyle(SymbolType.Image,
                        thresholdImage.Width,
                        thresholdImage.Height,
                        0,0,0,
                        Color.Transparent,
                        0,Color.Transparent,
                        false, false, thresholdImage),
                        true);

                    _AudiogramCurve.Symbols.Add(symbol);
                }
            }
        }
        #endregion AudiogramCurveDecoratorBase Methods
    }
}
