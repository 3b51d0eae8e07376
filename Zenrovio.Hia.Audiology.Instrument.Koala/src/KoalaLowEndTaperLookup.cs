/*
 * Maps Koala low-end adjustment names to two-point tapers and to matching performance labels, and
 * hands any name not listed to the Tesla base lookup. Aliases that share a case, such as the
 * ProAkustik and IIC variants, get identical values, so editing one case changes all of its names.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Koala;

using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

using InspireStringEnums;   // For AudiologyStringKeys

/// <summary>
/// Koala Low End Taper Lookup Class
/// </summary>
public class KoalaLowEndTaperLookup : TeslaTaperLookup
{
    /// <inheritdoc cref="HIATaperLookup"/>
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
        // Matching is exact and case-sensitive, and a null name falls through to default and so to
        // the base class.
        switch (adjustmentName)
        {
            // SMNR Taper
            case "SMNRMaximumAttenuation":
            case "SMNRMaximumAttenuationIIC_ProAkustik":
            case "SMNRMaximumAttenuationIIC":
                // These three names share one taper, so giving the IIC variants their own values
                // needs a separate case.
                return new Taper(new double[] { -1, -6 });

            case "SMNRMaximumAttenuationMandarin":
                return new Taper(new double[] { -1, -6.631 });

            case "SMNRMinimumAttenuation":
                return new Taper(new double[] { -3, -3 });
            
            case "SMNRMinimumAttenuationMandarin":
                return new Taper(new double[] { -5, -5 });

            case "SMNRExpansionThresholdOffsetSlope":
                return new Taper(new double[] { 0, 0.423 });

            case "AHLPerLevelMandarin":
                return new Taper(new double[] { 0, -0.1875 });

            // SNROffsetDefault and its IIC variant have equal values but separate cases, so each
            // must be edited on its own.
            case "SNROffsetDefault":
                return new Taper(new double[] { 3.763, 3.763 });
            case "SNROffsetDefaultIIC":
                return new Taper(new double[] { 3.763, 3.763 });
            case "SNROffsetDefaultMandarin":
                return new Taper(new double[] { 3.48, 3.48 });
            case "AHLPerLevel":
                return new Taper(new double[] { -1, -0.17 });

            case "WindNoiseGainReduction_ProAkustik":
            case "WindNoiseGainReduction":
                return new Taper(new double[] { 0, 0.125 });

            case "Expansion":
            case "ExpansionRIC":
            case "QuietGainReductionCUSTOM_ProAkustik":
            case "QuietGainReductionCUSTOM":
            case "QuietGainReductionRIC_ProAkustik":
            case "QuietGainReductionRIC":
                return new Taper(new double[] { 1, 0.7 });

            case "MachineNoiseGainReduction":
                return new Taper(new double[] { 0, 0.078 });

            default:
                return base.GetAdjustmentTaper(adjustmentName);
        }
    }

    /// <inheritdoc cref="HIATaperLookup"/>
    public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
    {
        // The array length follows the taper's point count, so it depends on the taper passed in
        // rather than on this switch.
        string[] performanceStringList = new string[taperForThisAdjustment.Count];

        switch (adjustmentName)
        {
            case "WindNoiseGainReduction":
            case "WindNoiseGainReduction_ProAkustik":
            case "Expansion":
            // NoiseOnlyGainReduction and SingleMicNoiseReduction get labels here, while their
            // tapers come from the base lookup.
            case "NoiseOnlyGainReduction":
            case "QuietGainReduction":
            case "QuietGainReduction_ProAkustik":
            case "SingleMicNoiseReduction":
            case "MachineNoiseGainReduction":
                // Only slots 0 and 1 are written, so a taper with fewer than two points throws,
                // and any extra slots stay null.
                performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AUDIOLOGY_STR_0198);
                performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.AUDIOLOGY_STR_0194);
                break;
            default:
                // The base result is returned directly, and the array allocated above is
                // discarded.
                return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        return performanceStringList;
    }
}
