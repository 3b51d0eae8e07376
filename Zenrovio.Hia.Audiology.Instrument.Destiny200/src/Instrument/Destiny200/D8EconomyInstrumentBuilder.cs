/*
 * Configures the Destiny 200 build for an eight-channel layout, with eight channels and eight
 * bands indexed 0 to 7; any other index throws AudiologyException. Threshold adjustments are
 * created as D8Economy subclasses, whose low and high flat channel ranges split channels 0 to 7
 * between them. The low-threshold and directional low-frequency roll-off adjustments come back
 * null, and direct audio input exists only for Canal-style instruments. D8EconomyTaperLookup
 * supplies the tapers and labels, and fitting defaults are left to the base class.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     Overrides the <see cref="Zenrovio.Hia.Audiology.Instrument.Destiny200.Destiny200InstrumentBuilder" /> to
    ///     satisfy the features of the D8 Economy configuration.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class D8EconomyInstrumentBuilder : Destiny200InstrumentBuilder
    {
        /// <summary>
        /// Only delegates to the base, so fitting defaults are the same as for the Destiny 200
        /// builder.
        /// </summary>
        protected override void SetFittingMDADefaultValues(HIAInstrument instrument)
        {
            base.SetFittingMDADefaultValues(instrument);
        }

        #region IXmlSerializer Implementations

        #region Bands

        /// <summary>
        /// Create each band.
        /// </summary>
        protected override Band CreateBand(
            int index,
            HIABandAdjustment innerBandAdjustment,
            IMemory parentMemory)
        {
            // There are eight valid indexes, 0 to 7, matching the eight channels. Band 0's third
            // argument is 0, and each later band's third argument equals the previous band's
            // second argument: 250, 750, 1750, 2750, 3750, 4750, 5750.
            switch (index)
            {
                case 0:
                    return new Band(index, 250, 0, 200, innerBandAdjustment, parentMemory);

                case 1:
                    return new Band(index, 750, 250, 500, innerBandAdjustment, parentMemory);

                case 2:
                    return new Band(index, 1750, 750, 1000, innerBandAdjustment, parentMemory);

                case 3:
                    return new Band(index, 2750, 1750, 2000, innerBandAdjustment, parentMemory);

                case 4:
                    return new Band(index, 3750, 2750, 3000, innerBandAdjustment, parentMemory);

                case 5:
                    return new Band(index, 4750, 3750, 4000, innerBandAdjustment, parentMemory);

                case 6:
                    return new Band(index, 5750, 4750, 5000, innerBandAdjustment, parentMemory);

                case 7:
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);

                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "BandIndex {0} is not supported by a D8 Economy Instrument.",
                        index));
            }
        }
        #endregion Bands

        #region Channels

        /// <summary>
        /// Gets high and low frequency information based on channel.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // The limits are contiguous, because each channel starts where the one before ends.
            // For example, channel 3 spans 1750 to 2750 and channel 4 spans 2750 to 3750, while
            // channel 0 starts at 100 and channel 7 ends at 8000. Both out values are set on every
            // path that does not throw.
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
                    highFrequency = 8000;
                    break;

                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "ChannelIndex {0} is not supported by a D8 Economy Instrument.", 
                        channelIndex));
            }
        }
        #endregion Channels

        #endregion IXmlSerializer Implementations

        #region CreateAdjustment methods

        /// <summary>
        /// The instrument argument is ignored, so these three beep-tone adjustments are created for
        /// every instrument this builder handles.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesEnabledAdjustment();
        }
        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesFrequencyAdjustment();
        }
        protected override HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesLevelAdjustment();
        }

        /// <summary>
        /// No low-threshold adjustment object is created, and null is returned whatever the
        /// instrument.
        /// </summary>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The spectrum type uses D8EconomyHIAThresholdSpectrumType, which keeps the base
        /// ChannelRange. The low flat type below covers channels 0 to 2, and the high flat type
        /// covers 3 to 7.
        /// </summary>
        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            return new D8EconomyHIAThresholdSpectrumType();
        }

        protected override HIAThresholdLowFrequencyFlat CreateThresholdLowFrequencyFlatAdjustment()
        {
            return new D8EconomyHIAThresholdLowFrequencyFlat();
        }

        protected override HIAThresholdHighFrequencyFlat CreateThresholdHighFrequencyFlatAdjustment()
        {
            return new D8EconomyHIAThresholdHighFrequencyFlat();
        }

        /// <summary>
        /// Returns null for any instrument, like the low-threshold factory.
        /// </summary>
        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Only a Canal style in the instrument definition yields an adjustment, and every other
        /// style yields null.
        /// </summary>
        protected override HIADirectAudioInputAdjustment CreateDirectAudioInputAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.AudiologyInstrumentConfig.Style == Definition.Style.Canal)
            {
                return new HIADirectAudioInputAdjustment();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Each call creates a new D8EconomyTaperLookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new D8EconomyTaperLookup();
        }
    }
}
