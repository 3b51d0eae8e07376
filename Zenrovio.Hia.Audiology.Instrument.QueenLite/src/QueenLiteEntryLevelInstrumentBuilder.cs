using System.Reflection;

using Zenrovio.Hia.Audiology.Instrument.Queen;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.QueenLite
{
	/// <summary>
	///  Entry Level Queen instrument builder
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QueenLiteEntryLevelInstrumentBuilder : QueenEntryLevelInstrumentBuilder
	{
		/// <summary>
		/// Returns a lookup object that allows this instrument to lookup Hia values that have an associated "Taper" table
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			// A fresh lookup is returned on each call, typed to this model rather than to the
			// parent's entry-level lookup.
			return new QueenLiteEntryLevelTaperLookup();
		}

		/// <summary>
		/// Returning null leaves this model without the noise-control indicator enable adjustment
		/// that the parent creates.
		/// </summary>
		protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// Null here drops the indicator tone frequency adjustment.
		/// </summary>
		protected override HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// Null here drops the indicator level adjustment.
		/// </summary>
		protected override HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// Null leaves out the option to include a custom memory in the rotation.
		/// </summary>
		protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}
}
