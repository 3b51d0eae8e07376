using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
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
    /// midlevel instrument builder for a lion.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class LionMidLevelInstrumentBuilder : KoalaMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Creates the feature builder.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as cast yields null when the instrument is not a TeslaInstrument, and that null
            // is passed straight on to the feature builder instead of raising an error here.
            var teslaInstrument = instrument as TeslaInstrument;

            // The "Lion" string is handed to the feature builder along with the instrument, and
            // the entry builder passes the same text.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(teslaInstrument, "Lion");
        }

        /// <summary>
        /// Entry and Midlevel taper lookup. Derived classes override this
        /// method to return appropriate taper object.
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Mid level uses its own taper table. The entry builder returns
            // LionEntryLevelTaperLookup, so the two tiers must not be swapped.
            return new LionMidLevelTaperLookup();
        }

        /// <summary>
        /// Get wireless common adjustments
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            // This is an iterator, so the key check runs only when the caller enumerates it. It
            // yields one gesture adjustment when the instrument already has a "GestureRotate"
            // entry, and nothing otherwise.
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
            // The base adjustments are filled first, so the additions below come after them. Any
            // later step that checks Adjustments sees the base entries.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // The naming service is created and registered before the feature check, so every
            // instrument gets it, even one that returns early below.
            var appleCategoryLogic = CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(appleCategoryLogic);

            // Without manual program change support, none of the wind, machine noise, gesture,
            // directionality, noise indicator or music adjustments below are added.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Control_Availability_Manual_Program_Change))
            {
                return;
            }

            // The machine noise and wind noise adjustments are added for every instrument that
            // passes the check above, with no further feature test.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);

            // The yield happens inside this loop, so at most one gesture adjustment is added here.
            foreach (var item in GetWirelessCommonAdjustments(audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(item, audInst);
            }

            // Dynamic directionality also needs its own circuit feature. Passing only the manual
            // program change check is not enough.
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }

            // These three noise control indicator adjustments (enabled, frequency, level) are
            // added together. Each factory is virtual, so a subclass can swap any one of them.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorEnabledAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorFrequencyAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorLevelAdjustment(audInst), audInst);

            // Music adaptation is the only adjustment here gated by a second audiology feature,
            // and the mid level tier is the only one that adds it.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicAdaptation))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new E2EMusicAdaptationEnabled(), audInst);
            }
        }

        /// <summary>
        /// Creates the memory environment naming service apple category logic.
        /// </summary>
        /// <param name="audInst">The aud inst.</param>
        /// <returns></returns>
        protected virtual AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(HIAInstrument audInst)
        {
            // This is virtual so a subclass can supply different category logic. The object
            // returned is the one registered as the naming service.
            return new AppleCategoryLogic(audInst);
        }

        /// <summary>
        /// Create noise control indicator enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The declared return type is the lock beep tone base, but a Turing noise control
            // subclass is returned.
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
        /// Create audio streaming override enabled.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Null means the streaming override adjustment is not provided for this family, and
            // the entry builder does the same.
            return null;
        }

        /// <summary>
        /// Create audio streaming microphone enable per mode adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // Null here means no per-memory streaming microphone adjustment is created.
            return null;
        }

        /// <summary>
        /// Create auto streaming enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
        {
            // Null here means no auto streaming adjustment is created.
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
            // Null here means no volume control attenuation limit adjustment is created, while
            // reserve gain above is still created.
            return null;
        }

        /// <summary>
        /// Create volume control step size for DRVC adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            // When the definition has a VolumeControlStepSize circuit feature, the generic DRVC
            // step size adjustment is used. Otherwise the Turing variant is used.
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
            // Unlike the other factories, this one takes a style rather than the instrument, and
            // passes it to the Turing adjustment.
            return new HIATuringVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Create DTMF unlock beep tone frequency adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            //DP3-10170
            if (ai.Definition.Catalog == Catalog.KIND)
                return null;

            // The K13 catalog returns null before the device type is checked. Past that point,
            // only CrosBiCros devices get an unlock beep frequency adjustment, and every other
            // type gets null.
            switch (ai.CrosBiCrosDeviceType)
            {
                case CrosBiCrosDeviceType.CrosBiCros:
                    return new HIATuringDTMFUnlockBeepToneFrequency();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Create DTMF unlock beep tone level adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            //DP3-10170
            if (ai.Definition.Catalog == Catalog.KIND)
                return null;

            // The same rule applies as for the unlock frequency: K13 and non CrosBiCros devices
            // get null for the level.
            switch (ai.CrosBiCrosDeviceType)
            {
                case CrosBiCrosDeviceType.CrosBiCros:
                    return new HIATuringDTMFUnlockBeepToneLevel();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Create DTMF unlock beep tone enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            //DP3-10170
            if (ai.Definition.Catalog == Catalog.KIND)
                return null;

            // The same rule applies again for the enable flag. Keep all three unlock factories in
            // step, or an instrument may end up with only part of the unlock beep set.
            switch (ai.CrosBiCrosDeviceType)
            {
                case CrosBiCrosDeviceType.CrosBiCros:
                    return new HIATuringDTMFUnlockBeepToneEnabled();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Create ANCS beep tone enabled adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The ANCS enabled, frequency and level adjustments are always Turing objects at this
            // tier, whatever the instrument.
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
