/*
 * Zero-based channel indices with Invalid at -1. ChannelCount is 8, one past Channel8.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    internal enum TatraChannelIndex
    {
        Invalid = -1,
        Channel1 = 0,
        Channel2 = 1,
        Channel3 = 2,
        Channel4 = 3,
        Channel5 = 4,
        Channel6 = 5,
        Channel7 = 6,
        Channel8 = 7,
        ChannelCount = 8
    }
}
