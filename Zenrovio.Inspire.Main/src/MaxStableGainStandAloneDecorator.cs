/*
 * Shades two half-transparent bands on a graph, orange for the directional-on maximum stable gain
 * curve and brown for the omni-on curve, each read from the data provider for the HA2 coupler.
 * Decorate creates the regions, fills their outlines through RegenerateRegions, adds them to the
 * graph and subscribes to provider events. UnDecorate undoes each of these steps, and the
 * _IsDecorated flag guards both methods. A curve change rebuilds both outlines, while a
 * directional status change only recomputes which region is visible.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.Main
{
    public class MaxStableGainStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        private MaxStableGainDataProvider _MaxStableGainDataProvider;

        /// <summary>
        /// Created in Decorate and set to null in UnDecorate, so these are valid only while
        /// decorated.
        /// </summary>
        private Region _DirectionalOnRegion;
        private Region _OmniOnRegion;

        private bool _IsDecorated;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MaxStableGainStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider) : base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
        }

        /// <summary>
        /// Appends points in place and relies on the caller having cleared the region first; curve
        /// keys become X and curve values become Y.
        /// </summary>
        private void CreateRegionPointsFromMSGCurve(Region region, Curve curve)
        {
            // Build the outline of the region to shade using the MSG curve
            for (int i = 0; i < curve.Count; i++)
            {
                PointF point = new PointF((float)curve.GetKey(i), (float)curve.GetByIndex(i));
                region.Points.Add(point);
            }

            // Add MSG margin of error to the MSG curve and draw it in white in the region to hide the shaded space from the MSG curve to its margin of error
            int marginOfError = _MaxStableGainDataProvider.MaxStableGainMarginOfError;
            
            // Walking back in reverse closes the outline into a band below the curve; for example,
            // points (250,40) and (500,45) with a margin of 5 give (250,40), (500,45), (500,40),
            // (250,35).
            for (int i = curve.Count - 1; i >= 0; i--)
            {
                PointF point = new PointF((float)curve.GetKey(i), (float)curve.GetByIndex(i) - marginOfError);
                region.Points.Add(point);
            }
        }

        private void RegenerateRegions()
        {
            // Clearing first stops repeated regenerations from appending onto the previous
            // outline; a null curve leaves its region empty.
            _DirectionalOnRegion.Points.Clear();
            _OmniOnRegion.Points.Clear();

            Curve directionalOnCurve = _MaxStableGainDataProvider.GetDirectionalOnCurve(Coupler.HA2);
            if (directionalOnCurve != null)
            {
                CreateRegionPointsFromMSGCurve(_DirectionalOnRegion, directionalOnCurve);
            }

            Curve omniOnCurve = _MaxStableGainDataProvider.GetOmniOnCurve(Coupler.HA2);
            if (omniOnCurve != null)
            {
                CreateRegionPointsFromMSGCurve(_OmniOnRegion, omniOnCurve);
            }
            // Legend text and tag are set only for a non-empty region, so an empty region keeps
            // whatever values it had from an earlier call.
            if (_DirectionalOnRegion.Points.Count > 0)
            {
                _DirectionalOnRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIRECTIONAL_ON);
                _DirectionalOnRegion.Tag = new GraphObjectDescriptor(1020);
            }
            if (_OmniOnRegion.Points.Count > 0)
            {
                _OmniOnRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.OMNI_FOLDER_HEADER);
                _OmniOnRegion.Tag = new GraphObjectDescriptor(1010);
            }
            SetRegionVisibility();
        }

        private void SetRegionVisibility()
        {
            // Visibility depends only on the provider's active mode and memory flag, not on
            // whether the region has any points.
            _DirectionalOnRegion.Visible = _MaxStableGainDataProvider.IsDirectionalActive && _MaxStableGainDataProvider.IsMemoryEnabled;
            _OmniOnRegion.Visible = _MaxStableGainDataProvider.IsOmniActive && _MaxStableGainDataProvider.IsMemoryEnabled;
        }

        protected override void Decorate()
        {
            if (_IsDecorated)
            {
                return;
            }
            _IsDecorated = true;

            // Both fills use alpha 128 out of 255, so the shading is half transparent.
            _DirectionalOnRegion = new Region();
            _DirectionalOnRegion.RegionStyle = new RegionStyle(
                System.Drawing.Color.FromArgb(128, System.Drawing.Color.Orange),
                FillGradientType.FullyShaded,
                System.Drawing.SystemColors.Window,
                true);

            _OmniOnRegion = new Region();
            _OmniOnRegion.RegionStyle = new RegionStyle(
                System.Drawing.Color.FromArgb(128, System.Drawing.Color.Brown),
                FillGradientType.FullyShaded,
                System.Drawing.SystemColors.Window,
                true);

            // Outlines are built before the regions are added to the graph, so each region is
            // already populated when it is added.
            RegenerateRegions();
            AddRegionToGraphControl(_DirectionalOnRegion, true);
            AddRegionToGraphControl(_OmniOnRegion, true);

            _MaxStableGainDataProvider.MaxStableGainCurvesChanged += new System.EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _MaxStableGainDataProvider.DirectionalStatusChanged += new System.EventHandler(MaxStableGainDataProvider_DirectionalStatusChanged);

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }
            _IsDecorated = false;

            base.UnDecorate();

            // Handlers are removed before the regions are set to null below, because either
            // handler would otherwise dereference a null region.
            _MaxStableGainDataProvider.MaxStableGainCurvesChanged -= new System.EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _MaxStableGainDataProvider.DirectionalStatusChanged -= new System.EventHandler(MaxStableGainDataProvider_DirectionalStatusChanged);

            RemoveRegionFromGraphControl(_DirectionalOnRegion);
            _DirectionalOnRegion = null;
            RemoveRegionFromGraphControl(_OmniOnRegion);
            _OmniOnRegion = null;
        }

        private void MaxStableGainDataProvider_MaxStableGainCurvesChanged(object sender, System.EventArgs e)
        {
            RegenerateRegions();
        }

        /// <summary>
        /// Only visibility changes here; the outlines stay as they were last built.
        /// </summary>
        private void MaxStableGainDataProvider_DirectionalStatusChanged(object sender, System.EventArgs e)
        {
            SetRegionVisibility();
        }
    }
}
