/*
 * Supplies per-channel taper data for the low-threshold adjustment on eight channels, 0 through 7,
 * through two overrides of the base class's lookups. One returns a ten-entry table of levels and
 * the other a single default level. Any other channel index throws ArgumentException.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Catena.Adjustments
{
    public class CatenaLowThresholdAdjustment : HIALowThresholdAdjustment
    {
        /// <summary>
        /// Given a channel index, will retrieve the taper equation constants
        /// </summary>
        /// <param name="channelIndex">Channel index</param>
        /// <returns></returns>
        protected override double[] LookUpTaperForChannel(int channelIndex)
        {
            double[] upperLowLevels = null;

            // Channels share tables by group. Channels 0–2 descend from 76 to 40, and channels 3–7
            // descend from 66 to 30, each in steps of 4.
            switch (channelIndex)
            {
                case 0:
                case 1:
                case 2:
                    upperLowLevels = new double[] {76.0, 72.0, 68.0, 64.0, 60.0, 56.0, 52.0, 48.0, 44.0, 40.0};
                    break;


                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    upperLowLevels = new double[] {66.0, 62.0, 58.0, 54.0, 50.0, 46.0, 42.0, 38.0, 34.0, 30.0};
                    break;
                
                default:
                    throw new ArgumentException("This channel does not exist");
            }


            return upperLowLevels;
        }

        protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
        {
            // Each default is an entry of that channel's table. For example, channel 2 gives 48,
            // the eighth entry of 76..40, and channel 6 gives 30, the last entry of 66..30.
            switch (channelIndex)
            {
                case 0:
                case 1:
                    return 52;

                case 2:
                    return 48;

                case 3:
                    return 38;

                case 4:
                case 5:
                    return 34;

                case 6:
                case 7:
                    return 30;

                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }

    }
}
