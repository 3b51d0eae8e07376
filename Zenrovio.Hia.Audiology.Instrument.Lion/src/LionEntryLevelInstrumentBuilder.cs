using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument.Lion
{
    /// <summary>
    /// entry instrument builder for a lion.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class LionEntryLevelInstrumentBuilder : KoalaEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Creates the feature builder.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as cast yields null when the instrument is not a TeslaInstrument, and that null
            // is passed on unchanged.
            var teslaInstrument = instrument as TeslaInstrument;

            // The "Lion" text here matches the mid level builder.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(teslaInstrument, "Lion");
        }

        /// <summary>
        /// Entry and Midlevel taper lookup. Derived classes override this
        /// method to return appropriate taper object.
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // The entry tier has its own taper table, separate from LionMidLevelTaperLookup.
            return new LionEntryLevelTaperLookup();
        }

        /// <summary>
        /// Get wireless common adjustments
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            // This is an iterator, so the key check runs when the foreach below enumerates it. It
            // yields at most one gesture adjustment, and only when "GestureRotate" is already
            // present.
            if (ai.Adjustments.ContainsKey("GestureRotate"))
            {
                yield return new TeslaGestureRotateE2E();
            }
        }

        /// <summary>
        /// Fills the instrument specific instruments with adjustments objects.
        /// </summary>
        /// <param name="audiologyInstrumentConfig"></param>
        /// <param name="audInst"></param>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base adjustments are filled first, so the additions below follow them.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // The naming service is registered before the feature check, so it exists even when
            // the method returns early.
            var appleCategoryLogic = CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(appleCategoryLogic);

            // Without manual program change support, the gesture and noise indicator adjustments
            // are skipped. Unlike mid level, the entry tier adds no wind, machine noise,
            // directionality or music adjustments at all.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Control_Availability_Manual_Program_Change))
            {
                return;
            }

            // At most one item is added here.
            foreach (var item in GetWirelessCommonAdjustments(audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(item, audInst);
            }

            // The three noise control indicator adjustments are added as a set, and each comes
            // from a virtual factory.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorEnabledAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorFrequencyAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorLevelAdjustment(audInst), audInst);
        }

        /// <summary>
        /// Creates the memory environment naming service apple category logic.
        /// </summary>
        /// <param name="audInst">The aud inst.</param>
        /// <returns></returns>
        protected virtual AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(HIAInstrument audInst)
        {
            return new AppleCategoryLogic(audInst);
        }

        /// <summary>
        /// Create noise control indicator enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // A Turing noise control subclass is returned through the lock beep tone base type.
            return new HIATuringNoiseControlBeepToneEnabled();
        }

        /// <summary>
        /// Create noise control indicator frequency adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIANoiseControlLockBeepToneFrequency();
        }

        /// <summary>
        /// Create noise control indicator level adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIATuringNoiseControlBeepToneLevel();
        }

        /// <summary>
        /// Create hia tru link enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATuringTruLinkEnabled();
        }

        /// <summary>
        /// Create hia standby beep tones enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIATuringStandbyBeepTonesEnabledAdjustment();
        }

        /// <summary>
        /// Create audio streaming override enabled.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Null means no streaming override adjustment is created at this tier.
            return null;
        }

        /// <summary>
        /// Create audio streaming microphone enable per mode adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // Null means no per-memory streaming microphone adjustment is created.
            return null;
        }

        /// <summary>
        /// Create tru link stream boost memory change beep tone enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new TuringTruLinkStreamBoostMemoryChangeBeepToneEnabled();
        }

        /// <summary>
        /// Create tru link stream boost memory change beep tones frequency adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new TuringTruLinkStreamBoostMemoryChangeBeepToneFrequency();
        }

        /// <summary>
        /// Create tru link stream boost memory change beep tones level adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new TuringTruLinkStreamBoostMemoryChangeBeepToneLevel();
        }

        /// <summary>
        /// Create auto streaming enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
        {
            // Null means no auto streaming adjustment is created.
            return null;
        }

        /// <summary>
        /// Create reserve gain adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new HIATuringReserveGainAdjustment();
        }

        /// <summary>
        /// Create vc attenuation adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAVolumeControlAttenuationLimitAdjustment CreateVCAttenuationLimitAdjustment(IAudiologyInstrument ai)
        {
            // Null means no attenuation limit adjustment is created, while reserve gain is still
            // created.
            return null;
        }

        /// <summary>
        /// Create volume control step size for DRVC adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            // The circuit feature picks the generic DRVC step size class. Without it, the Turing
            // variant is used.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlStepSize))
            {
                return new HIAVolumeControlStepSizeForDRVCAdjustment();
            }

            return new HIATuringVolumeControlStepSizeAdjustment();
        }

        /// <summary>
        /// Create DTMF volume control adjustment.
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        protected override HIADTMFVolumeControlAdjustment CreateDTMFVolumeControlAdjustment(Style style)
        {
            // The style is passed straight through to the Turing volume control adjustment.
            return new HIATuringVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Create ANCS beep tone enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The entry tier does not override the DTMF unlock beep factories, so those come from
            // the base builder. Only ANCS beeps are replaced with Turing objects here.
            return new HIATuringANCSBeepToneEnabled();
        }

        /// <summary>
        /// Create ANCS beep tone frequency adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIATuringANCSBeepToneFrequency();
        }

        /// <summary>
        /// Create ANCS beep tone level adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIATuringANCSBeepToneLevel();
        }
    }
}
