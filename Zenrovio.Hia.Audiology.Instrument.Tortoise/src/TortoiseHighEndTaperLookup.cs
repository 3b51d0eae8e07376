/*
 * Inherits the Rabbit high-end taper lookup unchanged, adding and overriding nothing.
 */
using Zenrovio.Hia.Audiology.Instrument.Rabbit;

namespace Zenrovio.Hia.Audiology.Instrument.Tortoise
{
    public class TortoiseHighEndTaperLookup : RabbitHighEndTaperLookup
	{
	}
}
