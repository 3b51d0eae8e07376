/*
 * Supplies the model-specific parts that the Roxo1 builder base obtains through overridable create
 * and lookup methods: the edges of eight DSP channels, twelve bands, a taper lookup, and the
 * adjustments this model offers or leaves out. Most methods return a fixed result, but two are
 * gated. The noise-only attack release depends on a firmware version read from the instrument, and
 * the noise-only gain reduction depends on a feature listed in the instrument definition. The
 * methods keep no state of their own, so each call builds a new object or returns null
 * independently of the others.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Globalization;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
    /// <summary>
    /// Same channel layout as the 800 builder but with twelve bands, and several adjustments that
    /// the 800 leaves out are created here.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RenoRIC1600InstrumentBuilder : Roxo1InstrumentBuilder
    {
        /// <summary>
        /// Eight channels, 0 to 7, with the same edges as the 800; any other index throws.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // Channels 0 and 1 end at 250 and 750 Hz, at or below the 750 Hz cutoff that
            // RenoRIC1600ThresholdSpectrumType tests, so keep that cutoff in mind when moving the
            // channel 1 edge.
            switch (channelIndex)
            {
                case 0:
                    lowFrequency = 100;
                    highFrequency = 250;
                    break;
                case 1:
                    lowFrequency = 250;
                    highFrequency = 750;
                    break;
                case 2:
                    lowFrequency = 750;
                    highFrequency = 1750;
                    break;
                case 3:
                    lowFrequency = 1750;
                    highFrequency = 2750;
                    break;
                case 4:
                    lowFrequency = 2750;
                    highFrequency = 3750;
                    break;
                case 5:
                    lowFrequency = 3750;
                    highFrequency = 4750;
                    break;
                case 6:
                    lowFrequency = 4750;
                    highFrequency = 5750;
                    break;
                case 7:
                    lowFrequency = 5750;
                    // The top channel ends at 8000 Hz, above the 7750 Hz upper edge of band 11.
                    highFrequency = 8000;
                    break;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an Destiny1600.", channelIndex));
            }
        }

        /// <summary>
        /// Twelve bands, 0 to 11, each 500 Hz wide up to 4750 (band 6 runs 2750 to 3250), then 4750
        /// to 5750 and 5750 to 7750.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // The arguments after the index are upper edge, lower edge and centre, and the centre
            // is not always the midpoint: band 0 spans 0 to 250 around 200, and band 11 spans 5750
            // to 7750 around 6000. Bands 6 to 9 split the 800's 2750 to 3750 and 3750 to 4750
            // bands in two, which is where the two extra bands come from.
            switch (index)
            {
                case 0:
                    return new Band(index, 250, 0, 200, innerBandAdjustment, parentMemory);
                case 1:
                    return new Band(index, 750, 250, 500, innerBandAdjustment, parentMemory);
                case 2:
                    return new Band(index, 1250, 750, 1000, innerBandAdjustment, parentMemory);
                case 3:
                    return new Band(index, 1750, 1250, 1500, innerBandAdjustment, parentMemory);
                case 4:
                    return new Band(index, 2250, 1750, 2000, innerBandAdjustment, parentMemory);
                case 5:
                    return new Band(index, 2750, 2250, 2500, innerBandAdjustment, parentMemory);
                case 6:
                    return new Band(index, 3250, 2750, 3000, innerBandAdjustment, parentMemory);
                case 7:
                    return new Band(index, 3750, 3250, 3500, innerBandAdjustment, parentMemory);
                case 8:
                    return new Band(index, 4250, 3750, 4000, innerBandAdjustment, parentMemory);
                case 9:
                    return new Band(index, 4750, 4250, 4500, innerBandAdjustment, parentMemory);
                case 10:
                    return new Band(index, 5750, 4750, 5000, innerBandAdjustment, parentMemory);
                case 11:
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
                default:
                    // Indexes outside 0 to 11 throw AudiologyException rather than returning a
                    // band.
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an RenoRIC400.", index));
            }
        }


        [ExcludeFromCodeCoverage]
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            // Returning null means no low threshold adjustment is built for this model, as in the
            // 800 builder.
            return null;
        }

        /// <summary>
        /// Offered when firmware version is 2.16 or higher, or 0 when no version number was read.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            // For example, a reported 2.15 yields null, while 2.16 or 2.2 yields the adjustment.
            double fwVersion = ((HIAInstrument)ai).GetParamValue(MemoryTypeID.MEM_STND_MISC_F, ParamIdentifier.PARAM_ALL, 0);
            // A version of 0 qualifies outright; unlike the 800 shutdown tone check, no firmware
            // definition revision is consulted as a fallback.
            if (fwVersion >= 2.16 || fwVersion == 0)
            {
                return new HIANoiseOnlyAttackRelease();
            }
            return null;
        }

        /// <summary>
        /// Created only when the instrument definition lists NoiseOnlyGainReduction as a feature.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            // This depends on the definition rather than on firmware read from the instrument,
            // whereas the 800 builder returns null for this adjustment unconditionally.
            if (definition.SupportsAudiologyFeature(AudiologyFeature.NoiseOnlyGainReduction))
            {
                return new HIANoiseOnlyGainReduction();
            }
            return null;
        }

        [ExcludeFromCodeCoverage]
        protected override HIANoiseManagementAdjustment CreateNoiseMgmtAdjustment()
        {
            // Noise Mgmt adjustment not supported
            return null;
        }

        [ExcludeFromCodeCoverage]
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The quiet gain reduction slot gets a HIAQuietGainReductionAdjustment in place of the
        /// plain expansion adjustment, which returns null here.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new HIAQuietGainReductionAdjustment();
        }

        /// <summary>
        /// Uses the RenoRIC1600 spectrum type, which gives two-channel standard packages their own
        /// thresholds below 750 Hz.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            return new RenoRIC1600ThresholdSpectrumType();
        }

        [ExcludeFromCodeCoverage]
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup object is returned on each call, in place of the RenoRIC800TaperLookup
            // used by the 800 builder.
            return new RenoRIC1600TaperLookup();
        }
    }
}
