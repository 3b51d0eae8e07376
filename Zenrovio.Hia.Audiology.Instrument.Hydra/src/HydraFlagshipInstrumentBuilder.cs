/*
 * Builds instruments of this family by overriding factory methods of Topaz16InstrumentBuilder. It
 * supplies HydraFlagshipTaperLookup as the taper source. It registers AppleCategoryLogic as the
 * instrument's memory environment naming service. Each factory method returns one of three things:
 * a family-specific adjustment, a plain HIA base adjustment, or null in place of an adjustment,
 * covering beep tones, reminders, shutdown tones and several attack/release settings.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Reflection;
using HiaAdjustments = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class HydraFlagshipInstrumentBuilder : Topaz16InstrumentBuilder
	{
		/// <summary>
		/// A new lookup is returned on every call; HydraReserveGainAdjustment reads its taper and
		/// performance strings through this lookup.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new HydraFlagshipTaperLookup();
		}

		// Add Apple Category Logic
		protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
		{
			// The base objects are filled first; only then is the naming service registered for
			// this instrument.
			base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

			// The service is built around audInst, so it only ever renames memories of this
			// instrument.
			Services.IMemoryEnvironmentNamingService memoryEnvironmentNamingService = new AppleCategoryLogic(audInst);
			audInst.ExternalServices.RegisterService<Services.IMemoryEnvironmentNamingService>(memoryEnvironmentNamingService);
		}

		/// <summary>
		/// Returns the plain base adjustment without using ai.
		/// </summary>
		protected override HiaAdjustments.HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
		{
			return new HiaAdjustments.HIATruLinkEnabled();
		}

		protected override HiaAdjustments.HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			// gorilla does not support
			return null;
		}

		
		protected override HiaAdjustments.HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			// gorilla does not support
			return null;
		}

		protected override HiaAdjustments.HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			// gorilla does not support
			return null;
		}

		protected override HiaAdjustments.HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			// gorilla does not support
			return null;
		}

		protected override HiaAdjustments.HIAInstrumentAdjustmentBase CreateMultiMemBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			// Gorilla does not support
			return null;
		}

		/// <summary>
		/// Null as well for both memory-change beep tone settings.
		/// </summary>
		protected override HiaAdjustments.HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HiaAdjustments.HIAMemoryChangeBeepTonesLevel CreateMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HiaAdjustments.HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
		{
			// gorilla is doesn't support
			return null;
		}

		protected override HiaAdjustments.HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			// gorilla is doesn't support
			return null;
		}

		protected override HiaAdjustments.HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			// gorilla is doesn't support
			return null;
		}

		protected override HiaAdjustments.HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			// gorilla is doesn't support
			return null;
		}

		/// <summary>
		/// All five reminder settings return null.
		/// </summary>
		protected override HiaAdjustments.HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
		{
			return null;
		}

		protected override HiaAdjustments.HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
		{
			return null;
		}

		protected override HiaAdjustments.HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
		{
			return null;
		}

		protected override HiaAdjustments.HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
		{
			return null;
		}

		protected override HiaAdjustments.HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
		{
			return null;
		}

		/// <summary>
		/// Null for the expansion attack/release adjustment, with the comfort/clarity adjustment
		/// below also null.
		/// </summary>
		protected override HiaAdjustments.HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HiaAdjustments.HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
		{
			return null;
		}

	    /// <summary>
	    /// Low battery frequency uses a family-specific type, while the low battery alert below
	    /// uses the base type.
	    /// </summary>
	    protected override HiaAdjustments.HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
	    {
            return new Adjustments.HydraLowBatteryBeepTonesFrequency();
	    }

        protected override HiaAdjustments.HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HiaAdjustments.HIALowBatteryBeepTonesAlert();
        }

		/// <summary>
		/// Voice language uses a family-specific adjustment.
		/// </summary>
		protected override HiaAdjustments.HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
		{
			return new Adjustments.HydraVoiceLanguageAdjustment();
		}

		/// <summary>
		/// All three shutdown tone settings return null.
		/// </summary>
		protected override HiaAdjustments.HIAShutdownToneEnabled CreateShutdownToneEnabled()
		{
			return null;
		}

		protected override HiaAdjustments.HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
		{
			return null;
		}

		protected override HiaAdjustments.HIAShutdownToneLevel CreateShutdownToneLevel()
		{
			return null;
		}

		/// <summary>
		/// Null for the noise-only and other-speech attack/release adjustments, the ATR-enabled
		/// adjustment and the GMR release timeout.
		/// </summary>
		protected override HiaAdjustments.HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HiaAdjustments.HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HiaAdjustments.HIAATREnabledAdjustment CreateATREnabledAdjustment()
		{
			return null;
		}

		protected override HiaAdjustments.HIAGMRReleaseTimeout CreateGMRReleaseTimeout()
		{
			return null;
		}

	    /// <summary>
	    /// Returns HydraReserveGainAdjustment, which takes its taper from the lookup under the name
	    /// "HIAReserveGainAdjustment_Hydra".
	    /// </summary>
	    protected override HiaAdjustments.HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
	    {
	        return new HiaAdjustments.HydraReserveGainAdjustment();
	    }

        protected override HiaAdjustments.HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // use the base class so all instruments are created the same.
            return new HiaAdjustments.HIAPowerOnBeepTonesEnabledAdjustment();
        }

        /// <summary>
        /// Only the power-on frequency adjustment is family-specific; enabled, level and alert use
        /// base types.
        /// </summary>
        protected override HiaAdjustments.HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new Adjustments.HydraPowerOnBeepTonesFrequencyAdjustment();
        }

        protected override HiaAdjustments.HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // use the base class so all instruments are created the same.
            return new HiaAdjustments.HIAPowerOnBeepTonesLevelAdjustment();
        }

        protected override HiaAdjustments.HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
        {
            // use the base class so all instruments are created the same.
            return new HiaAdjustments.HIAPowerOnBeepTonesAlert();
        }
    }
}
