/*
 * Supplies taper tables and default taper values for a four-channel low-threshold adjustment, and
 * both lookups throw ArgumentException outside 0 to 3.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments
{
    [ExcludeFromCodeCoverage]
    public class RenoRIC400LowThresholdAdjustment : HIALowThresholdAdjustment
    {
        protected override double[] LookUpTaperForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                case 1:
                    // Channels 0 and 1 share the table from 76 to 40, while channels 2 and 3 share
                    // one that is 10 lower at every step.
                    return new double[] { 76, 72, 68, 64, 60, 56, 52, 48, 44, 40 };
                case 2:
                case 3:
                    return new double[] { 66, 62, 58, 54, 50, 46, 42, 38, 34, 30 };
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }
        protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                // Each default comes from its channel's table: channel 1's 48 is index 7 of the 76
                // table (76 minus 7 times 4), and channel 3's 30 is the last entry of the 66
                // table.
                case 0:
                    return 52;
                case 1:
                    return 48;
                case 2:
                    return 38;
                case 3:
                    return 30;
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }
    }
}
