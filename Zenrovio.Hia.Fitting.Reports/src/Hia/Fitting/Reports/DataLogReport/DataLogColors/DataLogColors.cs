/*
 * Shared color palettes for the data-log report, grouped by what they paint. Every member is a
 * static readonly Color, so the structs hold no instance state and are read by name only. Most
 * categories come as numbered pairs, first and second color, and some side colors are copied from
 * ReportTools when a struct's statics are first initialized.
 */
using System.Drawing;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors
{
    /// <summary>
    /// Each feature category has a first and a second color; DefaultColor1 is the only one with no
    /// partner.
    /// </summary>
    struct FeaturesColors
    {
        public static readonly Color NormalColor1 = Color.LightGray;
        public static readonly Color NormalColor2 = Color.FromArgb(0xff, 0x66, 0x66, 0x66);

        public static readonly Color QuietColor1 = Color.FromArgb(0xff, 0xff, 0xff, 0x33);
        public static readonly Color QuietColor2 = Color.FromArgb(0xff, 0xff, 0xff, 0x99);

        public static readonly Color WindColor1 = Color.FromArgb(0xff, 0x66, 0xcc, 0x33);
        public static readonly Color WindColor2 = Color.FromArgb(0xff, 0xbb, 0xee, 0x99);

        public static readonly Color MechanicalColor1 = Color.FromArgb(0xff, 0xcc, 0xcc, 0xff);
        public static readonly Color MechanicalColor2 = Color.FromArgb(0xff, 0xff, 0xff, 0xff);

        public static readonly Color OtherColor1 = Color.FromArgb(0xff, 0xff, 0x99, 0x00);
        public static readonly Color OtherColor2 = Color.FromArgb(0xff, 0xff, 0xff, 0xff);

        public static readonly Color DefaultColor1 = Color.FromArgb(0xff, 0xff, 0xff, 0xff);

        /// <summary>
        /// Both noise-only values are equal, so any blend between them shows one solid color.
        /// </summary>
        public static readonly Color NoiseOnlyColor1 = Color.Black;
        public static readonly Color NoiseOnlyColor2 = Color.Black;
    }

    /// <summary>
    /// DefaultText and BlackText hold the same value but are separate fields, so either can be
    /// changed without affecting the other.
    /// </summary>
    struct TextColors
    {
        public static readonly Color DefaultText = Color.Black;

        public static readonly Color BlackText = Color.Black;

        public static readonly Color WhiteText = Color.White;
    }


    struct DecorationColors
    {
        public static readonly Color DirectionalUsageHeader = Color.FromArgb(0xff, 0x99, 0x00, 0xff);

        public static readonly Color BorderColor = Color.FromArgb(0xff, 0x99, 0x99, 0x99);

        public static readonly Color TableBorderColor = Color.FromArgb(0xff, 0x99, 0x99, 0x99);

        public static readonly Color TableColor = Color.FromArgb(0xff, 0xe0, 0xe0, 0xe0);

        public static readonly Color RecommendationColor = Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc);

        public static readonly Color TableBodyColor = Color.White;
    }
    /// <summary>
    /// The three-argument FromArgb overload sets alpha to 255, so both header colors are opaque;
    /// the two fields hold the same value.
    /// </summary>
    struct PageHeaderColors
    {
        public static readonly Color ZenrovioFGC = Color.FromArgb(0x26, 0x57, 0x86);
        public static readonly Color ZenrovioSGC = Color.FromArgb(0x26, 0x57, 0x86);
    }

    /// <summary>
    /// Color is a value type, so LeftEar and RightEar keep the ReportTools values read at static
    /// initialization and do not follow later changes.
    /// </summary>
    struct EarColors
    {
        public static readonly Color DefaultEar = Color.White;
        public static readonly Color LeftEar = ReportTools.LeftSideColor;
        public static readonly Color RightEar = ReportTools.RightSideColor;
    }

    /// <summary>
    /// Each ear's column pair starts at the same ReportTools side color used by EarColors and ends
    /// at a fixed color.
    /// </summary>
    struct ChartGradientColors
    {
        public static readonly Color LeftEarColumnColor1 = ReportTools.LeftSideColor;
        public static readonly Color LeftEarColumnColor2 = Color.FromArgb(0xff, 0xb6, 0xc7, 0xfc);

        public static readonly Color RightEarColumnColor1 = ReportTools.RightSideColor;
        public static readonly Color RightEarColumnColor2 = Color.FromArgb(0xff, 0xff, 0x9d, 0x00);

        public static readonly Color ColumnBackColor1 = Color.FromArgb(0xff, 0x66, 0x66, 0x66);
        public static readonly Color ColumnBackColor2 = Color.LightGray;

        public static readonly Color ChartBackColor1 = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
        public static readonly Color ChartBackColor2 = Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc);
    }

}
