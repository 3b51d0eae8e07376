/*
 * Computes the compression threshold for one DSP channel at a spectrum-type position. For
 * fixed-directional instruments whose DSP channel ends at or below 750 Hz, it adds a fixed offset
 * to a threshold looked up from that channel's frequency range. Otherwise it defers to the base
 * class. The three private constants hold the offsets for positions 0, 1 and 2.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Catena.Adjustments
{
    public class CatenaThresholdSpectrumType : HIAThresholdSpectrumType
    {
        /// <summary>
        /// The Soft FD Prescribed value
        /// </summary>
        private const int FD_SOFT_PRESCRIBED = 0;

        /// <summary>
        /// The Average FD Prescribed value
        /// </summary>
        private const int FD_AVERAGE_PRESCRIBED = 5;

        /// <summary>
        /// The Loud FD Prescribed value
        /// </summary>
        private const int FD_LOUD_PRESCRIBED = 20;

        protected override double OnGetCompressionThreshold(int channelIndex, int dspChannelIndexForThisHiaChannel, int position)
        {
            HIAChannel parent = ParentMemory.Channels[channelIndex] as HIAChannel;
            // The threshold is chosen from the instrument's audiology configuration by the DSP
            // channel's low and high frequencies.
            double compressionThreshold = CommonFunctions.LookupAugmentedCompressionThreshold(parent.DSPChannels[dspChannelIndexForThisHiaChannel].LowFrequency,
                   parent.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency, this.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig);

            //if a fixed directional instrument and the channel is at or below 750 hz, add to position score
            if (this.ParentMemory.ParentInstrument.IsFixedDirectional
                && parent.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency <= 750)
            {
                // Position selects the offset. If the lookup gives 50, position 0 returns 50,
                // position 1 returns 55 and position 2 returns 70. Any other position throws
                // ArgumentException naming this adjustment.
                switch (position)
                {
                    case 0:
                        return compressionThreshold += FD_SOFT_PRESCRIBED;

                    case 1:
                        return compressionThreshold += FD_AVERAGE_PRESCRIBED;

                    case 2:
                        return compressionThreshold += FD_LOUD_PRESCRIBED;

                    default:
                        throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid position {0} for {1} adjustment", position, this.Name));
                }
            }
            // Instruments that are not fixed-directional, and channels whose high frequency
            // exceeds 750 Hz, take the base calculation.
            return base.OnGetCompressionThreshold(channelIndex, dspChannelIndexForThisHiaChannel, position);
        }
    }
}
