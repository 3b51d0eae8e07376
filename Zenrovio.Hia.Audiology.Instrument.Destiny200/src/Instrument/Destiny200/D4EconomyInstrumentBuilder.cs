/*
 * Configures the Destiny 200 build for a four-channel layout, with four channels and four bands
 * indexed 0 to 3; any other index throws AudiologyException. Threshold adjustments are created as
 * the D4Economy subclasses, whose channel ranges cover those same four channels. The low-threshold
 * and directional low-frequency roll-off adjustments come back as null, and direct audio input is
 * created only for Canal-style instruments. D4EconomyTaperLookup supplies the tapers and labels.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     Overrides the <see cref="Zenrovio.Hia.Audiology.Instrument.Destiny200.Destiny200InstrumentBuilder" /> to
    ///     satisfy the features of the D4 Economy configuration.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class D4EconomyInstrumentBuilder : Destiny200InstrumentBuilder
    {
        #region IXmlSerializer Implementations

        #region Channels

        /// <summary>
        /// The channels are contiguous, because each low limit equals the previous channel's high
        /// limit, so indexes 0 to 3 span 100 to 8000 without gaps. Both out values are set on every
        /// path that returns.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            switch (channelIndex)
            {
                case 0:
                    lowFrequency = 100;
                    highFrequency = 750;
                    break;

                case 1:
                    lowFrequency = 750;
                    highFrequency = 1750;
                    break;

                case 2:
                    lowFrequency = 1750;
                    highFrequency = 3750;
                    break;

                case 3:
                    lowFrequency = 3750;
                    highFrequency = 8000;
                    break;

                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "ChannelIndex {0} is not supported by a D4 Economy Instrument.",
                        channelIndex));
            }
        }

        #endregion Channels

        #region Bands

        /// <summary>
        /// Create each band.
        /// </summary>
        protected override Band CreateBand(
            int index,
            HIABandAdjustment innerBandAdjustment,
            IMemory parentMemory)
        {
            // Only indexes 0 to 3 are valid, matching the four channels. Each band's third
            // argument equals the second argument of the band before it, giving 100, 750, 1750 and
            // 3750.
            switch (index)
            {
                case 0:
                    return new Band(index, 750, 100, 500, innerBandAdjustment, parentMemory);

                case 1:
                    return new Band(index, 1750, 750, 1000, innerBandAdjustment, parentMemory);

                case 2:
                    return new Band(index, 3750, 1750, 2000, innerBandAdjustment, parentMemory);

                case 3:
                    return new Band(index, 7750, 3750, 4000, innerBandAdjustment, parentMemory);

                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "BandIndex {0} is not supported by a D4 Economy Instrument.",
                        index));
            }
        }
        #endregion Bands

        #endregion IXmlSerializer Implementations


        #region CreateAdjustment methods

        /// <summary>
        /// The instrument argument is not read, so the three telephone beep-tone adjustments are
        /// created for every instrument.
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
        /// No low-threshold adjustment object is created for this configuration, and the result is
        /// null whatever the instrument.
        /// </summary>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {

            return null;
        }

        /// <summary>
        /// These three factories return the D4Economy threshold types, whose ChannelRange values
        /// are {0,1,2,3}, {0,1} and {2,3}. The low and high flat types therefore split the four
        /// channels between them.
        /// </summary>
        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            return new D4EconomyHIAThresholdSpectrumType();
        }

        protected override HIAThresholdLowFrequencyFlat CreateThresholdLowFrequencyFlatAdjustment()
        {
            return new D4EconomyHIAThresholdLowFrequencyFlat();
        }

        protected override HIAThresholdHighFrequencyFlat CreateThresholdHighFrequencyFlatAdjustment()
        {
            return new D4EconomyHIAThresholdHighFrequencyFlat();
        }

        /// <summary>
        /// Returns null, as the low-threshold factory does.
        /// </summary>
        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The style is read from the instrument definition. A Canal instrument gets a new
        /// HIADirectAudioInputAdjustment, and any other style gets null.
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
        /// Each call returns a new lookup object.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new D4EconomyTaperLookup();
        }
    }
}
