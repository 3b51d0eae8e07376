using System.Reflection;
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

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    /// <summary>
    /// The PigLowEndInstrumentBuilder - Builder for the Pig low end devices series.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PigLowEndInstrumentBuilder : NightHawkLowEndInstrumentBuilder
    {
        #region Protected Methods

        /// <summary>
        /// Adds the indicator managers.
        /// </summary>
        /// <param name="audInst">The audio inst.</param>
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // The base class adds its indicators first; the accessory indicators below are only
            // added on top of that set.
            base.AddIndicatorManagers(audInst);

            // Each accessory indicator is added only when its Enabled adjustment was registered
            // under this exact name. The Create methods below register that adjustment only for
            // IrSupported devices, so devices without it get no accessory indicators.
            if (audInst.Adjustments["AccessoryStreamIndicatorEnabled"] != null)
            {
                // The Level and Frequency adjustments are looked up by name alongside Enabled.
                // Only Enabled is checked, so the three names must stay matched with the
                // adjustments registered in
                // FillInstrumentSpecificInstrumentsWithAdjustmentsObjects.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryStream,
                    new AccessoryStreamIndicator(
                        audInst.Adjustments["AccessoryStreamIndicatorEnabled"],
                        audInst.Adjustments["AccessoryStreamIndicatorLevel"],
                        audInst.Adjustments["AccessoryStreamIndicatorFrequency"]));
            }

            // The Max, Min and Step indicators share one indicator class. The indicator ID passed
            // to it must match the key it is added under.
            if (audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMax,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMax,
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorFrequency"], null));
            }

            if (audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMin,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMin,
                        audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeMinIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeMinIndicatorFrequency"], null));
            }

            if (audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeStep,
                    new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeStep,
                        audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeStepIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeStepIndicatorFrequency"], null));
            }
        }

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <returns>HIAInstrument</returns>
        protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
        {
            // Every Pig low-end instrument is built as a FaradayInstrument, whatever the
            // definition says.
            return new FaradayInstrument(definition);
        }
        
        /// <summary>
        /// Creates the memory object
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>HIAMemory</returns>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            // The memory argument is not used, so every instrument gets the same memory type.
            return new FaradayMemory();
        }
        /// <summary>
        /// Gets the taper lookup.
        /// </summary>
        /// <returns>HIATaperLookup</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // This taper table replaces the inherited one for all Pig low-end devices.
            return new PigLowEndTaperLookup();
        }

        /// <summary>
        /// Creates the other speech gain reduction.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <returns>HIAOtherSpeechGainReductionAdjustment</returns>
        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Returning null leaves this adjustment out of the instrument for the whole Pig
            // low-end family.
            return null;
        }

        /// <summary>
        /// Creates the noise only gain reduction.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <returns>HIANoiseOnlyGainReduction</returns>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Returning null leaves noise-only gain reduction out for every device in this family.
            return null;
        }

        /// <summary>
        /// Creates the single microphone noise reduction adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>HIASingleMicNoiseReductionAdjustment</returns>
        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(
            IAudiologyInstrument ai)
        {
            // Returning null leaves single-mic noise reduction out, whatever features the
            // definition lists.
            return null;
        }

        /// <summary>
        /// Creates the monaural noise reduction adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>MonauralNoiseReductionAdjustment</returns>
        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(
            IAudiologyInstrument ai)
        {
            // Monaural noise reduction exists only when the definition supports noise reduction
            // level control. Otherwise it returns null and the adjustment is left out.
            return ai.Definition
                       .SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction)
                       ?
                       new FaradayMonauralNoiseReductionAdjustment(ai)
                       : null;
        }

        /// <summary>
        /// Creates the binaural noise reduction adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>BinauralNoiseReductionEnabledAdjustment</returns>
        protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // Two gates apply here. The definition must support binaural noise reduction, and the
            // CROS device type check in TeslaInstrumentBuilder must also allow it. If either
            // fails, no adjustment is created.
            return ai.Definition
                       .SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction)
                       ?
                       TeslaInstrumentBuilder
                           .CreateAdjustmentIfSupportedByCrosDeviceType(ai,
                           (inst) => new BinauralNoiseReductionEnabledAdjustment(inst))
                       : null;
        }

        /// <summary>
        /// Creates the transient noise reduction adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>TransientNoiseReductionAdjustment</returns>
        protected override TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(
            IAudiologyInstrument ai)
        {
            // Transient noise reduction uses the same two gates: the definition feature first,
            // then the CROS device type check.
            return ai.Definition
                       .SupportsAudiologyFeature(AudiologyFeature.TransientNoiseReduction)
                       ?
                       TeslaInstrumentBuilder
                           .CreateAdjustmentIfSupportedByCrosDeviceType(ai,
                           (inst) => new TransientNoiseReductionAdjustment(inst))
                       : null;
        }

        /// <summary>
        /// Creates the quiet gain reduction.
        /// </summary>
        /// <returns>HIAExpansionAdjustment</returns>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new FaradayQuietGainReductionAdjustment();
        }
        /// <summary>
        /// Creates the include custom memory in rotation.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>IncludeCustomMemoryInRotationAdjustment</returns>
        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(
            IAudiologyInstrument ai)
        {
            // The custom-memory rotation flag only makes sense when a custom memory exists.
            // Memories must therefore be created before this method runs, or it returns null.
            if (ai.GetMemory(4) != null)
            {
                return new HIAIncludeCustomMemoryInRotationAdjustment();
            }
            return null;
        }

        /// <summary>
        /// Creates the GMR active E2E.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>GMRActiveE2E</returns>
        protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            // The GMR adjustment is created only when the CROS device type check allows it. No
            // feature flag is tested here.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayGMRActiveE2E>(ai);
        }

        /// <summary>
        /// Creates the e2e phone streaming mode adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>HIAEarToEarPhoneStreamingMode</returns>
        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            // The ear-to-ear phone streaming mode needs the phone streaming feature. Without it,
            // this returns null.
            return ai.Has(AudiologyFeature.Ear2EarPhoneStreaming) ? new FaradayEarToEarPhoneStreamingModeAdjustment() : null;
        }

        /// <summary>
        /// Create an instance of the accessory stream indicator enabled adjustment class
        /// </summary>
        /// <param name="ai">The audiology instrument</param>
        /// <returns>An instance of <see cref="FaradayAccessoryStreamIndicatorEnabledAdjustment"/></returns>
        protected virtual FaradayAccessoryStreamIndicatorEnabledAdjustment CreateAccessoryStreamIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Virtual so that subclasses can replace the adjustment class. It is still gated by
            // the CROS device type check.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorEnabledAdjustment>(ai);
        }

        /// <summary>
        /// Create an instance of the accessory stream indicator frequency adjustment class
        /// </summary>
        /// <param name="ai">The audiology instrument</param>
        /// <returns>An instance of <see cref="FaradayAccessoryStreamIndicatorFrequency"/></returns>
        protected virtual FaradayAccessoryStreamIndicatorFrequency CreateAccessoryStreamIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The registered name must be AccessoryStreamIndicatorFrequency for
            // AddIndicatorManagers to find it.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorFrequency>(ai);
        }

        /// <summary>
        /// Create an instance of the accessory stream indicator level adjustment class
        /// </summary>
        /// <param name="ai">The audiology instrument</param>
        /// <returns>An instance of <see cref="FaradayAccessoryStreamIndicatorLevel"/></returns>
        protected virtual FaradayAccessoryStreamIndicatorLevel CreateAccessoryStreamIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // The registered name must be AccessoryStreamIndicatorLevel for AddIndicatorManagers
            // to find it.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorLevel>(ai);
        }

        /// <summary>
        /// Creates the global streaming accessory mic attenuation adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>GlobalStreamingAccessoryMicAttenuationAdjustment</returns>
        protected virtual HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // The caller in this class already checks IrSupported. The check is repeated here
            // because this virtual method can be called or overridden from elsewhere.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming)
                                        ?
                                        new HIAGlobalStreamingAccessoryMicAttenuationAdjustment()
                                        : null;
        }

        /// <summary>
        /// Creates the instrument specific instruments with adjustments objects.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument config.</param>
        /// <param name="audInst">The audio inst.</param>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument audInst)
        {
            // Base adjustments are added first. The additions below rely on the base having run.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // The IR-related adjustments are added before the wireless check. They are therefore
            // present on IR devices even when wireless is not supported.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming))
            {
                // The remote control special feature adjustment is added for every IR device, with
                // no further check.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FaradayRemoteControlSpecialFeatureAdjustment(audInst), audInst);

                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(audInst), audInst);

                // These three stream indicator adjustments back the AccessoryStreamIndicator built
                // in AddIndicatorManagers. Dropping any of them changes or removes that indicator.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorFrequencyAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorLevelAdjustment(audInst), audInst);
            }

            // Non-wireless devices stop here. They get neither the common wireless adjustments nor
            // the noise control indicator adjustments.
            if (!audInst.Has(AudiologyFeature.Wireless))
            {
                return;
            }

            // Every adjustment from the common wireless set is added as it comes, one after
            // another.
            foreach (var ai in GetWirelessCommonAdjustments(audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(ai, audInst);
            }

            // The noise control indicator needs its Enabled, Frequency and Level adjustments, and
            // these three are added together.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorEnabledAdjustment(audInst),
                                                        audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateNoiseControlIndicatorFrequencyAdjustment(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorLevelAdjustment(audInst),
                                                        audInst);
        }

        /// <summary>
        /// Create the remote control enabled.
        /// </summary>
        /// <returns>TuringRemoteControlEnabledAdjustment</returns>
        protected override TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            // Returning null leaves the remote control enabled adjustment out for this family.
            // Remote control is covered by the special feature adjustment added for IR devices.
            return null;
        }

        /// <summary>
        /// Create the remote control type.
        /// </summary>
        /// <returns>TuringRemoteControlTypeAdjustment</returns>
        protected override TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            // Returning null leaves the remote control type adjustment out for every device in
            // this family.
            return null;
        }

        /// <summary>
        /// Add the VC home indicator to indicator manager.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The Faraday helper builds this indicator in place of the inherited one. This matches
            // the Faraday instrument and memory used by this builder.
            FaradayIndicatorHelpers.AddVCHomeIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Add the VC max indicator to indicator manager.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The Faraday helper builds the volume control max indicator.
            FaradayIndicatorHelpers.AddVCMaxIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Add the VC min indicator to indicator manager.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The Faraday helper builds the volume control min indicator.
            FaradayIndicatorHelpers.AddVCMinIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Add the VC step indicator to indicator manager.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The Faraday helper builds the volume control step indicator.
            FaradayIndicatorHelpers.AddVCStepIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// The standby indicator for this family is the Faraday mute indicator.
        /// </summary>
        protected override void AddStandbyIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // Standby is mapped to mute here. Changing this changes what the device signals when
            // it enters standby.
            FaradayIndicatorHelpers.AddMuteIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Creates the accessory volume maximum indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMaxIndicatorEnabled</returns>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // All nine accessory volume beep adjustments below are gated on IrSupported. An
            // Enabled adjustment is registered only for IR devices, and AddIndicatorManagers adds
            // the matching indicator only when it is present.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMaxIndicatorEnabled()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume maximum indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMaxIndicatorFrequency</returns>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // This must stay gated the same way as the Enabled adjustment, so that the indicator
            // never looks up a frequency that is not there.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMaxIndicatorFrequency()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume maximum indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMaxIndicatorLevel</returns>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // This must stay gated the same way as the Enabled adjustment, so that the indicator
            // always finds its level.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMaxIndicatorLevel()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume minimum indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMinIndicatorEnabled</returns>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // This follows the same IrSupported gate as the max indicator adjustments.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMinIndicatorEnabled()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume minimum indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMinIndicatorFrequency</returns>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMinIndicatorFrequency()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume minimum indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeMinIndicatorLevel</returns>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeMinIndicatorLevel()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume step indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeStepIndicatorEnabled</returns>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // This follows the same IrSupported gate as the max and min indicator adjustments.
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeStepIndicatorEnabled()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume step indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeStepIndicatorFrequency</returns>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeStepIndicatorFrequency()
                       : null;
        }

        /// <summary>
        /// Creates the accessory volume step indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>FaradayAccessoryVolumeStepIndicatorLevel</returns>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming)
                       ? new FaradayAccessoryVolumeStepIndicatorLevel()
                       : null;
        }
        #endregion
    }
}
