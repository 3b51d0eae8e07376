/*
 * Reuses the Robin low-end builder, changing only which taper lookup it supplies.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Toucan
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ToucanLowEndInstrumentBuilder : Robin.RobinLowEndInstrumentBuilder
	{
		public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
		{
			// Each call builds a new instance; none is cached.
			return new ToucanLowEndTaperLookup();
		}
	}
}
