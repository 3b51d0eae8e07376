/*
 * Shows real-ear response data for one ear as graph curves. An average curve is always filled. A
 * custom curve is filled instead of a measured curve when custom data is in use. A shaded region
 * fills the area between the average curve and whichever of the other two has data. Curve content
 * is rebuilt on construction, on each Decorate, when the measurement manager reports a change for
 * this side, and when RealEarMode changes the custom/measured choice. _IsDecorated makes Decorate
 * and UnDecorate run only once each until the other is called.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public class RealEarCurvesDecorator : GraphDecoratorBase
    {
        private Curve _MeasuredRealEarCurve;
        private Curve _AverageRealEarCurve;
        private Curve _CustomRealEarCurve;

        private Region _FittingAccuracyRegion;

        private bool _IsDecorated;

        /// <summary>
        /// Frequency range in Hz kept on every graph curve. Points outside it are dropped, and the
        /// end points are interpolated when missing.
        /// </summary>
        private const int RealEarFrequencyLimitMin = 250;
        private const int RealEarFrequencyLimitMax = 6000;

        /// <summary>
        /// Last seen IsUsingCustomRealEar value, so that only a real change triggers a rebuild.
        /// </summary>
        private bool _CurrentIsUsingCustomRealEar;

        public RealEarCurvesDecorator(IGraphingData graphingData, Side side, GraphControl graphControl) 
            : base(graphingData, side, graphControl)
        {
            _MeasuredRealEarCurve = new Curve();
            _MeasuredRealEarCurve.CurveStyle.Color = System.Drawing.Color.FromArgb(149, 149, 255);
            _MeasuredRealEarCurve.CurveStyle.Width = 2.0f;
            _MeasuredRealEarCurve.CurveStyle.DashStyle = DashStyle.Solid;
            _MeasuredRealEarCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEGEND_MEASUREDRESPONSE);
            _MeasuredRealEarCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.RealEarMeasuredCurve);

            _AverageRealEarCurve = new Curve();
            _AverageRealEarCurve.CurveStyle.Color = System.Drawing.Color.Black;
            _AverageRealEarCurve.CurveStyle.Width = 2.0f;
            _AverageRealEarCurve.CurveStyle.DashStyle = DashStyle.Dash;
            _AverageRealEarCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEGEND_AVERAGERESPONSE);
            _AverageRealEarCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.RealEarAverageCurve);

            _CustomRealEarCurve = new Curve();
            // Only the custom curve follows the ear's theme colour. Its legend text is set later
            // from the custom curve's name.
            _CustomRealEarCurve.CurveStyle.Color = ColorTheme.GetColor(side == Side.Left ? ThemeColor.GraphLeftEarRealEar : ThemeColor.GraphRightEarRealEar);
            _CustomRealEarCurve.CurveStyle.Width = 2.0f;
            _CustomRealEarCurve.CurveStyle.DashStyle = DashStyle.DashDot;
            _CustomRealEarCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.RealEarCustomCurve);

            _FittingAccuracyRegion = new Region();
            _FittingAccuracyRegion.RegionStyle = new RegionStyle(System.Drawing.Color.FromArgb(128, 172, 172, 255), FillGradientType.None, System.Drawing.SystemColors.Window, true);
            _FittingAccuracyRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEGEND_FITTINGACCURACY);
            _FittingAccuracyRegion.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.RealEarFittingAccuracyRegion);

            // Fills the curves once at construction. Decorate rebuilds them again, since the data
            // may change before the decorator is shown.
            RegenerateCurves();
        }

        protected override void Decorate()
        {
            // Repeated calls are ignored, which stops duplicate event subscriptions and duplicate
            // curves on the graph.
            if (_IsDecorated)
            {
                return;
            }
            _IsDecorated = true;

            GraphingData.RealEarMeasurementManager.RealEarMeasuredCurveChanged += RealEarMeasurementManager_RealEarMeasuredCurveChanged;
            // The mode is re-read before the rebuild, so OnRealEarModeChanged compares against the
            // state that is actually shown.
            _CurrentIsUsingCustomRealEar = GraphingData.IsUsingCustomRealEar;
            RegenerateCurves();
            AddCurveToGraphControl(_MeasuredRealEarCurve, true);
            AddCurveToGraphControl(_AverageRealEarCurve, true);
            AddCurveToGraphControl(_CustomRealEarCurve, true);
            AddRegionToGraphControl(_FittingAccuracyRegion, true);
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            // Does nothing unless Decorate has run, so the unsubscribe and removals always match
            // an earlier subscribe and add.
            if (!_IsDecorated)
            {
                return;
            }
            _IsDecorated = false;

            GraphingData.RealEarMeasurementManager.RealEarMeasuredCurveChanged -= RealEarMeasurementManager_RealEarMeasuredCurveChanged;
            RemoveCurveFromGraphControl(_MeasuredRealEarCurve);
            RemoveCurveFromGraphControl(_AverageRealEarCurve);
            RemoveCurveFromGraphControl(_CustomRealEarCurve);
            RemoveRegionFromGraphControl(_FittingAccuracyRegion);

            base.UnDecorate();
        }

        /// <summary>
        /// Rebuilds the graph curve from the audiology curve. A null audiology curve leaves the
        /// graph curve empty. Example: keys 125, 500 and 8000 give symbols at 250 (interpolated),
        /// 500 and 6000 (interpolated).
        /// </summary>
        private void TranslateAudiologyCurveIntoGraphCurve(Zenrovio.Hia.Audiology.Curve audiologyCurve, Curve graphCurve)
        {
            graphCurve.Symbols.Clear();
            if (audiologyCurve != null)
            {
                //Need to have first point below the lower limit, if it isn't there
                if (!audiologyCurve.ContainsKey(RealEarFrequencyLimitMin))
                {
                    Symbol missingFrequencyCurveSymbol = new Symbol();
                    missingFrequencyCurveSymbol.X = RealEarFrequencyLimitMin;
                    missingFrequencyCurveSymbol.Y = (float)audiologyCurve.InterpolateToFrequency(RealEarFrequencyLimitMin);
                    graphCurve.Symbols.Add(missingFrequencyCurveSymbol);
                }

                foreach (int frequency in audiologyCurve)
                {
                    // Both limits are inclusive, so a key exactly at 250 or 6000 is kept as
                    // measured.
                    if (frequency >= RealEarFrequencyLimitMin && frequency <= RealEarFrequencyLimitMax)
                    {
                        Symbol curveSymbol = new Symbol();
                        curveSymbol.X = frequency;
                        curveSymbol.Y = (float)audiologyCurve[frequency];
                        graphCurve.Symbols.Add(curveSymbol);
                    }
                }

                //Need to have a last point above the upper limit
                if (!audiologyCurve.ContainsKey(RealEarFrequencyLimitMax))
                {
                    Symbol missingFrequencyCurveSymbol = new Symbol();
                    missingFrequencyCurveSymbol.X = RealEarFrequencyLimitMax;
                    missingFrequencyCurveSymbol.Y = (float)audiologyCurve.InterpolateToFrequency(RealEarFrequencyLimitMax);
                    graphCurve.Symbols.Add(missingFrequencyCurveSymbol);
                }
            }
        }

        /// <summary>Regenerates the contents of the measured/custom, average and fitting accuracy curves</summary>
        private void RegenerateCurves()
        {
            _CustomRealEarCurve.Symbols.Clear();
            _MeasuredRealEarCurve.Symbols.Clear();
            _AverageRealEarCurve.Symbols.Clear();

            // The average curve is filled first because both branches below build the region
            // against it.
            TranslateAudiologyCurveIntoGraphCurve(GraphingData.RealEarMeasurementManager.GetRealEarAverageCurve(Side), _AverageRealEarCurve);

            // Custom data takes precedence over measured data. If neither is present, only the
            // average curve is drawn and the region is hidden.
            if (GraphingData.RealEarMeasurementManager.GetIsRealEarCustomDataBeingUsed(Side))
            {
                _CustomRealEarCurve.LegendText = GraphingData.RealEarMeasurementManager.GetCustomCurveName(Side);
                TranslateAudiologyCurveIntoGraphCurve(GraphingData.RealEarMeasurementManager.GetRealEarCustomCurve(Side), _CustomRealEarCurve);
                RegenerateFittingAccuracyRegion(_AverageRealEarCurve, _CustomRealEarCurve);
            }
            else if (GraphingData.RealEarMeasurementManager.GetIsRealEarMeasurementDataAvailable(Side))
            {
                TranslateAudiologyCurveIntoGraphCurve(GraphingData.RealEarMeasurementManager.GetRealEarMeasuredCurve(Side), _MeasuredRealEarCurve);
                RegenerateFittingAccuracyRegion(_AverageRealEarCurve, _MeasuredRealEarCurve);
            }
            else
            {
                // The measured curve was just cleared, so the region ends up empty and hidden.
                RegenerateFittingAccuracyRegion(_AverageRealEarCurve, _MeasuredRealEarCurve);
            }
        }

        /// <summary>
        /// Builds a closed outline between the two curves: forward along the measured or custom
        /// points, then backward along the average points. For example, 3 points on each curve give
        /// a 6-point polygon.
        /// </summary>
        private void RegenerateFittingAccuracyRegion(Curve averageCurve, Curve measuredOrCustomCurve)
        {
            _FittingAccuracyRegion.Points.Clear();
            // If either curve is empty, no points are added and the region is hidden.
            if (measuredOrCustomCurve.Symbols.Count > 0 && averageCurve.Symbols.Count > 0)
            {
                for (int index = 0; index < measuredOrCustomCurve.Symbols.Count; index++)
                {
                    var measuredOrCustomCurveSymbol = measuredOrCustomCurve.Symbols[index];
                    _FittingAccuracyRegion.Points.Add(new PointF(measuredOrCustomCurveSymbol.X, measuredOrCustomCurveSymbol.Y));
                }
                for (int index = averageCurve.Symbols.Count - 1; index >= 0; index--)
                {
                    var averageCurveSymbol = averageCurve.Symbols[index];
                    _FittingAccuracyRegion.Points.Add(new PointF(averageCurveSymbol.X, averageCurveSymbol.Y));
                }
            }

            _FittingAccuracyRegion.Visible = _FittingAccuracyRegion.Points.Count > 0;
        }

        private void RealEarMeasurementManager_RealEarMeasuredCurveChanged(object sender, RealEarMeasurementManager.RealEarMeasuredCurveChangedEventArgs e)
        {
            // The manager raises this event for both ears, and only changes for this decorator's
            // side trigger a rebuild.
            if (e.Side == Side)
            {
                RegenerateCurves();
            }
        }

        private void OnRealEarModeChanged()
        {
            // Rebuilds only when the custom/measured choice actually flips, not on every
            // RealEarMode notification.
            bool originalValue = _CurrentIsUsingCustomRealEar;
            _CurrentIsUsingCustomRealEar = GraphingData.IsUsingCustomRealEar;
            if (_CurrentIsUsingCustomRealEar != originalValue)
            {
                RegenerateCurves();
            }
        }

        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            // Compares the property name as a literal string, so it must match the name the
            // graphing data raises.
            if(e.PropertyName == "RealEarMode")
            {
                OnRealEarModeChanged();
            }
        }
    } // end, RealEarCurvesDecorator class
}
