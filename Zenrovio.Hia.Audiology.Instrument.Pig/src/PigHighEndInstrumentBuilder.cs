/*
 * Configures a hearing-instrument build for this model by overriding the creation hooks of
 * NightHawkHighEndInstrumentBuilder with Faraday-family instrument, memory, adjustment and
 * indicator types. Most hooks check a feature on the instrument or its definition (accessory
 * streaming, wireless, directional, music adaptation or a noise-reduction kind) and return null
 * when it is absent. Some hooks return null unconditionally for adjustments this model does not
 * create. FillInstrumentSpecificInstrumentsWithAdjustmentsObjects adds extra adjustments after the
 * inherited fill. AddIndicatorManagers then looks adjustments up by name, so an accessory
 * indicator is registered only if its "Enabled" adjustment is present in audInst.Adjustments when
 * it runs.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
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
    /// Builder for the high-end variant; everything not overridden here comes from
    /// NightHawkHighEndInstrumentBuilder.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PigHighEndInstrumentBuilder : NightHawkHighEndInstrumentBuilder
    {
        /// <summary>
        /// Adds indicators specific to this instrument
        /// </summary>
        protected override void AddIndicatorManagers( HIAInstrument audInst )
        {
            // The inherited indicators are registered first, and the accessory indicators below
            // are added to the same IndicatorMgr afterwards.
            base.AddIndicatorManagers( audInst );

            // Accessory Stream indicator
            if( audInst.Adjustments["AccessoryStreamIndicatorEnabled"] != null )
            {
                audInst.IndicatorMgr.Indicators.Add( IndicatorID.AccessoryStream,
                    new AccessoryStreamIndicator( audInst.Adjustments["AccessoryStreamIndicatorEnabled"],
                        audInst.Adjustments["AccessoryStreamIndicatorLevel"],
                        audInst.Adjustments["AccessoryStreamIndicatorFrequency"] ) );
            }

            // The max, min and step accessory volume indicators all use
            // FaradayAccessoryVolumeIndicatorBase and differ only in the IndicatorID, which serves
            // both as the collection key and as the constructor argument. The last argument is
            // always null. Their Enabled adjustments come from the
            // CreateAccessoryVolume*IndicatorEnabledAdjustment hooks below, which return null
            // without AccessoryStreaming.
            if( audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"] != null )
            {
                audInst.IndicatorMgr.Indicators.Add( IndicatorID.AccessoryVolumeMax,
                    new FaradayAccessoryVolumeIndicatorBase( IndicatorID.AccessoryVolumeMax,
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeMaxIndicatorFrequency"],
                        null ) );
            }

            if( audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"] != null )
            {
                audInst.IndicatorMgr.Indicators.Add( IndicatorID.AccessoryVolumeMin,
                    new FaradayAccessoryVolumeIndicatorBase( IndicatorID.AccessoryVolumeMin,
                        audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeMinIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeMinIndicatorFrequency"],
                        null ) );
            }

            if( audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"] != null )
            {
                audInst.IndicatorMgr.Indicators.Add( IndicatorID.AccessoryVolumeStep,
                    new FaradayAccessoryVolumeIndicatorBase( IndicatorID.AccessoryVolumeStep,
                        audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"],
                        audInst.Adjustments["AccessoryVolumeStepIndicatorLevel"],
                        audInst.Adjustments["AccessoryVolumeStepIndicatorFrequency"],
                        null ) );
            }
        }

        protected override HIAInstrument CreateInstrumentObject( AudiologyInstrumentDefinition definition )
        {
            // The definition is passed straight through, so every instrument this builder creates
            // is a FaradayInstrument.
            return new FaradayInstrument( definition );
        }

        protected override HIAMemory CreateMemory( IAudiologyInstrument ai )
        {
            // A new FaradayMemory is returned without reading anything from ai.
            return new FaradayMemory();
        }

        public override HIATaperLookup GetTaperLookup()
        {
            return new PigHighEndTaperLookup();
        }

        /// <summary>
        /// This model creates no other-speech gain reduction; the noise-only gain reduction and
        /// single-mic noise reduction hooks below also return null unconditionally.
        /// </summary>
        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(
            AudiologyInstrumentDefinition definition )
        {
            return null;
        }

        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction( AudiologyInstrumentDefinition definition )
        {
            return null;
        }

        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(
            IAudiologyInstrument ai )
        {
            return null;
        }

        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment( IAudiologyInstrument ai )
        {
            // Monaural noise reduction is created only when the definition lists the feature; in
            // that case the instrument is handed to the Faraday adjustment.
            if( !ai.Definition.SupportsAudiologyFeature( AudiologyFeature.MonauralNoiseReduction ) )
            {
                return null;
            }

            return new FaradayMonauralNoiseReductionAdjustment( ai );
        }

        protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(
            IAudiologyInstrument ai )
        {
            // There are two gates. The definition must support binaural noise reduction, and
            // creation is then passed to
            // TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType together with a
            // lambda that builds the adjustment from the instrument it receives.
            if( !ai.Definition.SupportsAudiologyFeature( AudiologyFeature.BinauralNoiseReduction ) )
            {
                return null;
            }

            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType( ai, inst => new BinauralNoiseReductionEnabledAdjustment( inst ) );
        }

        protected override TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(
            IAudiologyInstrument ai )
        {
            // Follows the same two-gate pattern as binaural noise reduction, first the definition
            // feature check and then the CROS device type helper.
            if( !ai.Definition.SupportsAudiologyFeature( AudiologyFeature.TransientNoiseReduction ) )
            {
                return null;
            }

            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType( ai, inst => new TransientNoiseReductionAdjustment( inst ) );
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // No feature check is made, so the quiet gain reduction adjustment is created for
            // every instrument.
            return new FaradayQuietGainReductionAdjustment();
        }

        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(
            IAudiologyInstrument ai )
        {
            // The rotation adjustment exists only when ai.GetMemory(4) returns a memory; if that
            // slot is empty the hook returns null.
            if( ai.GetMemory( 4 ) != null )
            {
                return new HIAIncludeCustomMemoryInRotationAdjustment();
            }

            return null;
        }

        protected override HIAGMRActiveE2E CreateGMRActiveE2E( IAudiologyInstrument ai )
        {
            // Uses the generic overload of the CROS helper, which takes only the adjustment type
            // and no factory lambda.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayGMRActiveE2E>( ai );
        }

        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(
            IAudiologyInstrument ai )
        {
            // Ear-to-ear phone streaming mode is tested with ai.Has, not with
            // Definition.SupportsAudiologyFeature.
            if( ai.Has( AudiologyFeature.Ear2EarPhoneStreaming ) )
            {
                return new FaradayEarToEarPhoneStreamingModeAdjustment();
            }
            return null;
        }

        /// <summary>
        /// This and the next two hooks are virtual so a derived builder can replace the accessory
        /// stream indicator adjustments. They are called only from inside the AccessoryStreaming
        /// block of FillInstrumentSpecificInstrumentsWithAdjustmentsObjects.
        /// </summary>
        protected virtual FaradayAccessoryStreamIndicatorEnabledAdjustment
            CreateAccessoryStreamIndicatorEnabledAdjustment( IAudiologyInstrument ai )
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorEnabledAdjustment>( ai );
        }

        protected virtual FaradayAccessoryStreamIndicatorFrequency
            CreateAccessoryStreamIndicatorFrequencyAdjustment( IAudiologyInstrument ai )
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorFrequency>( ai );
        }

        protected virtual FaradayAccessoryStreamIndicatorLevel
            CreateAccessoryStreamIndicatorLevelAdjustment( IAudiologyInstrument ai )
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorLevel>( ai );
        }

        protected virtual HIAGlobalStreamingAccessoryMicAttenuationAdjustment
            CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment( IAudiologyInstrument ai )
        {
            // The caller has already checked this same feature, so this test matters only if the
            // hook is called from another place or by an override.
            if( ai.Definition.SupportsAudiologyFeature( AudiologyFeature.AccessoryStreaming ) )
            {
                return new HIAGlobalStreamingAccessoryMicAttenuationAdjustment();
            }
            return null;
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument audInst )
        {
            // The inherited fill runs first, and every adjustment below is added after it.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects( audiologyInstrumentConfig, audInst );

            // Global Streaming Microphone Attenuation Adjustment (near mic + far mic)
            if( audInst.Definition.SupportsAudiologyFeature( AudiologyFeature.AccessoryStreaming ) )
            {
                // The remote-control special feature adjustment is constructed directly rather
                // than through a hook, so derived builders cannot swap it out. The four
                // hook-created adjustments that follow are passed to
                // AddInstrumentAdjustmentToInstrument even when a hook returns null.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( new FaradayRemoteControlSpecialFeatureAdjustment( audInst ), audInst );
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment( audInst ), audInst );
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorEnabledAdjustment( audInst ), audInst );
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorFrequencyAdjustment( audInst ), audInst );
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorLevelAdjustment( audInst ), audInst );
            }

            // The accessory streaming block sits above this return, so instruments without
            // wireless still receive those adjustments. Everything after this point, including the
            // E2E, noise control and music adaptation adjustments, applies only to wireless
            // instruments.
            if( !audInst.Has( AudiologyFeature.Wireless ) )
            {
                return;
            }

            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateE2EMachineNoiseEnabledAdjustment( audInst ), audInst );
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateE2EWindNoiseManagementEnabledAdjustment( audInst ), audInst );

            // The shared wireless adjustments are added one at a time, in the order
            // GetWirelessCommonAdjustments yields them.
            foreach( HIAInstrumentAdjustmentBase adj in GetWirelessCommonAdjustments( audInst ) )
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( adj, audInst );
            }

            // Noise Control
            if( audInst.Definition.SupportsCircuitFeature( CircuitFeatures.Directional ) )
            {
                // Dynamic directionality requires the Directional circuit feature. The three noise
                // control indicator adjustments after it are added for every wireless instrument,
                // whatever its directionality.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateE2EDynamicDirectionalityEnabledAdjustment( audInst ), audInst );
            }
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorEnabledAdjustment( audInst ), audInst );
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorFrequencyAdjustment( audInst ), audInst );
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorLevelAdjustment( audInst ), audInst );

            if( audInst.Has( AudiologyFeature.MusicAdaptation ) )
            {
                // Music adaptation is added by constructing E2EMusicAdaptationEnabled directly,
                // with no hook involved.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument( new E2EMusicAdaptationEnabled(), audInst );
            }
        }

        protected override TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            // Neither the remote control enabled adjustment nor the remote control type adjustment
            // is created for this model.
            return null;
        }

        protected override TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            return null;
        }

        protected override void AddVCHomeIndicatorToIndicatorManager( IAudiologyInstrument ai )
        {
            // Each of the volume-control indicator hooks (home, max, min and step) delegates to
            // the matching FaradayIndicatorHelpers method.
            FaradayIndicatorHelpers.AddVCHomeIndicatorToIndicatorManager( ai );
        }

        protected override void AddVCMaxIndicatorToIndicatorManager( IAudiologyInstrument ai )
        {
            FaradayIndicatorHelpers.AddVCMaxIndicatorToIndicatorManager( ai );
        }

        protected override void AddVCMinIndicatorToIndicatorManager( IAudiologyInstrument ai )
        {
            FaradayIndicatorHelpers.AddVCMinIndicatorToIndicatorManager( ai );
        }

        protected override void AddVCStepIndicatorToIndicatorManager( IAudiologyInstrument ai )
        {
            FaradayIndicatorHelpers.AddVCStepIndicatorToIndicatorManager( ai );
        }

        protected override void AddStandbyIndicatorToIndicatorManager( IAudiologyInstrument ai )
        {
            // The standby indicator hook is filled by the Faraday mute indicator helper, so the
            // standby slot holds a mute indicator.
            FaradayIndicatorHelpers.AddMuteIndicatorToIndicatorManager( ai );
        }

        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(
            IAudiologyInstrument ai )
        {
            // The nine accessory volume adjustment hooks (max, min and step, each with enabled,
            // frequency and level) follow one pattern. Each returns a new Faraday instance when ai
            // has AccessoryStreaming and null otherwise.
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMaxIndicatorEnabled();
            }

            return null;
        }


        /// <summary>
        /// Same AccessoryStreaming gate as the enabled hook; the max frequency adjustment exists
        /// only alongside it.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMaxIndicatorFrequency();
            }
            return null;
        }

        /// <summary>
        /// Max level adjustment, gated on AccessoryStreaming in the same way.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMaxIndicatorLevel();
            }
            return null;
        }

        /// <summary>
        /// Start of the min group, which repeats the max pattern with the Min types.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMinIndicatorEnabled();
            }
            return null;
        }

        /// <summary>
        /// Min frequency adjustment, gated on AccessoryStreaming.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMinIndicatorFrequency();
            }
            return null;
        }

        /// <summary>
        /// Min level adjustment, gated on AccessoryStreaming.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeMinIndicatorLevel();
            }
            return null;
        }

        /// <summary>
        /// Start of the step group, which repeats the same pattern with the Step types.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeStepIndicatorEnabled();
            }
            return null;
        }

        /// <summary>
        /// Step frequency adjustment, gated on AccessoryStreaming.
        /// </summary>
        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeStepIndicatorFrequency();
            }
            return null;
        }

        /// <summary>
        /// Step level adjustment. This is the last of the nine hooks and uses the same gate as the
        /// rest.
        /// </summary>
        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(
            IAudiologyInstrument ai )
        {
            if( ai.Has( AudiologyFeature.AccessoryStreaming ) )
            {
                return new FaradayAccessoryVolumeStepIndicatorLevel();
            }
            return null;
        }
    }
}
