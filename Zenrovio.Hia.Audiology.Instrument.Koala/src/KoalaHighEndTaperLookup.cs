/*
 * Supplies this product's taper values and performance-slot labels by adjustment name, falling
 * back to the Tesla lookup for any name not listed. Labels are built from translated strings and
 * cached in the inherited performanceStringTable, so each name is translated at most once per
 * lookup instance.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Taper table for the Koala high-end product; only the names listed in its switches differ
    /// from the Tesla base.
    /// </summary>
    [SuppressMessage("Performance", "CA1822:MarkMembersAsStatic", Justification = "Instance dependent.")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Updated on 27/07/2017 XMLDOC-2: Need to validate the nonnull argument for the public method.")]
    [SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This class provides as table look-up of HIA taper values.")]
    public class KoalaHighEndTaperLookup : TeslaTaperLookup
    {
        /// <summary>
        /// Names are matched exactly and case-sensitively, and stacked case labels share one taper;
        /// a fresh Taper is built on every call.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Every taper in this switch has three values, one per performance slot, which
                // FillPerformanceStringList relies on when it writes slots 0 to 2.
                case "SMNRMaximumAttenuation":
                case "SMNRMaximumAttenuationIIC_ProAkustik":
                case "SMNRMaximumAttenuationIIC":
                    return new Taper(new double[] { -1, -6, -8 });
                case "SMNRMaximumAttenuationMandarin":
                    return new Taper(new double[] { -1, -6.631, -8.795 });
                case "SMNRMinimumAttenuation":
                    return new Taper(new double[] { -3, -3, -3 });
                case "SMNRMinimumAttenuationMandarin":
                    return new Taper(new double[] { -5, -5, -5 });
                case "SMNRExpansionThresholdOffsetSlope":
                    return new Taper(new double[] { 0, .423, 0 });
                case "AHLPerLevelMandarin":
                    return new Taper(new double[] { 0, -0.1875, -0.242 });
                case "SNROffsetDefault":
                    return new Taper(new double[] { 3.763, 3.763, 3.763 });
                case "SNROffsetDefaultIIC":
                    return new Taper(new double[] { 3.763, 3.763, 3.763 });
                case "SNROffsetDefaultMandarin":
                    return new Taper(new double[] { 3.48, 3.48, 3.48 });
                case "AHLPerLevel":
                    return new Taper(new double[] { -1, -.17, -.22 });
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    return new Taper(new double[] { 0, .125, .25 });
                case "Expansion":
                case "ExpansionRIC":
                case "QuietGainReductionCUSTOM_ProAkustik":
                case "QuietGainReductionCUSTOM":
                    return new Taper(new double[] { 1, .77, .77 });
                case "QuietGainReductionRIC_ProAkustik":
                case "QuietGainReductionRIC":
                    return new Taper(new double[] { 1, .7, .7 });
                case "MachineNoiseGainReduction":
                    return new Taper(new double[] { 0, 0.078, 0.1716 });
                case "MusicAdaptation":
                case "MusicAdaptation_MusicMemoryEnvironment":
                    return new Taper(new double[] { 0, 1, 2 });
                // Any name not listed, including a differently cased one, gets the Tesla taper.
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Returns the cached labels when present; otherwise builds them for the listed names,
        /// stores them, and returns the same array that was stored, so later callers share that
        /// instance.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array length comes from the taper, but the cases below write indices 0 to 2, so
            // they need a taper with at least three entries.
            string[] performanceStrings = new string[taperForThisAdjustment.Count];

            // The label names listed here are not all the same as the taper names above, so a name
            // can get labels here while its taper comes from the base lookup.
            switch (adjustmentName)
            {
                case "Expansion":
                case "QuietGainReduction_ProAkustik":
                case "QuietGainReduction":
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                case "MachineNoiseGainReduction":
                case "NoiseOnlyGainReduction":
                case "SingleMicNoiseReduction":
                case "SingleMicNoiseReduction_ProAkustik":
                case "MusicAdaptation":
                    performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot0);
                    performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot1);
                    performanceStrings[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot2);

                    // Caching happens before returning; a second call for the same name hits the
                    // ContainsKey branch and skips translation.
                    this.performanceStringTable.Add(adjustmentName, performanceStrings);
                    return performanceStrings;

                // Differs from the shared case only in slot 0, which uses UntitleSlot3 instead of
                // UntitleSlot0.
                case "MusicAdaptation_MusicMemoryEnvironment":
                    performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot3);
                    performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot1);
                    performanceStrings[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UntitleSlot2);

                    performanceStringTable.Add(adjustmentName, performanceStrings);
                    return performanceStrings;

                // Unlisted names go to the base lookup, and no entry is added to the table here.
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        public KoalaHighEndTaperLookup()
        {
        }
    }
}
