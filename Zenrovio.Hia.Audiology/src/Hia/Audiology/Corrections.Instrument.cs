using System;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The corrections that the instrument model and its indicators use: hearing level to sound
    /// pressure level, the real-ear mode of an RECD type, and the default ABR nHL-to-eHL
    /// conversion.
    /// </summary>
    public static partial class Corrections
    {
        /// <summary>
        /// Turns a hearing level (dB HL) at an audiometric frequency into dB SPL by adding the
        /// RETSPL of that frequency. A missing hearing level, or a frequency whose RETSPL is
        /// missing (see RetsplData), gives Constants.NO_DATA.
        /// </summary>
        public static double FromHLToSPL(long frequency, long hearingLevel)
        {
            double retspl;
            if (hearingLevel == Constants.NO_DATA
                || frequency < int.MinValue || frequency > int.MaxValue
                || !RetsplData.Value.TryGetValue((int)frequency, out retspl)
                || retspl == Constants.NO_DATA)
            {
                return Constants.NO_DATA;
            }
            return hearingLevel + retspl;
        }

        /// <summary>
        /// The real-ear mode an RECD type stands for: the average RECD is the average mode; an
        /// RECD measured in a coupler (IRE, HA1/HA2 foam plug or ear mold) is a custom curve that
        /// the model keeps per type; the advanced real-ear RECD is the advanced measured mode;
        /// AutoREM is AutoREM; a computed RECD comes from a measurement.
        /// </summary>
        public static RealEarMode GetRealEarMode(Recd_Type recdType)
        {
            switch (recdType)
            {
                case Recd_Type.Average:
                    return RealEarMode.Average;
                case Recd_Type.IRE:
                case Recd_Type.HA1_FoamPlug:
                case Recd_Type.HA2_FoamPlug:
                case Recd_Type.HA1_EarMold:
                case Recd_Type.HA2_EarMold:
                    return RealEarMode.Custom;
                case Recd_Type.ARE:
                    return RealEarMode.AdvancedMeasured;
                case Recd_Type.AutoREM:
                    return RealEarMode.AutoREM;
                case Recd_Type.Computed:
                    return RealEarMode.Measured;
                default:
                    return RealEarMode.None;
            }
        }

        /// <summary>
        /// The default correction from ABR thresholds in dB nHL to estimated hearing levels
        /// (dB eHL), at the ABR frequencies that the DSL v5 preferences list (250 to 6000 Hz).
        /// Every point is missing (Constants.NO_DATA), as in the other correction tables; a clinic's own conversion
        /// replaces it.
        /// </summary>
        public static readonly Lazy<Curve> NHLToEHLConversionData =
            new Lazy<Curve>(() => new Curve(new[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 }));
    }
}
