using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{    
    /// <summary>
    /// Builds the Opal 8 adjustment set by overriding the Topaz 8 NX factory methods; a factory
    /// that returns null leaves that adjustment out for this model.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Opal8InstrumentBuilder : Topaz8NXInstrumentBuilder
    {
        /// <summary>
        /// The push-button adjustment is always created, whatever the instrument reports.
        /// </summary>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            // Opal 8 doesn't support Medium push and hold
            return null;
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Opal 8 doesn't support Switch memories when push and hold currently, this could change
            return null;
        }

        /// <summary>
        /// Created only when neither the WirelessOpal nor the personalized-access feature is
        /// present; with either one, null leaves the streaming override out.
        /// </summary>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Opal (and Opal Two basic) does not create audio streaming version of this adjustment.
            // Stream Audio Override is available on Opal Two standard, which is a separate connection.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen) &&
                !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories))
            {
                return new HIAAudioStreamingOverrideEnabled();
            }
            return null;
        }

        /// <summary>
        /// Same feature rule as the streaming override above, so the two streaming adjustments are
        /// always present or absent together.
        /// </summary>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // Opal (and Opal Two basic) does not create audio streaming version of this adjustment.
            // Stream Audio Microphone Per Memory is available on Opal Two standard, which is a separate connection.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen) &&
                !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories))
            {
                return new HIAAudioStreamingMicrophoneEnabledPerMemory();
            }
            return null;
        }

        /// <summary>
        ///  Opal version handles DRVC instrumetns properly.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>HIAVolumeControlStepSizeAdjustment.</returns>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            // The "DigitalVolumeControl" key must already be in ai.Adjustments when this runs, so
            // the volume control adjustment has to be created before the step size.
            if (ai.Adjustments.ContainsKey("DigitalVolumeControl"))
            {
                return new HIAVolumeControlStepSizeForDRVCAdjustment();
            }
            else
            {
                // The return type is the DRVC class, so this plain adjustment is only valid if it
                // derives from it.
                return new HIAVolumeControlStepSizeAdjustment();
            }
        }

        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            // Same key test as the step size, so both adjustments always take the same DRVC or
            // plain form.
            if (ai.Adjustments.ContainsKey("DigitalVolumeControl"))
            {
                return new HIAReserveGainForDRVCAdjustment();
            }
            else
            {
                return new HIAReserveGainAdjustment();
            }
        }

        /// <summary>
        /// The four phone-related factories share the CPEDsupport test, so the phone enable
        /// adjustment and its tone settings are always offered together.
        /// </summary>
        protected override HIACellPhoneEntertainmentDeviceEnabledAdjustment CreateCpedEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile))
            {
                return new OpalCellPhoneEntertainmentDeviceEnabledAdjustment();
            }
            else
            {
                return null;
            }
        }

        protected override HIAPhoneAlertIndicatorToneEnabled CreatePhoneAlertIndicatorToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile))
            {
                return new HIAPhoneAlertIndicatorToneEnabled();
            }
            else
            {
                return null;
            }
        }

        protected override HIAPhoneAlertIndicatorToneFrequency CreatePhoneAlertIndicatorToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile))
            {
                return new HIAPhoneAlertIndicatorToneFrequency();
            }
            else
            {
                return null;
            }
        }

        protected override HIAPhoneAlertIndicatorToneLevel CreatePhoneAlertIndicatorToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile))
            {
                return new HIAPhoneAlertIndicatorToneLevel();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The beep-tone factories always create their adjustment; the feature and firmware checks
        /// in the fill method decide whether it is added.
        /// </summary>
        protected override HIASpecialFeatureBeepToneEnabled CreateSpecialFeatureBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureBeepToneEnabled();
        }

        protected override HIASpecialFeatureBeepToneFrequency CreateSpecialFeatureBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureBeepToneFrequency();
        }

        protected override HIASpecialFeatureUnlockBeepToneLevel CreateSpecialFeatureUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureUnlockBeepToneLevel();
        }

        protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            return new HIAGMRActiveE2E();
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base fill runs first, so everything the Topaz 8 NX chain adds is in place before
            // the E2E self-diagnostic extras below are added on top.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // Everything in this block depends on E2ESelfDiag; an instrument without it gets only
            // what the base fill added.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
            {
                // The Opal 8 is not like Tatra 100's way of being.  
                // It does not get SelfDiag timeout, SelfDiagCheck or SelfCheckStatus.
                foreach (var adjustment in GetWirelessCommonAdjustments(audInst))
                {
                    // The common set comes from the virtual GetWirelessCommonAdjustments, so the
                    // Opal Two builders swap in their own list here without overriding this
                    // method.
                    HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, audInst);
                }

                // Add Opal8 Unique Features
                if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    // The self-check initialization adjustment is added only when the firmware
                    // does RCOPS itself, on top of the common wireless set.
                    HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                        new OpalE2ESelfCheckInitializationEnabledAdjustment(), audInst);
                }

                // We check if this instrument is higher than base Opal and basic Topaz NX.  NX Standard is included as it
                // shipped multiple firmwares with the same string name, so they know about PPASS now ....
                if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(audInst))
                {
                    // PPASS is changed if it's NOT OPAL STANDARD or better:
                    if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen))
                    {                                      
                        // These calls go through the virtual factories, so a subclass that changes
                        // the beep-tone factories changes what is added here too.
                        HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                            CreateSpecialFeatureBeepToneEnabledAdjustment(
                                audInst), audInst);
                        HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                            CreateSpecialFeatureBeepToneFrequencyAdjustment(
                                audInst), audInst);
                        HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                            CreateSpecialFeatureUnlockBeepToneLevelAdjustment(audInst), audInst);
                        // We check if basic shipped and less than first firmware which superceded it for PhoneAlertIndicator.
                        // Phone Alert Indicator tone only shipped for Basic and NX Standard. NX Advanced with its own
                        // firmware supersedes the adjustment.
                        if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigherAndSupportsCPED(audInst) &&
                            !audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories))
                        {                            
                            // The phone alert adjustments are added only when the firmware check
                            // passes and the instrument lacks personalized programming access; the
                            // CPED factories check CPEDsupport again and may return null.
                            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                                CreateCpedEnabledAdjustment(audInst), audInst);
                            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                                CreatePhoneAlertIndicatorToneEnabledAdjustment(audInst), audInst);
                            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                                CreatePhoneAlertIndicatorToneFrequencyAdjustment(audInst), audInst);
                            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                                CreatePhoneAlertIndicatorToneLevelAdjustment(audInst), audInst);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opal 8 takes its self-diag enable and fail tone frequency from the TopazTwo classes and
        /// its pass tone frequency from the Tatra class; the Opal Two builders turn these off by
        /// returning null.
        /// </summary>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return new TopazTwoSelfDiagEnable();
        }
        
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                return new HIASelfLearningEnable();
            }
            return null;
        }

        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
            {
                return new HIADirectionalityPlusAdjustment();
            }
            return null;
        }

        /// <summary>
        /// Keyed on DirectionalityPlus, the same feature that gates the DirectionalityPlus
        /// adjustment, so AAD availability follows it.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            // We dropped the OpalTwo restriction.  Let's go a different route.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
            {
                return new HIAAADAvailable();
            }
            return null;
        }

        /// <summary>
        /// Null keeps the fail-and-reminder tone out of Opal 8 even when the base builder would
        /// create it.
        /// </summary>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            // Fail And Reminder Beep Tone is available on Opal Two standard, which is a separate connection.
            return null;
        }

        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {            
            return new TopazTwoSelfDiagFailBeepToneFrequency();
        }

        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return new TatraSelfDiagPassBeepToneFrequency();
        }

        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {            
            return new HIASelfDiagFailBeepToneEnabled();
        }
        
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return new HIASelfDiagPassBeepToneEnabled();
        }

        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            return new HIASelfDiagFailBeepToneAlert();
        }

        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {            
            return new HIASelfDiagFailBeepToneLevel();
        }

        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {            
            return new HIASelfDiagPassBeepToneLevel();
        }

        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            return new HIASelfDiagPassBeepToneAlert();
        }       

        /// <summary>
        /// Gets the wireless common adjustments.   This will only be called when the instrument supports
        /// E2ESelfDiag.   Opal8 and above (through standard and professional) will be affected.   OpalOne does not
        /// support these.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>IEnumerable{HIAInstrumentAdjustmentBase}.</returns>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            // Opal Two builders override this to return the Opal Two common set instead.
            return OpalCommonAdjustments.GetOpalCommonAdjustments(ai);
        }          

        /// <summary>
        /// Each model has its own taper lookup type, so a model's tapers can be overridden without
        /// affecting its parent.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new Opal8TaperLookup();
        }
    }

    /// <summary>
    /// Adds no overrides, so every taper is the Topaz 8 NX taper.
    /// </summary>
    public class Opal8TaperLookup : Topaz8NXTaperLookup
    {
    }
}
