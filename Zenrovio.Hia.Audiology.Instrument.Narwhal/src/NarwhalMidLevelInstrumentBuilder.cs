/*
 * Builds the Narwhal mid-level instrument on top of the Koala mid-level builder. It swaps in the
 * Narwhal taper lookup and a Tesla-generation quiet gain reduction adjustment.
 */
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class NarwhalMidLevelInstrumentBuilder : KoalaMidLevelInstrumentBuilder
	{
		/// <summary>
		/// A new lookup object is returned on each call.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new NarwhalMidLevelTaperLookup();
		}

		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaGen216QuietGainReductionAdjustment();
		}

	}
}
