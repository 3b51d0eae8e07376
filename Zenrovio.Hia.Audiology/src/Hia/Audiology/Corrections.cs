using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Conversions between the program's audiology values and the terms of the prescription
    /// libraries (DSL v5, NAL-NL1/NL2), and level classifications used across the model.
    /// </summary>
    public static partial class Corrections
    {
        /// <summary>
        /// Input levels at or above this are the 90 dB SPL sinusoid of the maximum-output
        /// (headroom) response, or the 200 dB marker that stands for it.
        /// </summary>
        private const double HeadRoomInputLevel = 90.0;

        private const double DaysPerMonth = 365.25 / 12.0;

        /// <summary>
        /// Soft, average and loud speech sit at 50, 65 and 80 dB SPL; a level belongs to the
        /// nearest of them (the bounds lie half way: 57.5 and 72.5 dB), and 90 dB and up is the
        /// headroom sinusoid.
        /// </summary>
        public static InputLevel DetermineInputLevel(double inputLevel)
        {
            if (inputLevel >= HeadRoomInputLevel)
            {
                return InputLevel.HeadRoom;
            }
            if (inputLevel > (Constants.AVERAGE_INPUT_LEVEL_MUSIC + Constants.LOUD_INPUT_LEVEL_MUSIC) / 2.0)
            {
                return InputLevel.Loud;
            }
            if (inputLevel > (Constants.SOFT_INPUT_LEVEL_MUSIC + Constants.AVERAGE_INPUT_LEVEL_MUSIC) / 2.0)
            {
                return InputLevel.Average;
            }
            return InputLevel.Soft;
        }

        /// <summary>
        /// The DSL v5 library's name of the hearing-aid style (see Hearing_Aid_Style_DSL5):
        /// behind-the-ear shells (BTE, OTE, RIC) are BTE, an IIC is a deep CIC and the other
        /// CICs shallow ones.
        /// </summary>
        public static string GetDSLHearingAidStyle(Style style)
        {
            Hearing_Aid_Style_DSL5 dslStyle;
            switch (style.StyleToShellCode())
            {
                case ShellCode.ITE:
                    dslStyle = Hearing_Aid_Style_DSL5.ITE;
                    break;
                case ShellCode.ITC:
                    dslStyle = Hearing_Aid_Style_DSL5.ITC;
                    break;
                case ShellCode.CIC:
                    dslStyle = style == Style.IIC ? Hearing_Aid_Style_DSL5.CIC_DEEP : Hearing_Aid_Style_DSL5.CIC_SHALLOW;
                    break;
                default:
                    dslStyle = Hearing_Aid_Style_DSL5.BTE;
                    break;
            }
            return dslStyle.ToString();
        }

        /// <summary>
        /// The age DSL v5 works with, in months (fractional) from birth to the given date; never
        /// negative.
        /// </summary>
        public static double GetDSLIOAge(DateTime now, DateTime birthDate)
        {
            double months = (now - birthDate).TotalDays / DaysPerMonth;
            return Math.Max(0.0, months);
        }

        /// <summary>
        /// The NAL libraries take the date of birth as the number yyyymmdd; 0 stands for an
        /// unknown date (treated as an adult).
        /// </summary>
        public static int GetNALBirthDate(DateTime birthDate)
        {
            if (birthDate == DateTime.MinValue)
            {
                return 0;
            }
            return birthDate.Year * 10000 + birthDate.Month * 100 + birthDate.Day;
        }

        /// <summary>
        /// NAL-NL1 knows CIC, ITC, ITE and BTE; behind-the-ear shells (BTE, OTE, RIC) count as BTE.
        /// </summary>
        public static NalStyle ConvertAudiologyStyleToNalStyle(Style style)
        {
            switch (style.StyleToShellCode())
            {
                case ShellCode.CIC:
                    return NalStyle.CIC;
                case ShellCode.ITC:
                    return NalStyle.ITC;
                case ShellCode.ITE:
                    return NalStyle.ITE;
                default:
                    return NalStyle.BTE;
            }
        }

        /// <summary>
        /// The acoustic transform procedure that measures the given RECD: a foam plug is the
        /// HA1/HA2 tip procedure, an earmold the HA1/HA2 mold one.
        /// </summary>
        public static Acoustic_Transform_Procedures GetAcousticTransformProcedure(Recd_Type recdType)
        {
            switch (recdType)
            {
                case Recd_Type.Average:
                    return Acoustic_Transform_Procedures.AVERAGE;
                case Recd_Type.IRE:
                    return Acoustic_Transform_Procedures.IRE;
                case Recd_Type.HA1_FoamPlug:
                    return Acoustic_Transform_Procedures.HA1_TIP;
                case Recd_Type.HA2_FoamPlug:
                    return Acoustic_Transform_Procedures.HA2_TIP;
                case Recd_Type.HA1_EarMold:
                    return Acoustic_Transform_Procedures.HA1_MOLD;
                case Recd_Type.HA2_EarMold:
                    return Acoustic_Transform_Procedures.HA2_MOLD;
                case Recd_Type.ARE:
                    return Acoustic_Transform_Procedures.ARE;
                case Recd_Type.AutoREM:
                    return Acoustic_Transform_Procedures.AutoREM;
                default:
                    throw new ArgumentOutOfRangeException(nameof(recdType), recdType, "No acoustic transform procedure for this RECD type.");
            }
        }

        /// <summary>
        /// The acoustic transform procedure that measures the given REUG: a sound field at 0, 45
        /// or 90 degrees.
        /// </summary>
        public static Acoustic_Transform_Procedures GetAcousticTransformProcedure(Reug_Type reugType)
        {
            switch (reugType)
            {
                case Reug_Type.Average:
                    return Acoustic_Transform_Procedures.AVERAGE;
                case Reug_Type.Soundfield0:
                    return Acoustic_Transform_Procedures.SF0;
                case Reug_Type.Soundfield45:
                    return Acoustic_Transform_Procedures.SF45;
                case Reug_Type.Soundfield90:
                    return Acoustic_Transform_Procedures.SF90;
                case Reug_Type.AutoREM:
                    return Acoustic_Transform_Procedures.AutoREM;
                default:
                    throw new ArgumentOutOfRangeException(nameof(reugType), reugType, "No acoustic transform procedure for this REUG type.");
            }
        }

        /// <summary>
        /// A matrix (output/gain[/slope]) carries no receiver of its own; only a matrix that says
        /// which receiver it belongs to could name one, so a plain matrix gives Unknown.
        /// </summary>
        public static RICReceiverTypeEnum GetReceiverTypeFromMatrix(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            return RICReceiverTypeEnum.Unknown;
        }

        /// <summary>
        /// Offsets that turn a speech level measured in third-octave bands into the level of a
        /// sinusoid that fills one firmware channel as much: 10·log10(channel width / third-octave
        /// width) at each channel centre. The channels are the 500 Hz wide ones of the 8 kHz
        /// firmware (the lowest 200 Hz wide, 50 to 250 Hz).
        /// </summary>
        public static class NarrowBandCorrections
        {
            private static readonly Lazy<SortedList<int, double>> _table = new Lazy<SortedList<int, double>>(() =>
            {
                var table = new SortedList<int, double>();
                int[] centres = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
                for (int i = 0; i < centres.Length; i++)
                {
                    double channelWidth = i == 0 ? 200.0 : 500.0;
                    double thirdOctaveWidth = centres[i] * (Math.Pow(10.0, 0.05) - Math.Pow(10.0, -0.05));
                    table.Add(centres[i], Math.Round(10.0 * Math.Log10(channelWidth / thirdOctaveWidth), 3));
                }
                return table;
            });

            public static SortedList<int, double> Table => _table.Value;
        }
    }
}
