/*
 * Supplies product-specific tapers and performance labels for named adjustments, on top of the
 * Tesla taper lookup. GetAdjustmentTaper maps an adjustment name to a new two-entry Taper, lets
 * several names share one case, and hands any unlisted name (null included) to the base lookup.
 * FillPerformanceStringList labels a fixed set of noise and gain-reduction names On and Auto and
 * defers every other name to the base.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    public class KoalaEntryLevelTaperLookup : TeslaTaperLookup
    {
        /// <summary>
        /// Names are matched by exact, case-sensitive comparison, so a suffixed variant such as
        /// _ProAkustik or Mandarin needs its own case label or it falls to the base taper.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "SMNRMaximumAttenuation":
                case "SMNRMaximumAttenuationIIC_ProAkustik":
                case "SMNRMaximumAttenuationIIC":
                    return new Taper(new double[2]
                    {
                        -1.0,
                        -6.0
                    });

                case "SMNRMaximumAttenuationMandarin":
                    return new Taper(new double[2]
                    {
                        -1.0,
                        -6.631
                    });

                case "SMNRMinimumAttenuation":
                    return new Taper(new double[2]
                    {
                        -3.0,
                        -3.0
                    });

                case "SMNRMinimumAttenuationMandarin":
                    return new Taper(new double[2]
                    {
                        -5.0,
                        -5.0
                    });

                case "SMNRExpansionThresholdOffsetSlope":
                    return new Taper(new double[2]
                    {
                        0.0,
                        0.423
                    });

                case "AHLPerLevelMandarin":
                    return new Taper(new double[2]
                    {
                        0.0,
                        -0.1875
                    });

                // The default and IIC SNR offsets hold identical values but are separate cases, so
                // either can change without affecting the other.
                case "SNROffsetDefault":
                    return new Taper(new double[2]
                    {
                        3.763,
                        3.763
                    });

                case "SNROffsetDefaultIIC":
                    return new Taper(new double[2]
                    {
                        3.763,
                        3.763
                    });

                case "SNROffsetDefaultMandarin":
                    return new Taper(new double[2]
                    {
                        3.48,
                        3.48
                    });

                case "AHLPerLevel":
                    return new Taper(new double[2]
                    {
                        -1.0,
                        -0.17
                    });

                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    return new Taper(new double[2] {0.0, 0.125});

                // The builder creates quiet gain reduction as an HIAExpansionAdjustment, and these
                // expansion and quiet-gain-reduction names all get the same taper.
                case "Expansion":
                case "ExpansionRIC":
                case "QuietGainReductionCUSTOM_ProAkustik":
                case "QuietGainReductionCUSTOM":
                case "QuietGainReductionRIC_ProAkustik":
                case "QuietGainReductionRIC":
                    return new Taper(new double[2] {1.0, 0.7});

                case "MachineNoiseGainReduction":
                    return new Taper(new double[2] {0.0, 0.078});

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// The array is sized from the taper's Count, but for the listed names only slots 0 and 1
        /// are written. A two-entry taper gets exactly On and Auto, a longer one leaves later slots
        /// null, and one with fewer than two entries throws IndexOutOfRangeException. This name
        /// list is separate from GetAdjustmentTaper's, so, for example, QuietGainReductionRIC gets
        /// its taper above but its labels from the base.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            string[] info = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                case "QuietGainReduction":
                case "QuietGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                case "WindNoiseGainReduction_ProAkustik":
                case "Expansion":
                case "MachineNoiseGainReduction":
                case "NoiseOnlyGainReduction":
                case "SingleMicNoiseReduction":
                case "SingleMicNoiseReduction_ProAkustik":
                    // The labels are fetched through AudiologyTranslator on every call rather than
                    // cached.
                    info[0] = AudiologyTranslator.GetString(AudiologyStringKeys.InfoTextOn);
                    info[1] = AudiologyTranslator.GetString(AudiologyStringKeys.InfoTextAuto);
                    return info;
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }
    }
}
