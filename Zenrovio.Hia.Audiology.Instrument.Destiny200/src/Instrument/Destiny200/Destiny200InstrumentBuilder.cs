using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    /// The Destiny 200 Core instrument, which the D4, D8 and D200 Economy builders override. It
    /// takes the Roxo1 base's settings, with the two-channel, eight-band
    /// layout of the Roxo 200 level (the one D200 Economy keeps, as it overrides no channel or band).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Destiny200InstrumentBuilder : Roxo1InstrumentBuilder
    {
        /// <summary>
        /// Two channels split at 1750 Hz, together covering 100 to 8000 Hz.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            switch (channelIndex)
            {
                case 0:
                    lowFrequency = 100;
                    highFrequency = 1750;
                    break;

                case 1:
                    lowFrequency = 1750;
                    highFrequency = 8000;
                    break;

                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "ChannelIndex {0} is not supported by a Destiny 200 Instrument.",
                        channelIndex));
            }
        }

        /// <summary>
        /// Eight bands, each starting at the previous band's upper edge; the 1750 edge matches the
        /// channel split.
        /// </summary>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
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
                    return new Band(index, 2750, 1750, 2000, innerBandAdjustment, parentMemory);
                case 5:
                    return new Band(index, 3750, 2750, 3000, innerBandAdjustment, parentMemory);
                case 6:
                    return new Band(index, 5750, 3750, 4000, innerBandAdjustment, parentMemory);
                case 7:
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
                default:
                    throw new AudiologyException(string.Format(
                        CultureInfo.CurrentCulture,
                        "BandIndex {0} is not supported by a Destiny 200 Instrument.",
                        index));
            }
        }

        /// <summary>
        /// The model has no low-threshold adjustment (the HIA one is abstract), as the other Roxo builders without their own class.
        /// </summary>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// No quiet gain reduction, as the other 200-level Roxo builder (RenoRIC 200).
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return null;
        }

        /// <summary>
        /// Returns a new Destiny 200 lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new Destiny200TaperLookup();
        }
    }
}
