/*
 * Adds no members, so lookups behave exactly like Robin's entry-level ones.
 */
using Zenrovio.Hia.Audiology.Instrument.Robin;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Toucan
{
	public class ToucanEntryLevelTaperLookup : RobinEntryLevelTaperLookup
	{
	}
}
