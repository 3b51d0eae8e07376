/*
 * Sets up the parts of an instrument build by overriding factory hooks of
 * PantherEntryLevelInstrumentBuilder. It supplies the entry-level Unau taper lookup and uses a
 * quiet gain reduction adjustment with MNR support. It returns null for the other-speech,
 * noise-only and single-mic noise reduction adjustments. It creates a monaural noise reduction
 * adjustment only when the instrument definition supports that feature.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Penguin;
using Zenrovio.Hia.Audiology.Instrument.Panther;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Unau
{
	/// <summary>
	/// UnauEntryLevelInstrumentBuilder
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true,ApplyToMembers = false)] 
	public class UnauEntryLevelInstrumentBuilder
		: PantherEntryLevelInstrumentBuilder
	{
		/// <summary>
		/// GetTaperLookup
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			// Returns a new UnauEntryLevelTaperLookup on each call. Its noise reduction tapers
			// have two positions.
			return new UnauEntryLevelTaperLookup();
		}

		/// <summary>
		/// CreateQuietGainReduction
		/// </summary>
		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			// Uses the Tesla100 quiet gain reduction variant with MNR support in place of the one
			// the Panther base would create.
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// CreateOtherSpeechGainReduction
		/// </summary>
		protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
		{
			// Returns null for any definition; the parameter is not read.
			return null;
		}

		/// <summary>
		/// CreateNoiseOnlyGainReduction
		/// </summary>
		protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
		{
			return null;
		}
		
		/// <summary>
		/// CreateHIASingleMicNoiseReductionAdjustment
		/// </summary>
		protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			// Returns null for every instrument, so this builder produces no single-mic noise
			// reduction adjustment.
			return null;
		}

        /// <summary>
        /// CreateMonauralNoiseReductionAdjustment
        /// </summary>
        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Returns null when the definition does not support MonauralNoiseReduction, and
            // otherwise a new adjustment bound to ai. Both ai and ai.Definition are dereferenced,
            // so neither may be null.
            return !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction) ? null : new MonauralNoiseReductionAdjustment(ai);
        }
    }
}
