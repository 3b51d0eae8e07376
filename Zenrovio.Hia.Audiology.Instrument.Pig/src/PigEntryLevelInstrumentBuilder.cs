/*
 * Builds Pig entry-level instruments on the Faraday base by overriding hooks of
 * NightHawkEntryLevelInstrumentBuilder. The object-creation overrides supply a Faraday instrument,
 * Faraday memory and a Pig taper lookup. Each adjustment factory returns either a new adjustment
 * or null, depending on feature support in the definition, the CROS device type check in
 * TeslaInstrumentBuilder, or whether a memory slot exists.
 * FillInstrumentSpecificInstrumentsWithAdjustmentsObjects registers accessory-streaming and
 * wireless adjustments after the base ones. AddIndicatorManagers then builds accessory indicators
 * only from adjustments it finds already present in the instrument's adjustment collection.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using System;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PigEntryLevelInstrumentBuilder : NightHawkEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Runs the base indicator setup first, then adds four accessory indicators. Each one is
        /// gated on its own Enabled adjustment being present in audInst.Adjustments, so this must
        /// run after those adjustments are registered, or none is added.
        /// </summary>
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            base.AddIndicatorManagers(audInst);

            // Accessory Stream Indicator
            if (audInst.Adjustments["AccessoryStreamIndicatorEnabled"] != null)
            {
                // Only the Enabled entry is checked for null. The Level and Frequency lookups are
                // cast and passed as they are, so a missing one reaches the indicator constructor
                // as null.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryStream,
                    new AccessoryStreamIndicator((IAdjustment)audInst.Adjustments["AccessoryStreamIndicatorEnabled"],
                    (IAdjustment)audInst.Adjustments["AccessoryStreamIndicatorLevel"],
                    (IAdjustment)audInst.Adjustments["AccessoryStreamIndicatorFrequency"]));
            }

            // Accessory Volume Max Indicator
            if (audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"] != null)
            {
                // Max, Min and Step all use FaradayAccessoryVolumeIndicatorBase and differ only in
                // the IndicatorID and key prefix. Each passes null as the last constructor
                // argument.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMax,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMax,
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMaxIndicatorLevel"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMaxIndicatorFrequency"],
                    null));
            }

            // Accessory Volume Min Indicator
            if (audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMin,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMin,
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMinIndicatorLevel"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeMinIndicatorFrequency"],
                    null));
            }

            // Accessory Volume Step Indicator
            if (audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeStep,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeStep,
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeStepIndicatorLevel"],
                    (IAdjustment)audInst.Adjustments["AccessoryVolumeStepIndicatorFrequency"],
                    null));
            }
        }

        #region Create Object Methods

        /// <summary>
        /// Every instrument built here is a FaradayInstrument, whatever the definition describes.
        /// The later Faraday adjustments and indicator helpers are paired with it.
        /// </summary>
        protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
        {
            return new FaradayInstrument(definition);
        }

        /// <summary>
        /// Ignores the instrument argument and returns a fresh, empty FaradayMemory on every call.
        /// </summary>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new FaradayMemory();
        }

        /// <summary>
        /// Builds a new PigEntryLevelTaperLookup on each call, so callers do not share one
        /// instance.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new PigEntryLevelTaperLookup();
        }

        #endregion

        #region Create Adjustment Methods

        /// <summary>
        /// Always returns null, so no other-speech gain reduction adjustment is created by this
        /// builder.
        /// </summary>
        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <summary>
        /// Always returns null, so no noise-only gain reduction adjustment is created by this
        /// builder.
        /// </summary>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <summary>
        /// Always returns null, so no single-mic noise reduction adjustment is created by this
        /// builder.
        /// </summary>
        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Builds the Faraday monaural noise reduction adjustment only when the definition
            // reports MonauralNoiseReduction support, and returns null otherwise.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction) == true
                ? new FaradayMonauralNoiseReductionAdjustment(ai)
                : null;
        }

        protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Two gates apply. The definition must support BinauralNoiseReduction, and then the
            // generic helper decides from the CROS device type whether to run the lambda that
            // builds the adjustment from the instrument. Failing either gate gives null.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction) == true
                ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<BinauralNoiseReductionEnabledAdjustment>(ai, inst => new BinauralNoiseReductionEnabledAdjustment(inst))
                : null;
        }

        protected override TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Same two-step gate as the binaural case, applied to TransientNoiseReduction.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.TransientNoiseReduction) == true
                ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<TransientNoiseReductionAdjustment>(ai, inst => new TransientNoiseReductionAdjustment(inst))
                : null;
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Takes no instrument and checks no feature, so a FaradayQuietGainReductionAdjustment
            // is created every time this hook is called.
            return new FaradayQuietGainReductionAdjustment();
        }

        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // The adjustment exists only when the instrument has a memory at index 4. For example,
            // an instrument whose GetMemory(4) returns null gets no rotation adjustment.
            return ai.GetMemory(4) != null
                ? new HIAIncludeCustomMemoryInRotationAdjustment()
                : null;
        }

        protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            // Uses the helper overload without a factory. Whether a FaradayGMRActiveE2E is built
            // depends only on the helper's CROS device type check, with no feature check here.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayGMRActiveE2E>(ai);
        }

        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            // Tests ai.Has for Ear2EarPhoneStreaming rather than going through
            // Definition.SupportsAudiologyFeature like the noise reduction factories.
            return ai.Has(AudiologyFeature.Ear2EarPhoneStreaming) == true
                ? new FaradayEarToEarPhoneStreamingModeAdjustment()
                : null;
        }

        /// <summary>
        /// Creates AccessoryStreamIndicatorEnabledAdjustment
        /// </summary>
        protected virtual FaradayAccessoryStreamIndicatorEnabledAdjustment CreateAccessoryStreamIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Virtual so a derived builder can replace it.
            // FillInstrumentSpecificInstrumentsWithAdjustmentsObjects calls it only for
            // accessory-streaming instruments.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorEnabledAdjustment>(ai);
        }

        /// <summary>
        /// Creates AccessoryStreamIndicatorFrequencyAdjustment
        /// </summary>
        protected virtual FaradayAccessoryStreamIndicatorFrequency CreateAccessoryStreamIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Called from the accessory-streaming block after the Enabled adjustment. The result
            // depends only on the CROS device type check.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorFrequency>(ai);
        }

        /// <summary>
        /// Creates AccessoryStreamIndicatorLevelAdjustment
        /// </summary>
        protected virtual FaradayAccessoryStreamIndicatorLevel CreateAccessoryStreamIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // Last of the three accessory stream indicator adjustments added in the
            // accessory-streaming block.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorLevel>(ai);
        }

        /// <summary>
        /// Creates HIAGlobalStreamingAccessoryMicAttenuationAdjustment when the feature is supported
        /// </summary>
        protected virtual HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // Repeats the AccessoryStreaming check itself, so a call from outside the gated block
            // returns null for unsupported instruments instead of an adjustment.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming)
                ? new HIAGlobalStreamingAccessoryMicAttenuationAdjustment()
                : null;
        }

        /// <summary>
        /// Order of work: base adjustments first, then accessory-streaming ones for any instrument
        /// with that feature. It stops early for non-wireless instruments, otherwise adding the
        /// common wireless set and then the noise control indicator trio.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // This block does not depend on Wireless, so a non-wireless instrument with
            // AccessoryStreaming still gets these five adjustments.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming))
            {
                // Unlike the next four, this one is constructed directly with the instrument
                // instead of through a factory hook.
                AddInstrumentAdjustmentToInstrument(new FaradayRemoteControlSpecialFeatureAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorEnabledAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorFrequencyAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorLevelAdjustment(audInst), audInst);
            }

            // Everything below this line is added only to wireless instruments.
            if (!audInst.Has(AudiologyFeature.Wireless)) { return; }

            // Here ai is an adjustment taken from the wireless common set, not an instrument as in
            // the other methods.
            foreach (HIAInstrumentAdjustmentBase ai in GetWirelessCommonAdjustments(audInst))
            {
                AddInstrumentAdjustmentToInstrument(ai, audInst);
            }

            // Noise Control Indicator Enabled
            HIAInstrumentAdjustmentBase noiseControlIndicatorsEnabled = CreateNoiseControlIndicatorEnabledAdjustment(audInst);
            // Each noise control indicator adjustment comes from an inherited factory and is added
            // right after it is created, in the order Enabled, Frequency, Level.
            AddInstrumentAdjustmentToInstrument(noiseControlIndicatorsEnabled, audInst);

            // Noise Control Indicator Frequency
            HIAInstrumentAdjustmentBase noiseControlIndicatorFrequency = CreateNoiseControlIndicatorFrequencyAdjustment(audInst);
            AddInstrumentAdjustmentToInstrument(noiseControlIndicatorFrequency, audInst);

            // Noise Control Indicator Level
            HIAInstrumentAdjustmentBase noiseControlIndicatorLevel = CreateNoiseControlIndicatorLevelAdjustment(audInst);
            AddInstrumentAdjustmentToInstrument(noiseControlIndicatorLevel, audInst);
        }

        /// <summary>
        /// Always returns null, so no Turing remote control enabled adjustment is created here.
        /// </summary>
        protected override TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            return null;
        }

        /// <summary>
        /// Always returns null, so no Turing remote control type adjustment is created here.
        /// </summary>
        protected override TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            return null;
        }

        protected override void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // Delegates to the Faraday helper in place of the inherited VC home indicator setup.
            // The Max, Min and Step overrides below follow the same pattern.
            FaradayIndicatorHelpers.AddVCHomeIndicatorToIndicatorManager(ai);
        }

        protected override void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicatorHelpers.AddVCMaxIndicatorToIndicatorManager(ai);
        }

        protected override void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicatorHelpers.AddVCMinIndicatorToIndicatorManager(ai);
        }

        protected override void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicatorHelpers.AddVCStepIndicatorToIndicatorManager(ai);
        }

        protected override void AddStandbyIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The standby indicator hook is filled by the helper's mute indicator method, so this
            // builder's standby slot gets whatever that helper adds.
            FaradayIndicatorHelpers.AddMuteIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Max Indicator Enabled.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Returns null unless the instrument has AccessoryStreaming. The cast gives the null
            // branch the base return type. With null here, AddIndicatorManagers finds no
            // AccessoryVolumeMaxIndicatorEnabled entry if nothing else registered one.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMaxIndicatorEnabled()
                : (HIABeepTonesEnabledAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Max Indicator Frequency.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Same AccessoryStreaming gate as the Enabled factory, so Enabled, Frequency and Level
            // appear or are absent together.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMaxIndicatorFrequency()
                : (HIABeepTonesFrequencyAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Max Indicator Level.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // Level adjustment for the max indicator. AddIndicatorManagers passes it on without a
            // null check of its own.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMaxIndicatorLevel()
                : (HIABeepTonesLevelAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Min Indicator Enabled.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Min indicator counterpart of the max Enabled factory, gated on AccessoryStreaming in
            // the same way.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMinIndicatorEnabled()
                : (HIABeepTonesEnabledAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Min Indicator Frequency.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Returns null for instruments without AccessoryStreaming, in step with the other min
            // indicator factories.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMinIndicatorFrequency()
                : (HIABeepTonesFrequencyAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Min Indicator Level.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // Completes the min indicator trio. Gated like the rest, it is null exactly when the
            // Enabled adjustment is null.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeMinIndicatorLevel()
                : (HIABeepTonesLevelAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Step Indicator Enabled.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Step indicator Enabled factory. Its presence is what lets AddIndicatorManagers
            // create the AccessoryVolumeStep indicator.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeStepIndicatorEnabled()
                : (HIABeepTonesEnabledAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Step Indicator Frequency.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Frequency adjustment for the step indicator, behind the same AccessoryStreaming
            // gate.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeStepIndicatorFrequency()
                : (HIABeepTonesFrequencyAdjustmentBase)null;
        }

        /// <summary>
        /// Create Adjustment for Accessory Volume Step Indicator Level.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // Last factory of the step trio. Without AccessoryStreaming all three step adjustments
            // are null.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                ? new FaradayAccessoryVolumeStepIndicatorLevel()
                : (HIABeepTonesLevelAdjustmentBase)null;
        }
        #endregion
    }
}
