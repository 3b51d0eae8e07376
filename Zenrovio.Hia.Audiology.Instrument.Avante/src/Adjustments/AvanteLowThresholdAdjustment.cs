/*
 * Supplies per-channel tables for the low threshold adjustment, overriding
 * HIALowThresholdAdjustment lookups for four channels indexed 0 to 3. Each channel gets a ten-step
 * descending list and a default that appears in that list, and any other index throws
 * ArgumentException.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;

namespace Zenrovio.Hia.Audiology.Instrument.Avante.Adjustments
{
    public class AvanteLowThresholdAdjustment : HIALowThresholdAdjustment
    {
        /// <summary>
        /// Channels 0 and 1 share values from 76 down to 40 in steps of 4, while channels 2 and 3
        /// run 10 lower, from 66 down to 30. A new array is returned on each call.
        /// </summary>
        protected override double[] LookUpTaperForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    return new double[] { 76.0, 72.0, 68.0, 64.0, 60.0, 56.0, 52.0, 48.0, 44.0, 40.0 };
                case 1:
                    return new double[] { 76.0, 72.0, 68.0, 64.0, 60.0, 56.0, 52.0, 48.0, 44.0, 40.0 };
                case 2:
                    return new double[] { 66.0, 62.0, 58.0, 54.0, 50.0, 46.0, 42.0, 38.0, 34.0, 30.0 };
                case 3:
                    return new double[] { 66.0, 62.0, 58.0, 54.0, 50.0, 46.0, 42.0, 38.0, 34.0, 30.0 };
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }

        /// <summary>
        /// Each default is an entry of that channel's taper: 52 is index 6 of channel 0's list, 48
        /// is index 7 of channel 1's, 38 is index 7 of channel 2's and 30 is the last entry of
        /// channel 3's.
        /// </summary>
        protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    return 52.0;
                case 1:
                    return 48.0;
                case 2:
                    return 38.0;
                case 3:
                    return 30.0;
                default:
                    throw new ArgumentException("This channel does not exist");
            }
        }

        protected override double GetPerformanceValue()
        {
            throw new NotImplementedException();
        }
    }
}
