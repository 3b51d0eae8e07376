/*
 * Supplies a TigerPlus taper lookup through the SharkPlus flagship builder; the lookup's overrides
 * pass every call straight to the SharkPlus base, so tapers and performance strings come out the
 * same as SharkPlus.
 */
using Zenrovio.Hia.Audiology.Instrument.SharkPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.TigerPlus
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class TigerPlusFlagshipInstrumentBuilder : SharkPlusFlagshipInstrumentBuilder
	{
		public override HIATaperLookup GetTaperLookup()
		{
			// Each call creates a new lookup instance; nothing is cached.
			return new TigerPlusFlagshipTaperLookup();
		}
	}

	public class TigerPlusFlagshipTaperLookup : SharkPlusFlagshipTaperLookup
	{
		/// <summary>
		/// The result, and any failure for an unknown adjustment name, comes unchanged from the
		/// base lookup.
		/// </summary>
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			return base.GetAdjustmentTaper(adjustmentName);
		}

		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}
	}
}
