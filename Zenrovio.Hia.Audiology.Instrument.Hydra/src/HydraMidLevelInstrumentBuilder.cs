/*
 * Builds the mid-level Hydra tier instrument on top of the Topaz8 builder by overriding its
 * factory methods, which decide which adjustment object fills each slot. Many beep-tone, reminder,
 * shutdown-tone and timing slots return null. Hydra-specific subclasses fill the taper lookup,
 * low-battery frequency, voice language, reserve gain and power-on frequency slots. Topaz8 and
 * Topaz8NX classes supply quiet gain reduction, machine noise and wind noise reduction. After the
 * base fill, a memory environment naming service is registered on the instrument. Apart from the
 * Topaz8 base and the extra noise slots, the choices match the high-end builder's slot by slot.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Hydra.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    /// <summary>
    /// Implements the instrument builder for Hydra Mid level.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HydraMidLevelInstrumentBuilder : Topaz8InstrumentBuilder
    {
        /// <summary>
        /// The Hydra mid-level lookup gives the same three threshold tapers as the high-end one,
        /// for example 2, -2 and -6 for dynamic directional switching. It sends every other name to
        /// the Gorilla mid-level lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new HydraMidLevelTaperLookup();
        }

        /// <summary>
        /// Fills the instrument specific instruments with adjustments objects.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The AudiologyInstrumentConfig object.</param>
        /// <param name="audInst">The HIAInstrument object.</param>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base fill runs first; the category logic object is then built over the same
            // instrument and registered under the naming service interface in the instrument's
            // external services.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // The framer shouldn't provide this. Special case it here.
            IMemoryEnvironmentNamingService namingServices = new AppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(namingServices);
        }

        /// <summary>
        /// The TruLink slot is filled with the plain HIA class rather than a tier-specific one.
        /// </summary>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATruLinkEnabled();
        }

        /// <summary>
        /// Standby, telephone and multi-memory beep-tone slots return null, so this tier has none
        /// of those adjustments.
        /// </summary>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateMultiMemBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Memory-change beep tones get neither a frequency nor a level adjustment.
        /// </summary>
        protected override HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMemoryChangeBeepTonesLevel CreateMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the Self-Diagnostics Enable Adjustment.
        /// </summary>
        /// <returns>The <see cref="HIASelfDiagEnable"/>.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // No self-diagnostics enable adjustment is created for this tier.
            return null;
        }

        /// <summary>
        /// All three volume-control beep-tone slots return null.
        /// </summary>
        protected override HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Every reminder slot returns null: date interval, beep enable, level, alert and
        /// frequency.
        /// </summary>
        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
        {
            return null;
        }

        protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The expansion attack/release transition and comfort/clarity slots are both left empty.
        /// </summary>
        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The Hydra low-battery frequency subclass drops the lookup's own positions once voice
        /// phrases exist and forces one sync after each taper update.
        /// </summary>
        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new HydraLowBatteryBeepTonesFrequency();
        }

        /// <summary>
        /// The alert slot keeps the plain HIA class.
        /// </summary>
        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesAlert();
        }

        /// <summary>
        /// The voice language slot takes its Hydra subclass.
        /// </summary>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new HydraVoiceLanguageAdjustment();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Quiet gain reduction uses the Topaz8 class, not the Topaz12NX one chosen by the
            // high-end builder; the null Expansion below keeps this the only one of the pair.
            return new Topaz8QuietGainReductionAdjustment();
        }

        // The HIA builder allows only one of Expansion and QuietGainReduction per memory; this
        // model takes quiet gain reduction, so it creates no Expansion (as Koala does).
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The three shutdown-tone adjustments are not created.
        /// </summary>
        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return null;
        }

        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return null;
        }

        protected override HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This builder does not override the noise-only or other-speech attack/release slots,
        /// which the high-end builder sets to null. It does null the ATR enable and GMR release
        /// timeout slots.
        /// </summary>
        protected override HIAATREnabledAdjustment CreateATREnabledAdjustment()
        {
            return null;
        }

        protected override HIAGMRReleaseTimeout CreateGMRReleaseTimeout()
        {
            return null;
        }

        /// <summary>
        /// Reserve gain takes the Hydra subclass, as in the high-end tier.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new HydraReserveGainAdjustment();
        }

        /// <summary>
        /// Power-on beep tones keep all four slots; enabled, level and alert use plain HIA classes.
        /// </summary>
        protected override HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesEnabledAdjustment();
        }

        protected override HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The Hydra power-on frequency subclass lists only voice phrases, with no Off entry,
            // when phrases exist.
            return new HydraPowerOnBeepTonesFrequencyAdjustment();
        }

        protected override HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesLevelAdjustment();
        }

        protected override HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesAlert();
        }

        /// <summary>
        /// Machine noise and wind noise gain reduction, which the high-end builder leaves to its
        /// base, are taken here from the Topaz8NX classes.
        /// </summary>
        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            return new Topaz8NXMachineNoiseGainReductionAdjustment();
        }

        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            return new Topaz8NXWindNoiseGainReductionAdjustment();
        }
    }
}
