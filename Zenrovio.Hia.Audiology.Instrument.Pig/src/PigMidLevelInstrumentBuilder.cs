using HIALib = Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using HIAAdj = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using HIAMemAdj = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Faraday = Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using FaradayAdj = Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Tesla = Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Turing = Zenrovio.Hia.Audiology.InstrumentBase.Turing100;
using FaradayIndicators = Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators;
using NightHawk = Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Lion = Zenrovio.Hia.Audiology.Instrument.Lion;
using Koala = Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    /// <summary>
    /// Pig-specific mid-level factory.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PigMidLevelInstrumentBuilder : NightHawk.NightHawkMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Adds the indicator adjustments.
        /// </summary>
        protected override void AddIndicatorManagers(HIALib.HIAInstrument audInst)
        {
            // add the base indicators
            base.AddIndicatorManagers(audInst);

            // The indicator is added only when the Enabled adjustment exists. The Level and
            // Frequency adjustments are then looked up without a check, so any family reusing this
            // method must create all three together.
            if (audInst.Adjustments["AccessoryStreamIndicatorEnabled"] != null)
            {
                // The stream indicator key is checked only through its Enabled adjustment. That
                // adjustment goes through the CROS device-type filter, so its Level and Frequency
                // adjustments must pass that filter in step with it.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryStream, new HIALib.AccessoryStreamIndicator(
                    audInst.Adjustments["AccessoryStreamIndicatorEnabled"],
                    audInst.Adjustments["AccessoryStreamIndicatorLevel"],
                    audInst.Adjustments["AccessoryStreamIndicatorFrequency"]));
            }

            // In this builder the max-volume Enabled, Level and Frequency adjustments share the
            // one streaming-accessory feature test, so they exist either all together or not at
            // all.
            if (audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMax, new FaradayIndicators.FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMax,
                    audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"],
                    audInst.Adjustments["AccessoryVolumeMaxIndicatorLevel"],
                    audInst.Adjustments["AccessoryVolumeMaxIndicatorFrequency"], null));
            }

            // The min-volume trio is created under the same streaming-accessory feature test as
            // the max trio, so both indicators appear or neither does.
            if (audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMin, new FaradayIndicators.FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMin,
                    audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"],
                    audInst.Adjustments["AccessoryVolumeMinIndicatorLevel"],
                    audInst.Adjustments["AccessoryVolumeMinIndicatorFrequency"], null));
            }

            // The step trio follows the same streaming-accessory feature test, so the key check
            // here matches the one on the other two volume indicators.
            if (audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeStep, new FaradayIndicators.FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeStep,
                    audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"],
                    audInst.Adjustments["AccessoryVolumeStepIndicatorLevel"],
                    audInst.Adjustments["AccessoryVolumeStepIndicatorFrequency"], null));
            }
        }

        /// <summary>
        /// This method creates an instrument object. This must be overridden in derived factories.
        /// </summary>
        protected override Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
        {
            // The instrument is always a Faraday instrument, whatever the definition holds.
            return new Faraday.FaradayInstrument(definition);
        }

        /// <summary>
        /// This method creates an memory object. This must be overridden in derived factories.
        /// </summary>
        protected override HIALib.HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            // Memories are always Faraday memories. The instrument argument does not affect the
            // result.
            return new Faraday.FaradayMemory();
        }

        public override HIALib.HIATaperLookup GetTaperLookup()
        {
            // Each call returns a new taper lookup object.
            return new PigMidLevelTaperLookup();
        }

        /// <summary>
        /// PIG does not support Other Speech Gain Reduction
        /// </summary>
        protected override HIAAdj.HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Null means this family gets no other-speech gain reduction adjustment.
            return null;
        }

        protected override HIAAdj.HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Null means this family gets no noise-only gain reduction adjustment.
            return null;
        }

        /// <summary>
        /// PIG does not support HIASingleMicNoiseReduction
        /// </summary>
        protected override HIAAdj.HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Null means this family gets no single-mic noise reduction adjustment.
            return null;
        }

        protected override HIAMemAdj.MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Monaural noise reduction exists only with the Pig noise reduction feature. Without
            // it, null is returned.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
            {
                return null;
            }

            return new FaradayAdj.FaradayMonauralNoiseReductionAdjustment(ai);
        }

        protected override HIAMemAdj.BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction))
            {
                return null;
            }

            // The adjustment needs both the binaural feature and a supported CROS device type.
            // Failing either gives null.
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<HIAMemAdj.BinauralNoiseReductionEnabledAdjustment>(ai,
                (inst) => { return new HIAMemAdj.BinauralNoiseReductionEnabledAdjustment(inst); });
        }

        protected override HIAMemAdj.TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.TransientNoiseReduction))
            {
                return null;
            }

            // Transient noise reduction likewise needs its feature and a supported CROS device
            // type.
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<HIAMemAdj.TransientNoiseReductionAdjustment>(ai, (inst) =>
            {
                return new HIAMemAdj.TransientNoiseReductionAdjustment(inst);
            });
        }

        /// <summary>
        /// This method creates the Quiet gain reduction setting.
        /// </summary>
        protected override HIAAdj.HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Quiet gain reduction is always created, with no feature test.
            return new FaradayAdj.FaradayQuietGainReductionAdjustment();
        }

        /// <summary>
        /// This method creates the Included Custom Memory in Program Rotation setting.
        /// </summary>
        protected override HIAAdj.HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // This returns the adjustment only if a CustomRound memory already exists. If it is
            // called before the memories are created, it gets null.
            if (ai.GetMemory(4) != null)
            {
                return new Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.HIAIncludeCustomMemoryInRotationAdjustment();
            }

            return null;
        }

        /// <summary>
        /// This method creates the Ground Mointored Receiver Controlled Active state adjustment.
        /// </summary>
        protected override HIAAdj.HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            // This may return null when the CROS device type does not support the GMR adjustment.
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAdj.FaradayGMRActiveE2E>(ai);
        }

        /// <summary>
        /// This method creates the Pig specific E2E Phone Streaming Mode adjustment.
        /// </summary>
        protected override HIAAdj.HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            // The phone streaming mode adjustment exists only with its feature. Otherwise null is
            // returned.
            return (ai.Has(AudiologyFeature.Ear2EarPhoneStreaming)) ? new FaradayAdj.FaradayEarToEarPhoneStreamingModeAdjustment() : null;
        }

        /// <summary>
        /// This method creates the Accessory Stream Indicator Enabled setting.
        /// </summary>
        protected virtual FaradayAdj.FaradayAccessoryStreamIndicatorEnabledAdjustment CreateAccessoryStreamIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // This may return null for an unsupported CROS device type, and the indicator setup
            // then skips the stream indicator.
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAdj.FaradayAccessoryStreamIndicatorEnabledAdjustment>(ai);
        }

        /// <summary>
        /// This method creates the Accessory Stream Indicator Frequency setting.
        /// </summary>
        protected virtual FaradayAdj.FaradayAccessoryStreamIndicatorFrequency CreateAccessoryStreamIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAdj.FaradayAccessoryStreamIndicatorFrequency>(ai);
        }

        /// <summary>
        /// This method creates the Accessory Stream Indicator Level setting.
        /// </summary>
        protected virtual FaradayAdj.FaradayAccessoryStreamIndicatorLevel CreateAccessoryStreamIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return Tesla.TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAdj.FaradayAccessoryStreamIndicatorLevel>(ai);
        }

        /// <summary> 
        ///  This will return the instance of specific accessory mic atteunation class.This will be overridden in pig build.
        /// </summary>
        protected virtual HIAAdj.HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            //Global Streaming Mic Attenuation Adjustment creation:
            //Resize global mic when required and avoid unnessecary messages.
            //Null Global Mic avoids sending message 
            //If this adjustment is null, it can create problems when switching instruments.
            //Mic Attenuation will continue to call the same function as before, Tesla builders generate new function call.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming))
            {
                // Only the feature decides here. No CROS device-type filter is applied, unlike the
                // stream indicator adjustments.
                return new HIAAdj.HIAGlobalStreamingAccessoryMicAttenuationAdjustment();
            }
            return null;
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIALib.HIAInstrument audInst)
        {
            // The base adjustments are added first so the Pig-specific ones are added on top of
            // them.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // The five streaming-accessory adjustments below are added only with this feature.
            // This is the same feature that gates the accessory volume indicator adjustments
            // further down.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming))
            {
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new Faraday.Adjustments.FaradayRemoteControlSpecialFeatureAdjustment(audInst), audInst);
                // The factory repeats the feature test itself. Here it is already inside that
                // test, so the base version never returns null at this call, though an override
                // might.
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(audInst), audInst);
                // The three stream indicator adjustments can still be null for an unsupported CROS
                // device type, even when the feature is present.
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorEnabledAdjustment(audInst), audInst);
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorFrequencyAdjustment(audInst), audInst);
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateAccessoryStreamIndicatorLevelAdjustment(audInst), audInst);
            }

            // These adjustments are common to all Wireless/Binaural aids and are stored in the Lion builder, rather than the Nighthawk builder, because they aren't supported by DSP instruments.
            if (!audInst.Has(AudiologyFeature.Wireless))
            {
                // Everything below, including the noise-control indicators and music adaptation,
                // is skipped unless the machine noise cancelling feature is present. A new
                // adjustment meant for every instrument must go above this return.
                return;
            }

            HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
            HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);

            // Each adjustment from the shared wireless list is added in the order the list yields
            // it.
            foreach (var adj in GetWirelessCommonAdjustments(audInst))
            {
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adj, audInst);
            }

            // This is gated on a circuit feature, not an audiology feature, so it can be off even
            // when the machine noise feature is on.
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }

            // The noise-control indicator adjustments are added after the early return, so they
            // exist only with the machine noise cancelling feature.
            HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorEnabledAdjustment(audInst), audInst);
            HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorFrequencyAdjustment(audInst), audInst);
            HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorLevelAdjustment(audInst), audInst);

            // Music adaptation requires both the machine noise cancelling feature and its own
            // feature.
            if (audInst.Has(AudiologyFeature.MusicAdaptation))
            {
                HIALib.HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments.E2EMusicAdaptationEnabled(), audInst);
            }

        }
        /// <summary>
        /// This method creates the RemoteControlEnabled setting.
        /// </summary>
        protected override Turing.Adjustments.TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            // Null means no remote-control-enabled adjustment is created for this family.
            return null;
        }

        /// <summary>
        /// This method creates the RemoteControlType setting.
        /// </summary>
        protected override Turing.Adjustments.TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            // Null means no remote-control-type adjustment is created for this family.
            return null;
        }
        #region Indicator Managers

        /// <summary>
        /// Adds the VC home indicator to IndicatorMgr which used to play vc home tone.
        /// </summary>
        protected override void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicators.FaradayIndicatorHelpers.AddVCHomeIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Adds the VC max indicator to IndicatorMgr which used to play vc max tone when VC limit reached by user.
        /// </summary>
        protected override void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicators.FaradayIndicatorHelpers.AddVCMaxIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Adds the VC Min to IndicatorMgr which used to play VC Min tone when VC min limit reached by user.
        /// </summary>
        protected override void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicators.FaradayIndicatorHelpers.AddVCMinIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Adds the VC Step to IndicatorMgr which used to play the current VC setting for every set of time.
        /// </summary>
        protected override void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            FaradayIndicators.FaradayIndicatorHelpers.AddVCStepIndicatorToIndicatorManager(ai);
        }

        /// <summary>
        /// Adds the Standby indicator to IndicatorMgr which used to play tone once in every 30 second when IDLING mode is enabled.
        /// </summary>
        protected override void AddStandbyIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            // The standby slot is filled with the Faraday mute indicator, so standby and mute
            // share one indicator helper here.
            FaradayIndicators.FaradayIndicatorHelpers.AddMuteIndicatorToIndicatorManager(ai);
        }

        #endregion

        #region Beep Tones
        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMaxIndicatorEnabled adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The same streaming-accessory feature gates all nine accessory volume indicator
            // adjustments, and the indicator setup depends on that.
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMaxIndicatorEnabled() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMaxIndicatorFrequency adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMaxIndicatorFrequency() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMaxIndicatorLevel adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMaxIndicatorLevel() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMinIndicatorEnabled adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMinIndicatorEnabled() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMinIndicatorFrequency adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMinIndicatorFrequency() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeMinIndicatorLevel adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeMinIndicatorLevel() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeStepIndicatorEnabled adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeStepIndicatorEnabled() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeStepIndicatorFrequency adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeStepIndicatorFrequency() : null;
        }

        /// <summary>
        /// Return the HIAGMRFaradayAccessoryVolumeStepIndicatorLevel adjustment. Factory method overridden in Pig builder.
        /// </summary>
        protected override HIAAdj.HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Has(AudiologyFeature.AccessoryStreaming) ? new FaradayAdj.FaradayAccessoryVolumeStepIndicatorLevel() : null;
        }

        #endregion
    }
}
