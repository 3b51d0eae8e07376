/*
 * Shows a not-connected, no-measured-data watermark label on a verification report graph. Decorate
 * adds one label to the graph control and UnDecorate removes that same label, and a flag keeps
 * each step from running twice in a row.
 */
using System;
using System.Linq;
using System.Text;

using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;


namespace Zenrovio.Inspire.Main
{
    internal class VerificationReportNoMeasuredDataWatermarkDecorator:GraphDecoratorBase
    {
        private bool _IsDecorated;

        /// <summary>
        /// The label added by Decorate. UnDecorate finds it in the graph's label list by equality
        /// and then drops this reference.
        /// </summary>
        private GraphLabel _ConnectionLabel;

        public VerificationReportNoMeasuredDataWatermarkDecorator(IGraphingData graphingData, Side side, GraphControl graphControl) : base(graphingData, side, graphControl)
        {

        }

        /// <inheritdoc />
        protected override void Decorate()
        {
            if (_IsDecorated)
            {
                return;
            }

            _IsDecorated = true;

            // The label is placed at X 1000 and at the vertical midpoint of the Y axis, centered
            // in both directions.
            _ConnectionLabel = new GraphLabel(
                    UITranslator.GetString(InspireStringKeys.Priple_NotConnectedNoMeasuredData),
                    FontTheme.GetFont(ThemeFont.TooltipHeading),
                    ColorTheme.GetColor(ThemeColor.FontVeryVeryLightGray),
                    315.0f,
                    new Border(new LineStyle(), false),
                    Color.Transparent,
                    false,
                    true,
                    false,
                    new Zenrovio.Graphing.GraphControl.PointF(1000f, CalculateMidYAxis()),
                    StringAlignment.Center,
                    StringAlignment.Center,
                    default(AxisType),
                    default(AxisType)
                    );
            _ConnectionLabel.Visible = true;
            GraphControl.Labels.Add(_ConnectionLabel);
            base.Decorate();



        }

        /// <inheritdoc />
        protected override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }

            _IsDecorated = false;

            base.UnDecorate();

            int count = GraphControl.Labels.Count;
            for (int i = 0; i < count; i++)
            {
                // Only the first matching label is removed. The loop stops right after RemoveAt,
                // so the count taken before the loop is never used on the shortened list.
                if (_ConnectionLabel.Equals(GraphControl.Labels[i]))
                {
                    GraphControl.Labels.RemoveAt(i);
                    break;
                }

            }
            _ConnectionLabel = null;
        }

        private float CalculateMidYAxis()
        {
            // Midpoint of the current Y range: for a range of -10 to 120 this gives -10 + 130 / 2
            // = 55.
            return Convert.ToSingle(GraphControl.YAxis.Min + (GraphControl.YAxis.Max - GraphControl.YAxis.Min) / 2);

        }
        
    }
}
