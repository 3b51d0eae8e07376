/*
 * Adds no members, so lookups behave exactly like Robin's low-end ones.
 */
using Zenrovio.Hia.Audiology.Instrument.Robin;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Toucan
{
	public class ToucanLowEndTaperLookup : RobinLowEndTaperLookup
	{
	}
}
