/*
 * Inherits the Rabbit mid-level taper lookup unchanged, adding and overriding nothing.
 */
using Zenrovio.Hia.Audiology.Instrument.Rabbit;

namespace Zenrovio.Hia.Audiology.Instrument.Tortoise
{
    public class TortoiseMidLevelTaperLookup : RabbitMidLevelTaperLookup
    {
    }
}
