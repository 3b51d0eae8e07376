/*
 * Sets the channels covered by the high-frequency flat threshold: 2 and 3 for the four-channel
 * build, and 3 to 7 for the eight-channel build. Each get returns a new array.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class D4EconomyHIAThresholdHighFrequencyFlat : HIAThresholdHighFrequencyFlat
    {
        public override int[] ChannelRange
        {
            get
            {
                return new[] { 2, 3 };
            }
        }
    }

    public class D8EconomyHIAThresholdHighFrequencyFlat : HIAThresholdHighFrequencyFlat
    {
        public override int[] ChannelRange
        {
            get
            {
                return new[] { 3, 4, 5, 6, 7 };
            }
        }
    }
}
