/*
 * Builds flagship instruments exactly like the ShrimpPlus builder, except that taper requests are
 * answered by the ToadPlus lookup.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.ShrimpPlus;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.ToadPlus
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ToadPlusFlagshipInstrumentBuilder : ShrimpPlusFlagshipInstrumentBuilder
	{
		public override HIATaperLookup GetTaperLookup()
		{
			// A fresh lookup is created on every call.
			return new ToadPlusFlagshipTaperLookup();
		}
	}
}
