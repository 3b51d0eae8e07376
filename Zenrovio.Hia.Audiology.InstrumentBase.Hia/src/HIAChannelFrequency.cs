/*
 * Immutable value holding one crossover band's low and high edges and its channel index.
 * HIAChannel selects these by whether they fit within a channel's range.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Contains the state of a running band.
    /// </summary>
    public struct HIAChannelFrequency
    {
        public readonly int HighFrequency;
        public readonly int LowFrequency;
        public readonly int ChannelIndex;

        public HIAChannelFrequency(int lowFrequency, int highFrequency, int channelIndex)
        {
            HighFrequency = highFrequency;
            LowFrequency = lowFrequency;
            ChannelIndex = channelIndex;
        }
    }
}
