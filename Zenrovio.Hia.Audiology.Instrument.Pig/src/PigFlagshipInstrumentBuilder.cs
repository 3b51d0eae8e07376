/*
 * Configures an instrument by overriding the NightHawk flagship builder's factory methods. The
 * instrument object, memory and quiet-gain-reduction adjustment come from Faraday types, the taper
 * lookup is a PigFlagshipTaperLookup, and several noise-reduction, gain-reduction and
 * remote-control factories return null rather than an adjustment. Most other factories build their
 * adjustment only when the instrument or its definition reports a feature such as accessory
 * streaming or wireless, and some also pass through the Tesla builder's CROS device-type helper.
 * FillInstrumentSpecificInstrumentsWithAdjustmentsObjects lets the base class fill first and then
 * appends accessory-streaming and wireless adjustments. AddIndicatorManagers adds accessory
 * indicators only when their enabled adjustment is found by name on the instrument.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    /// <summary>
    /// Builds the audiology instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PigFlagshipInstrumentBuilder : NightHawkFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Adds the indicator managers to the audiology instrument passed in.
        /// </summary>
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // Base indicators are registered first, so the accessory entries below are added on
            // top of whatever the NightHawk builder already put in the manager.
            base.AddIndicatorManagers(audInst);

            // The indicator is created only when an adjustment named
            // "AccessoryStreamIndicatorEnabled" exists on the instrument; the level and frequency
            // adjustments are then looked up by name without their own check.
            if (audInst.Adjustments["AccessoryStreamIndicatorEnabled"] != null)
            {
                // The enabled, level and frequency adjustments are passed to the constructor in
                // that order, and the entry is keyed by IndicatorID.AccessoryStream.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryStream, new AccessoryStreamIndicator(audInst.Adjustments["AccessoryStreamIndicatorEnabled"], audInst.Adjustments["AccessoryStreamIndicatorLevel"], audInst.Adjustments["AccessoryStreamIndicatorFrequency"]));
            }

            // The three accessory-volume indicators follow one pattern: the presence of the
            // Enabled adjustment decides, and the shared FaradayAccessoryVolumeIndicatorBase class
            // learns which indicator it represents from its first argument.
            if (audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"] != null)
            {
                // The same IndicatorID is used both as the manager key and as the constructor
                // argument, and the last constructor argument is passed as null.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMax, new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMax, audInst.Adjustments["AccessoryVolumeMaxIndicatorEnabled"], audInst.Adjustments["AccessoryVolumeMaxIndicatorLevel"], audInst.Adjustments["AccessoryVolumeMaxIndicatorFrequency"], null));
            }

            if (audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"] != null)
            {
                // Built from the three "AccessoryVolumeMin..." adjustments; each key, ID and name
                // in this line must agree, or the indicator would be paired with another
                // indicator's settings.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeMin, new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeMin, audInst.Adjustments["AccessoryVolumeMinIndicatorEnabled"], audInst.Adjustments["AccessoryVolumeMinIndicatorLevel"], audInst.Adjustments["AccessoryVolumeMinIndicatorFrequency"], null));
            }

            if (audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"] != null)
            {
                // Built from the three "AccessoryVolumeStep..." adjustments under
                // IndicatorID.AccessoryVolumeStep.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.AccessoryVolumeStep, new FaradayAccessoryVolumeIndicatorBase(IndicatorID.AccessoryVolumeStep, audInst.Adjustments["AccessoryVolumeStepIndicatorEnabled"], audInst.Adjustments["AccessoryVolumeStepIndicatorLevel"], audInst.Adjustments["AccessoryVolumeStepIndicatorFrequency"], null));
            }
        }

        #region CreateInstrumentObject

        protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
        {
            // Replaces the base builder's instrument class; the definition is handed straight to
            // the FaradayInstrument constructor.
            return new InstrumentBase.Faraday.FaradayInstrument(definition);
        }

        #endregion CreateInstrumentObject

        #region Create Memory

        /// <summary>
        /// Creates the instrument specific HIAMemory
        /// </summary>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            // The ai argument is not used, so every instrument built here gets a new
            // FaradayMemory.
            return new InstrumentBase.Faraday.FaradayMemory();
        }

        #endregion Create Memory

        #region Taper

        /// <summary>
        /// Creates a new taper lookup object for this instrument type.
        /// </summary>
        /// <returns>The newly created taper lookup object.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup object is returned on each call, so callers do not share one instance.
            return new PigFlagshipTaperLookup();
        }

        #endregion Taper

        #region CreateOtherSpeechGainReduction

        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Returns null whatever the definition supports, so this builder produces no
            // other-speech gain reduction adjustment.
            return null;
        }

        #endregion CreateOtherSpeechGainReduction

        #region CreateNoiseOnlyGainReduction

        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Likewise returns null for noise-only gain reduction, whatever the definition
            // supports.
            return null;
        }

        #endregion CreateNoiseOnlyGainReduction

        #region CreateSingleMicNoiseReductionAdjustment

        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Returns null for every instrument; monaural noise reduction below is instead built
            // after a feature check.
            return null;
        }

        #endregion

        #region CreateMonaturalNoiseReductionAdjustment

        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Without MonauralNoiseReduction in the definition, the method returns null before any
            // adjustment is constructed.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
            {
                return null;
            }

            // Unlike the binaural and transient cases, this adjustment is built directly and does
            // not go through the Tesla builder's CROS device-type helper.
            return new InstrumentBase.Faraday.Adjustments.FaradayMonauralNoiseReductionAdjustment(ai);
        }

        #endregion

        #region CreateBinaturalNoiseReductionEnabledAdjustment

        protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The definition's feature check comes first, so the Tesla helper is consulted only
            // for definitions that support binaural noise reduction.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction))
            {
                return null;
            }

            // The lambda receives the instrument from the helper and constructs the adjustment;
            // whatever the helper returns is passed back unchanged.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType(ai, (inst) => new BinauralNoiseReductionEnabledAdjustment(inst));
        }

        #endregion

        #region CreateTransientNoiseReductionAdjustment

        protected override TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // Same two-stage pattern as binaural noise reduction: feature check on the definition,
            // then the CROS device-type helper with a constructing lambda.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.TransientNoiseReduction))
            {
                return null;
            }

            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType(ai, (inst) => new TransientNoiseReductionAdjustment(inst));
        }

        #endregion CreateTransientNoiseReductionAdjustment

        #region CreateQuietGainReduction

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Takes no instrument, so the Faraday quiet gain reduction adjustment is created for
            // every instrument.
            return new FaradayQuietGainReductionAdjustment();
        }

        #endregion

        #region CreateIncludeCustomMemoryInRotationAdjustment

        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // The adjustment depends on the instrument having a memory at index 4; when
            // GetMemory(4) returns null, no adjustment is created.
            if (ai.GetMemory(4) != null)
            {
                return new HIAIncludeCustomMemoryInRotationAdjustment();
            }

            return null;
        }

        #endregion

        #region GMR
        protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            // Generic form of the helper: the adjustment type is given as the type argument
            // instead of a lambda, and no feature check comes before it.
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayGMRActiveE2E>(ai);
        }
        #endregion

        #region EarToEar

        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            // Parrot and Bronco don't have phone streaming
            if (ai.Has(AudiologyFeature.Ear2EarPhoneStreaming)) // LM means we can do phone streaming again
            {
                // A new Faraday phone streaming mode adjustment is created only when the
                // instrument itself reports Ear2EarPhoneStreaming; otherwise the method returns
                // null.
                return new FaradayEarToEarPhoneStreamingModeAdjustment();
            }

            return null;
        }

        #endregion

        #region Accessory Streaming Indicator
        /// <summary>
        /// Protected virtual so a derived builder can replace the accessory stream indicator
        /// adjustments; in this class these three are called only from the accessory-streaming
        /// branch of FillInstrumentSpecificInstrumentsWithAdjustmentsObjects.
        /// </summary>
        protected virtual FaradayAccessoryStreamIndicatorEnabledAdjustment CreateAccessoryStreamIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorEnabledAdjustment>(ai);
        }

        protected virtual FaradayAccessoryStreamIndicatorFrequency CreateAccessoryStreamIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorFrequency>(ai);
        }

        protected virtual FaradayAccessoryStreamIndicatorLevel CreateAccessoryStreamIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayAccessoryStreamIndicatorLevel>(ai);
        }

        #endregion

        #region HIAGlobalStreamingAccessoryMicAttenuationAdjustment
        /// <summary>
        /// This is the parent adjustment for which that the other internal streaming accessory entries are attached to.
        /// </summary>
        protected virtual HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // Repeats the AccessoryStreaming check that the caller in this class has already made,
            // so a direct call for a definition lacking the feature still returns null.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryStreaming))
            {
                return new HIAGlobalStreamingAccessoryMicAttenuationAdjustment();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Used by the instrument builders to add the adjustments to the instruments
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base class fills its adjustments before the instrument-specific ones below are
            // appended.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            #region Add Instrument Specific Adjustments

            // Add RemoteControlSpecialFeatureAdjustment
            if( audInst.Definition.SupportsAudiologyFeature( AudiologyFeature.AccessoryStreaming ) )
            {
                // This adjustment is built directly with the instrument rather than through a
                // factory method, so a derived builder cannot swap it by overriding.
                AddInstrumentAdjustmentToInstrument( new FaradayRemoteControlSpecialFeatureAdjustment( audInst ), audInst );
                // The mic attenuation adjustment is added ahead of the three indicator adjustments
                // that follow.
                AddInstrumentAdjustmentToInstrument( CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(audInst), audInst );
                // The enabled, frequency and level adjustments come from the virtual factories
                // above, which return the Tesla helper's result as is.
                AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorEnabledAdjustment(audInst), audInst );
                AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorFrequencyAdjustment(audInst), audInst );
                AddInstrumentAdjustmentToInstrument( CreateAccessoryStreamIndicatorLevelAdjustment(audInst), audInst );
            }
            // The wireless group checks the instrument with Has, while the accessory-streaming
            // group above checks the definition.
            if( audInst.Has( AudiologyFeature.Wireless ) )
            {
                AddInstrumentAdjustmentToInstrument( CreateE2EMachineNoiseEnabledAdjustment( audInst ), audInst );
                AddInstrumentAdjustmentToInstrument( CreateE2EWindNoiseManagementEnabledAdjustment( audInst ), audInst );

                // Adjustments shared by wireless builders are fetched as a sequence from
                // GetWirelessCommonAdjustments and added one at a time.
                foreach( HIAInstrumentAdjustmentBase adj in GetWirelessCommonAdjustments( audInst ) )
                {
                    AddInstrumentAdjustmentToInstrument( adj, audInst );
                }

                // A second gate inside the wireless branch: dynamic directionality is added only
                // when the definition also supports the Directional circuit feature.
                if( audInst.Definition.SupportsCircuitFeature( CircuitFeatures.Directional ) )
                {
                    AddInstrumentAdjustmentToInstrument( CreateE2EDynamicDirectionalityEnabledAdjustment( audInst ), audInst );
                }

                // The noise control indicator's enabled, frequency and level adjustments are added
                // for every wireless instrument.
                AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorEnabledAdjustment( audInst ), audInst );
                AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorFrequencyAdjustment( audInst ), audInst );
                AddInstrumentAdjustmentToInstrument( CreateNoiseControlIndicatorLevelAdjustment( audInst ), audInst );

                // E2EMusicAdaptation
                if( audInst.Has( AudiologyFeature.MusicAdaptation ) )
                {
                    // Music adaptation sits inside the wireless branch, so the instrument must
                    // report both Wireless and MusicAdaptation.
                    AddInstrumentAdjustmentToInstrument( new E2EMusicAdaptationEnabled(), audInst );
                }
            }
            #endregion
        }

        #region Binaural Adjustments
        /// <summary>
        /// Bronco and Parrot don't have Remote Control and use the flagship transceiver
        /// </summary>
        protected override TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            // Returns null for every instrument, so no remote control enabled adjustment is built;
            // the type adjustment below does the same.
            return null;
        }

        /// <summary>
        /// Bronco and Parrot don't have Remote Control and use the flagship transceiver
        /// </summary>
        protected override TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            return null;
        }
        #endregion

        #region Indicators

        /// <summary>
        /// Each VC indicator override forwards the instrument to the matching
        /// FaradayIndicatorHelpers method instead of running the base implementation.
        /// </summary>
        protected override void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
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
            // The standby hook is routed to the helper's mute indicator method, so the indicator
            // added here comes from AddMuteIndicatorToIndicatorManager.
            FaradayIndicatorHelpers.AddMuteIndicatorToIndicatorManager(ai);
        }
        #endregion

        #region AccessoryVolume Adjustments

        #region AccessoryVolumeMax

        /// <summary>
        /// Every accessory-volume factory gates on the instrument's AccessoryStreaming feature
        /// through Has and returns null otherwise; each call creates a fresh Faraday adjustment of
        /// the matching kind.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMaxIndicatorEnabled();
            }

            return null;
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMaxIndicatorFrequency();
            }

            return null;
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMaxIndicatorLevel();
            }

            return null;
        }
        #endregion

        #region AccessoryVolumeMin

        /// <summary>
        /// Minimum-volume set, with the same AccessoryStreaming gate as the maximum set.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMinIndicatorEnabled();
            }

            return null;
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMinIndicatorFrequency();
            }

            return null;
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeMinIndicatorLevel();
            }

            return null;
        }
        #endregion

        #region AccessoryVolumeStep

        /// <summary>
        /// Step set, with the same AccessoryStreaming gate as the maximum and minimum sets.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeStepIndicatorEnabled();
            }

            return null;
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeStepIndicatorFrequency();
            }

            return null;
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreaming))
            {
                return new FaradayAccessoryVolumeStepIndicatorLevel();
            }

            return null;
        }
        #endregion

        #endregion
    }
}
