/*
 * Adds a shaded warning region above the FDA warning level to a graph control and shows or hides
 * it according to the graphing data. The region is built once, on first use of FDAWarningRegion,
 * and reused across decorate cycles. Decorate adds the region, and UnDecorate hides and removes
 * it. Its visibility follows CanShowFDAWarning when decorating and whenever GraphDisplayType
 * changes.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;

namespace Zenrovio.Inspire.Main
{
    public class FDAWarningDecorator : GraphDecoratorBase
    {
        private Boolean AppliedDecoration;
        private Region _FDAWarningRegion;

        public FDAWarningDecorator(IGraphingData graphingData, Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        protected override void Decorate()
        {
            // Decorating again first removes the region, so repeated Decorate calls do not add it
            // to the graph control twice.
            if (AppliedDecoration)
            {
                UnDecorate();
            }
            if (!GraphingData.IsSideSupported)
            {
                return;
            }
            AppliedDecoration = true;
            // Visibility is set before the region is added, so the region enters the graph already
            // shown or hidden.
            UpdateRegionVisibility();
            AddRegionToGraphControl(FDAWarningRegion);

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }
            AppliedDecoration = false;
            FDAWarningRegion.Visible = false;
            RemoveRegionFromGraphControl(FDAWarningRegion);
            
            base.UnDecorate();
        }

        public int FDA_WARNING_LEVEL
        {
            get { return CommonFittingDataFunctions.FDA_WARNING_LEVEL; }
        }

        public Region FDAWarningRegion
        {
            get
            {
                if (_FDAWarningRegion == null)
                {
                    _FDAWarningRegion = new Region();
                    // Red at alpha 96 of 255 makes the fill partly transparent.
                    _FDAWarningRegion.RegionStyle = new RegionStyle(System.Drawing.Color.FromArgb(96, System.Drawing.Color.Red), FillGradientType.None,
                        System.Drawing.SystemColors.Window, true);
                    _FDAWarningRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FDAInBandLevelExplaination);
                    _FDAWarningRegion.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.FDAWarningRegion);
                    // The four corners enclose a rectangle that runs across X from 1 to 10000 and
                    // from FDA_WARNING_LEVEL up to 150 in Y.
                    _FDAWarningRegion.Points.Add(new PointF(1f, FDA_WARNING_LEVEL));
                    _FDAWarningRegion.Points.Add(new PointF(1f, 150f));
                    _FDAWarningRegion.Points.Add(new PointF(10000f, 150f));
                    _FDAWarningRegion.Points.Add(new PointF(10000f, FDA_WARNING_LEVEL));
                }
                return _FDAWarningRegion;
            }
        }

        private void UpdateRegionVisibility()
        {
            FDAWarningRegion.Visible = GraphingData.CanShowFDAWarning;
        }

        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            if (e.PropertyName == "GraphDisplayType")
            {
                UpdateRegionVisibility();
            }
        }
    }
}
