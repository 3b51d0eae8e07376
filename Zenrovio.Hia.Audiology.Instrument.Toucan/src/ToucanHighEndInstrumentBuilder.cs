/*
 * Reuses the Robin high-end builder, changing only which taper lookup it supplies.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Toucan
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ToucanHighEndInstrumentBuilder : Robin.RobinHighEndInstrumentBuilder
	{
		public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
		{
			// Each call builds a new instance; none is cached.
			return new ToucanHighEndTaperLookup();
		}
	}
}
