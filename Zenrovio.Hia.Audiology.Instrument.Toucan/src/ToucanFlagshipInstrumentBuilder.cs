/*
 * Reuses the Robin flagship builder, changing only which taper lookup it supplies.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Toucan
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ToucanFlagshipInstrumentBuilder : Robin.RobinFlagshipInstrumentBuilder
	{
		public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
		{
			// Each call builds a new instance; none is cached.
			return new ToucanFlagshipTaperLookup();
		}
	}
}
