/*
 * Supplies taper tables and default taper values for a two-channel low-threshold adjustment, and
 * both lookups throw ArgumentException for indexes other than 0 and 1.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using System.Diagnostics.CodeAnalysis;
using System;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments
{
    [ExcludeFromCodeCoverage]
    public class RenoRIC200LowThresholdAdjustment : HIALowThresholdAdjustment
    {
        protected override double[] LookUpTaperForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    // Channel 0 descends from 76 to 40 in steps of 4, and channel 1 follows the
                    // same shape 10 lower.
                    return new double[] { 76, 72, 68, 64, 60, 56, 52, 48, 44, 40 };
                case 1:
                    return new double[] { 66, 62, 58, 54, 50, 46, 42, 38, 34, 30 };
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }
        protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    // Each default is a table entry: 52 is index 6 of channel 0's table, and 34 is
                    // index 8 of channel 1's.
                    return 52;
                case 1:
                    return 34;
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }
    }
}
