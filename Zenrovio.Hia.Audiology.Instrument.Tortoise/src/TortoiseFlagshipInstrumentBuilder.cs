/*
 * Builds instruments exactly like the Rabbit flagship builder, except that it supplies the
 * Tortoise flagship taper lookup.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Rabbit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Tortoise
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TortoiseFlagshipInstrumentBuilder : RabbitFlagshipInstrumentBuilder
    {


		/// <summary>
		/// Each call returns a new lookup instance, so callers never share one.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new TortoiseFlagshipTaperLookup();
		}
	}
}
