/*
 * Adds a translucent band around each of the soft, average and loud target curves that the base
 * decorator draws. Each band is a TargetRegion polygon that follows its curve: it listens to the
 * curve's Changed and VisibleChanged events, rebuilds its points on each change and copies the
 * curve's visibility. Decorate creates the three regions after base.Decorate and adds them to the
 * graph. UnDecorate removes them before base.UnDecorate, and UpdateTargetCurves rebuilds them
 * while decorated.
 */
using System;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Globalization;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This class extends TargetCurveDecorator to display areas under/above each target.
    /// </summary>
    internal class TargetCurveWithRegionDecorator : TargetCurveDecorator
    {
        /// <summary>
        /// Custom Graph Region for Visibility Manager
        /// </summary>
        public class TargetRegion : Zenrovio.Graphing.GraphControl.Region
        {
            /// <summary>
            /// The curve the band follows; its events stay attached until Initialize is called with
            /// another curve.
            /// </summary>
            private Curve _TargetCurve;
            private readonly double _DbOffsetAboveCurve;
            private readonly double _DbOffsetBelowCurve;

            #region Constructors

            /// <summary>
            /// Default constructor
            /// </summary>
            /// <param name="dbOffsetAboveCurve"> </param>
            /// <param name="dbOffsetBelowCurve"> </param>
            public TargetRegion(double dbOffsetAboveCurve, double dbOffsetBelowCurve)
            {
                // Negative offsets are clamped to zero, so an offset of -2 dB puts that band edge
                // on the curve itself.
                const double min = 0.0;
                _DbOffsetAboveCurve = System.Math.Max(min, dbOffsetAboveCurve);
                _DbOffsetBelowCurve = System.Math.Max(min, dbOffsetBelowCurve);
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Initialize the target curve of this region
            /// </summary>
            /// <param name="targetCurve">Target curve the region follows</param>
            public void Initialize(Curve targetCurve)
            {
                // Detaches from the previous curve first, so a region never follows two curves at
                // once.
                if (_TargetCurve != null)
                {
                    _TargetCurve.Changed -= TargetCurve_Changed;
                    _TargetCurve.VisibleChanged -= TargetCurve_VisibleChanged;
                }
                _TargetCurve = targetCurve;
                if (_TargetCurve != null)
                {
                    _TargetCurve.Changed += TargetCurve_Changed;
                    _TargetCurve.VisibleChanged += TargetCurve_VisibleChanged;

                    RegenRegion();
                }
            }
            /// <summary>
            /// Update the target region
            /// </summary>
            public void RegenRegion()
            {
                // Points are cleared first, so a region without a curve becomes empty.
                Points.Clear();
                if (_TargetCurve == null)
                {
                    return;
                }
                // The outline runs left to right along the curve raised by the upper offset, then
                // back right to left lowered by the lower offset, which closes the band. Example:
                // symbols at (250, 60) and (500, 65) with offsets 5 and 3 give (250, 65), (500,
                // 70), (500, 62), (250, 57).
                for (int index = 0; index < _TargetCurve.Symbols.Count; index++)
                {
                    Zenrovio.Graphing.GraphControl.PointF p = new Zenrovio.Graphing.GraphControl.PointF(_TargetCurve.Symbols[index].X,
                                            _TargetCurve.Symbols[index].Y + (float)_DbOffsetAboveCurve);
                    Points.Add(p);

                }
                for (int index = _TargetCurve.Symbols.Count - 1; index >= 0; index--)
                {
                    Zenrovio.Graphing.GraphControl.PointF p = new Zenrovio.Graphing.GraphControl.PointF(_TargetCurve.Symbols[index].X,
                                            _TargetCurve.Symbols[index].Y - (float)_DbOffsetBelowCurve);
                    Points.Add(p);
                }
            }
            #endregion

            #region Private Methods
            private void TargetCurve_VisibleChanged(object sender, EventArgs e)
            {
                // The band is shown or hidden together with its curve.
                Visible = _TargetCurve.Visible;
            }

            private void TargetCurve_Changed(object sender, EventArgs e)
            {
                RegenRegion();
            }
            #endregion
        }

        #region Member Variables
        private readonly double _DbOffsetAboveCurve;
        private readonly double _DbOffsetBelowCurve;
        /// <summary>
        /// Set by Decorate and cleared by UnDecorate. It guards both against repeats and keeps
        /// UpdateTargetCurves from using the regions while they are null.
        /// </summary>
        private bool AppliedDecoration;
        private CurvesVisibilityManager _CustomRegionsVisibilityManager;
        #endregion

        #region Properties
        /// <summary>
        /// Soft target region
        /// </summary>
        public TargetRegion SoftTargetRegion { get; private set; }

        /// <summary>
        /// Average target region
        /// </summary>
        public TargetRegion AverageTargetRegion { get; private set; }

        /// <summary>
        /// Loud target region
        /// </summary>
        public TargetRegion LoudTargetRegion { get; private set; }

        /// <summary>
        /// Custom Regions visibility manager for binding data ready to a legend
        /// </summary>
        public CurvesVisibilityManager CustomRegionsVisibilityManager
        {
            get
            {
                return _CustomRegionsVisibilityManager;
            }
            set
            {
                _CustomRegionsVisibilityManager = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="graphingData"></param>
        /// <param name="side"></param>
        /// <param name="graphControl"></param>
        /// <param name="dbOffsetAboveCurve"> </param>
        /// <param name="dbOffsetBelowCurve"> </param>
        public TargetCurveWithRegionDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, double dbOffsetAboveCurve, double dbOffsetBelowCurve)
            : base(graphingData, side, graphControl, false)
        {
            double min = 0.0;
            // Same clamping to zero as in TargetRegion, applied here to the offsets handed to
            // every region this decorator creates.
            _DbOffsetAboveCurve = System.Math.Max(min, dbOffsetAboveCurve);
            _DbOffsetBelowCurve = System.Math.Max(min, dbOffsetBelowCurve);
        }
        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void Decorate()
        {
            if (AppliedDecoration)
            {
                return;
            }
            // The regions are built from the base's soft, average and loud target curves, so the
            // base decoration runs before them.
            base.Decorate();

            // The last argument is each region's legend sort order: 215, 205 and 195 for soft,
            // average and loud.
            SoftTargetRegion = CreateTargetRegion(SoftTargetCurve, GraphCurveColors.Soft, TargetUserPrefs.TargetLevelSoft, 215);
            AverageTargetRegion = CreateTargetRegion(AverageTargetCurve, GraphCurveColors.Avg, TargetUserPrefs.TargetLevelMedium, 205);
            LoudTargetRegion = CreateTargetRegion(LoudTargetCurve, GraphCurveColors.Loud, TargetUserPrefs.TargetLevelLoud, 195);

            AddRegionToGraphControl(SoftTargetRegion, true);
            AddRegionToGraphControl(AverageTargetRegion, true);
            AddRegionToGraphControl(LoudTargetRegion, true);

            // The custom-regions manager, when one is set, is refreshed only after all three
            // regions have been added.
            if (CustomRegionsVisibilityManager != null)
            {
                CustomRegionsVisibilityManager.RefreshVisibility();
            }
            AppliedDecoration = true;
        }

        /// <inheritdoc />
        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }
            // Regions come off the graph before the base undecorates, the reverse of the order in
            // Decorate.
            RemoveRegionFromGraphControl(SoftTargetRegion);
            RemoveRegionFromGraphControl(AverageTargetRegion);
            RemoveRegionFromGraphControl(LoudTargetRegion);
            SoftTargetRegion = null;
            AverageTargetRegion = null;
            LoudTargetRegion = null;

            base.UnDecorate();

            AppliedDecoration = false;
        }

        /// <inheritdoc />
        protected override void UpdateTargetCurves()
        {
            base.UpdateTargetCurves();
            // While undecorated the region properties are null, so the regions are not rebuilt.
            if(!AppliedDecoration)
            {
                return;
            }

            SoftTargetRegion.RegenRegion();
            AverageTargetRegion.RegenRegion();
            LoudTargetRegion.RegenRegion();
        }

        private TargetRegion CreateTargetRegion(Curve curve, Color regionColor, int dbLevel, int legendSortOrder)
        {
            TargetRegion region = new TargetRegion(_DbOffsetAboveCurve, _DbOffsetBelowCurve);
            region.Initialize(curve);
            // Alpha 50 of 255 gives a translucent fill in the curve's own color.
            region.RegionStyle = new RegionStyle(Color.FromArgb(50, regionColor), FillGradientType.None, SystemColors.Window, true);
            region.LegendText = CreateLegendText(dbLevel);
            region.Tag = new GraphObjectDescriptor(legendSortOrder);
            return region;
        }

        private string CreateLegendText(int dbLevel)
        {
            string legendText = string.Empty;
            // A negative level yields an empty legend; for example, 65 gives "65 dB Target
            // Region", formatted with the current culture.
            if (dbLevel >= 0)
            {
                legendText = string.Format(CultureInfo.CurrentCulture, "{0} dB Target Region", dbLevel);
            }
            return legendText;
        }
        #endregion
    }
}
