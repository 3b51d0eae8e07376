/*
 * Supplies the per-channel taper tables and default taper values that HIALowThresholdAdjustment
 * asks for through two overridden lookups, for channels 0 to 7. Both lookups throw
 * ArgumentException for any other index, so they agree on which channels exist.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using System.Diagnostics.CodeAnalysis;
using System;


namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments
{
    [ExcludeFromCodeCoverage]
    public class RenoRIC1600LowThresholdAdjustment : HIALowThresholdAdjustment
    {
        protected override double[] LookUpTaperForChannel(int channelIndex)
        {
            double[] taper = null;
            switch (channelIndex)
            {
                case 0:
                case 1:
                case 2:
                    // Channels 0 to 2 share a ten-step table falling by 4 per step from 76 to 40,
                    // and a new array is built on every call.
                    taper = new double[] { 76, 72, 68, 64, 60, 56, 52, 48, 44, 40 };
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    // Channels 3 to 7 use the same shape shifted down by 10, running from 66 to
                    // 30.
                    taper = new double[] { 66, 62, 58, 54, 50, 46, 42, 38, 34, 30 };
                    break;
                default:
                    throw new ArgumentException("This channel does not exist");
            }

            return taper;
        }
        protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
        {
            // Each default is an entry of its channel's table: channel 2's 48 is index 7 of the 76
            // table (76 minus 7 times 4), and channel 4's 34 is index 8 of the 66 table.
            switch (channelIndex)
            {
                case 0:
                    return 52;
                case 1:
                    return 52;
                case 2:
                    return 48;
                case 3:
                    return 38;
                case 4:
                    return 34;
                case 5:
                    return 34;
                case 6:
                    return 30;
                case 7:
                    return 30;
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }
    }
}
