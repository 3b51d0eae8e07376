/*
 * Numbers the program categories: ordinary categories run from 1 to 6 and streamer categories
 * start at 200.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    public enum AppleProgramCategory
    {
        Default = 1,
        Restaurant = 2,
        Concert = 3,
        Car = 4,
        Outdoors = 5,
        Television = 6,
        TelecoilStreamer = 200,
        TelevisionStreamer = 201,
    };
}
