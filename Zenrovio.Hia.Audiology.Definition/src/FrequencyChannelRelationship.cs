/*
 * Pairs one frequency with the channel indexes tied to it. The array is kept by reference, not
 * copied.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    public struct FrequencyChannelRelationship
    {
        public FrequencyChannelRelationship(int frequency, int[] channelIndexes)
        {
            Frequency = frequency;
            ChannelIndexes = channelIndexes;
        }

        public int Frequency;
        public int[] ChannelIndexes;
    }
}
