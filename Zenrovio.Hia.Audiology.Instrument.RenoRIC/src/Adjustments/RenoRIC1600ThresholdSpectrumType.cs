/*
 * Computes the compression threshold for one DSP channel of a memory channel. On instruments whose
 * circuit feature package is NC_FCC_STANDARD_2Ch, a DSP channel whose high frequency is 750 or
 * lower gets an augmented threshold from its frequency range plus a fixed offset for the chosen
 * position. Every other case is handed to HIAThresholdSpectrumType.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments
{
    public class RenoRIC1600ThresholdSpectrumType : HIAThresholdSpectrumType
    {
        // Constants - Regardless of FD, the Sales positions are always 0, 5, and 20
        private const int FD_SOFT_PRESCRIBED = 0;
        private const int FD_AVERAGE_PRESCRIBED = 5;
        private const int FD_LOUD_PRESCRIBED = 20;

        protected override double OnGetCompressionThreshold(int channelIndex, int dspChannelIndexForThisHiaChannel, int position)
        {
            HIAChannel chan = ParentMemory.Channels[channelIndex] as HIAChannel;
            // The augmented base value depends only on the DSP channel's low and high frequency
            // and on the instrument configuration, not on position.
            double dVal = CommonFunctions.LookupAugmentedCompressionThreshold(
                                                                            chan.DSPChannels[dspChannelIndexForThisHiaChannel].LowFrequency,
                                                                            chan.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency,
                                                                            ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig);

            // Both conditions must hold, so a DSP channel with HighFrequency 1000, or any other
            // feature package, goes to the base class.
            if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID == (int)Zenrovio.Hia.Audiology.Definition.CircuitFeaturePackageID.NC_FCC_STANDARD_2Ch &&
                chan.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency <= 750)
            {
                // Positions 0, 1 and 2 add 0, 5 and 20, so a looked-up 45 at position 1 returns
                // 50.
                switch (position)
                {
                    case 0:
                        return dVal += FD_SOFT_PRESCRIBED;
                    case 1:
                        return dVal += FD_AVERAGE_PRESCRIBED;
                    case 2:
                        return dVal += FD_LOUD_PRESCRIBED;
                    default:
                        // A position outside 0 to 2 throws here instead of falling back to the
                        // base calculation.
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid position {0} for {1} adjustment", position, Name));
                }
            }
            else
            {
                return base.OnGetCompressionThreshold(channelIndex, dspChannelIndexForThisHiaChannel, position);
            }
        }
    }
}
