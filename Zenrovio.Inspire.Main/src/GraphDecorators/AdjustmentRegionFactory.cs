/*
 * Builds the shaded graph regions for the soft, medium and loud response levels and the maximum
 * output level. Each region gets a fixed RGB colour with the caller's alpha, a translated legend
 * text, and a GraphObjectDescriptor tag. The tag values fall from soft to max output. Alpha is
 * passed straight to Color.FromArgb, which throws ArgumentException outside 0–255.
 */
using System;
using System.Drawing;
using InspireStringEnums;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Color = System.Drawing.Color;
using Region = Zenrovio.Graphing.GraphControl.Region;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public static class AdjustmentRegionFactory
    {
        /// <summary>
        /// Dispatches on the input level; any value outside the four handled levels throws
        /// ArgumentException naming that value.
        /// </summary>
        public static Region CreateRegion(CurveInputLevel inputLevel, int alpha)
        {
            switch (inputLevel)
            {
                case CurveInputLevel.Soft:
                    return CreateSoftResponseRegion(alpha);

                case CurveInputLevel.Medium:
                    return CreateAverageResponseRegion(alpha);

                case CurveInputLevel.Loud:
                    return CreateLoudResponseRegion(alpha);

                case CurveInputLevel.MaxOutput:
                    return CreateMaxOutputRegion(alpha);

                default:
                    throw new ArgumentException(@"Unknown CurveInputLevel: " + inputLevel);
            }
        }

        /// <summary>
        /// Soft-level region; only its alpha comes from the caller, while its colour and tag are
        /// fixed.
        /// </summary>
        private static Region CreateSoftResponseRegion(int alpha)
        {
            Region maxoutRegion = new Region();

            maxoutRegion.RegionStyle = new RegionStyle(Color.FromArgb(alpha, 135, 206, 235), FillGradientType.None,
                                                       SystemColors.Window, true);
            maxoutRegion.LegendText = UITranslator.GetString(InspireStringKeys.IDS_SOFT_RANGE);
            maxoutRegion.Tag = new GraphObjectDescriptor(220);

            return maxoutRegion;
        }

        /// <summary>
        /// Medium-level region, labelled with the sound range legend string.
        /// </summary>
        private static Region CreateAverageResponseRegion(Int32 alpha)
        {
            Region maxoutRegion = new Region();

            maxoutRegion.RegionStyle = new RegionStyle(Color.FromArgb(alpha, 50, 205, 50), FillGradientType.None,
                                                       SystemColors.Window, true);
            maxoutRegion.LegendText = UITranslator.GetString(InspireStringKeys.IDS_SOUND_RANGE);
            maxoutRegion.Tag = new GraphObjectDescriptor(210);

            return maxoutRegion;
        }

        /// <summary>
        /// Loud-level region, labelled with the loud audiogram legend string.
        /// </summary>
        private static Region CreateLoudResponseRegion(Int32 alpha)
        {
            Region maxoutRegion = new Region();

            maxoutRegion.RegionStyle = new RegionStyle(Color.FromArgb(alpha, 238, 130, 238), FillGradientType.None,
                                                       SystemColors.Window, true);
            maxoutRegion.LegendText = UITranslator.GetString(InspireStringKeys.IDS_AUDIOGRAM_LEGEND_LOUD);
            maxoutRegion.Tag = new GraphObjectDescriptor(200);

            return maxoutRegion;
        }

        /// <summary>
        /// Maximum output region, labelled with the output limit legend string.
        /// </summary>
        private static Region CreateMaxOutputRegion(Int32 alpha)
        {
            Region maxoutRegion = new Region();

            // The RGB channels are all zero, so only the alpha sets how strongly this region
            // shades the graph.
            maxoutRegion.RegionStyle =
                new RegionStyle(Color.FromArgb(alpha, 0, 0, 0), FillGradientType.None, SystemColors.Window, true);
            maxoutRegion.LegendText = UITranslator.GetString(InspireStringKeys.IDS_OUTPUT_LIMIT);
            maxoutRegion.Tag = new GraphObjectDescriptor(190);

            return maxoutRegion;
        }
    }
}
