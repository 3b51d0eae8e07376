using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The corrections and tables that target generation uses. Tables of published or measured
    /// data (the extended Seewald maximum outputs, the RETSPL,
    /// the NAL-RP profound corrections, the matrix-ranking offsets) report missing values
    /// (Constants.NO_DATA, or no entries) instead of numbers.
    /// </summary>
    public static partial class Corrections
    {
        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero (2.5 gives 3, -2.5 gives -3),
        /// unlike Math.Round's default rounding to even.
        /// </summary>
        public static double SmartRound(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The REUG type that an acoustic transform procedure measures: the sound-field procedures
        /// give their angle (the free field is the 0 degree field), AutoREM gives AutoREM, and
        /// every other procedure uses the average REUG.
        /// </summary>
        public static Reug_Type GetReugType(Acoustic_Transform_Procedures procedure)
        {
            switch (procedure)
            {
                case Acoustic_Transform_Procedures.SF0:
                case Acoustic_Transform_Procedures.ATP_free_field:
                    return Reug_Type.Soundfield0;
                case Acoustic_Transform_Procedures.SF45:
                    return Reug_Type.Soundfield45;
                case Acoustic_Transform_Procedures.SF90:
                    return Reug_Type.Soundfield90;
                case Acoustic_Transform_Procedures.AutoREM:
                    return Reug_Type.AutoREM;
                default:
                    return Reug_Type.Average;
            }
        }

        /// <summary>
        /// NAL-NL2 knows BTE, CIC, ITC, ITE and receiver-in-canal (RITC) aids; behind-the-ear
        /// shells other than the receiver-in-canal ones count as BTE.
        /// </summary>
        public static Nal2Style ConvertAudiologyStyleToNal2Style(Style style)
        {
            switch (style.StyleToShellCode())
            {
                case ShellCode.CIC:
                    return Nal2Style.CIC;
                case ShellCode.ITC:
                    return Nal2Style.ITC;
                case ShellCode.ITE:
                    return Nal2Style.ITE;
                case ShellCode.RIC:
                    return Nal2Style.RITC;
                default:
                    return Nal2Style.BTE;
            }
        }

        /// <summary>
        /// True when the soft level raised by 5 dB is still below the moderate (average) level;
        /// 50 and 65 give true (55 &lt; 65), 60 and 65 give false.
        /// </summary>
        public static bool CanSoftLevelBeRaisedBy5AndStayBelowModerateLevel(int softLevel, int averageLevel)
        {
            return softLevel + 5 < averageLevel;
        }

        /// <summary>
        /// The compression ratio at each frequency of the lower curve that the upper curve also
        /// holds: the input step between the two levels over the output step between the two
        /// curves. Inputs of 50 and 65 with outputs of 70 and 77.5 give 15 / 7.5 = 2. A step of
        /// zero or less is taken as float.Epsilon, so the ratio stays finite and positive; a point
        /// missing in either curve gives a missing ratio.
        /// </summary>
        public static Curve BuildCompressionRatioForEachFrequency(int lowerLevel, int upperLevel, Curve lowerCurve, Curve upperCurve)
        {
            var ratios = new Curve();
            foreach (int frequency in lowerCurve.Keys.Where(upperCurve.ContainsKey))
            {
                double lower = lowerCurve[frequency];
                double upper = upperCurve[frequency];
                if (lower == Constants.NO_DATA || upper == Constants.NO_DATA)
                {
                    ratios.Add(frequency, Constants.NO_DATA);
                    continue;
                }

                double outputStep = upper - lower;
                if (outputStep < float.Epsilon)
                {
                    outputStep = float.Epsilon;
                }
                ratios.Add(frequency, (upperLevel - lowerLevel) / outputStep);
            }
            return ratios;
        }

        /// <summary>
        /// The 100 Hz frequency grid, 100 to 8000 Hz (80 points), on which the RECD and REUG
        /// transforms are looked up.
        /// </summary>
        public static readonly Lazy<int[]> OneHundredHertzFrequencies =
            new Lazy<int[]>(() => Enumerable.Range(1, 80).Select(step => step * 100).ToArray());

        /// <summary>
        /// The reference equivalent threshold SPL by audiometric frequency, which turns dB HL into
        /// dB SPL. Every point is missing (Constants.NO_DATA); adding it to a curve leaves that curve's points missing.
        /// </summary>
        public static readonly Lazy<Curve> RetsplData =
            new Lazy<Curve>(() => new Curve(Audiogram.FREQUENCIES));

        /// <summary>
        /// The NAL-RP correction for profound losses, by correction row (0 to 5, from the 2 kHz
        /// threshold: (T2000 - 95) / 5) and NAL-R frequency column (250 to 8000 Hz, 10 columns).
        /// Every entry is Constants.NO_DATA.
        /// </summary>
        public static readonly int[,] Profound_NAL_R_Table = NoDataTable(6, 10);

        /// <summary>
        /// The extended Seewald maximum output, keyed "frequency_threshold" (for example
        /// "1000_55"; thresholds above 120 use the 120 row). The table holds no entries,
        /// so every lookup misses.
        /// </summary>
        public static class ExtendedSeewald
        {
            public static readonly IDictionary<string, double> Table =
                new ReadOnlyDictionary<string, double>(new Dictionary<string, double>());
        }

        /// <summary>
        /// One-time offsets used while the maximum-gain target is built for matrix ranking: the
        /// difference between the competitor's targets and the program's for the microphone
        /// location effect of full shells, and for power tubing. The measured offsets are in no
        /// file of the program, so both lists are empty (a conversion of them gives missing
        /// values, which the callers skip).
        /// </summary>
        public static class MatrixRankingCorrections
        {
            public static readonly SortedList<int, double> MLE = new SortedList<int, double>();

            public static readonly SortedList<int, double> PowerTubingDifference = new SortedList<int, double>();
        }

        private static int[,] NoDataTable(int rows, int columns)
        {
            var table = new int[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    table[row, column] = Constants.NO_DATA;
                }
            }
            return table;
        }
    }
}
