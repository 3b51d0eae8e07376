/*
 * Builds tables that map AudiologyFeature values to on/off flags for several product families, one
 * private static method per family, inside a partial static class. Each method reads an
 * AudiologyInstrumentDefinition (its style, shell code, product family tier, firmware flags,
 * circuit features and catalog) and returns a newly created dictionary, so callers can change a
 * result without touching another call's result. The tier-based methods first compute a few shared
 * booleans (touch VC, tap mute, adaptive expansion, directionality) and then switch on the tier
 * reported by ProductFamily.Tier(), throwing InvalidOperationException for any tier without a
 * case. Results differ in which keys they hold as well as in their values, so a key present with
 * false and a key that is absent are distinct outcomes for a caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static partial class ProductFeatures
    {
        /// <summary>
        /// Returns features by tier only: Flagship, High and Mid get mostly constant sets, while
        /// EntryLevel, Low and Economy get a dictionary with no keys at all, and any other tier
        /// throws.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TopazTwoFeatures(AudiologyInstrumentDefinition definition)
        {
            // Tier() is evaluated again inside the default branch's message, so the exception text
            // shows the exact tier value that failed to match a case.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Flagship is the only tier here with NoOmniOrFull, and it has no TrueSpeech
                // entry, unlike High and Mid.
                case ProductTier.Flagship:
                // NoOmniOrFull is the only entry that depends on the definition: an IIC style
                // gives true, while RIC or any other style gives false.
                return new Dictionary<AudiologyFeature, bool>
                {
                    {AudiologyFeature.SingleMicNoiseReduction, true},
                    {AudiologyFeature.VCBySoundClassDataLog, true},
                    {AudiologyFeature.IndicatorsGeneration2, true},
                    {AudiologyFeature.FittingReportGeneration2, true},
                    {AudiologyFeature.NoOmniOrFull, definition.AudiologyInstrumentConfig.Style == Style.IIC},
                    {AudiologyFeature.SideLoadOfSoundPointFWDef, true}
                };
                // High differs from Flagship by adding TrueSpeech as true and SpeechUsedAsNormal
                // as false, and by having no NoOmniOrFull key.
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.SingleMicNoiseReduction, true},
                        {AudiologyFeature.VCBySoundClassDataLog, true},
                        {AudiologyFeature.IndicatorsGeneration2, true},
                        {AudiologyFeature.TrueSpeech, true},
                        {AudiologyFeature.SpeechUsedAsNormal, false},
                        {AudiologyFeature.FittingReportGeneration2, true},
                        {AudiologyFeature.SideLoadOfSoundPointFWDef, true}
                    };
                // Mid keeps High's TrueSpeech but replaces SpeechUsedAsNormal with DerivedNormal
                // set to false, and is the only tier that adds
                // SpeechInNoiseAndNoiseCombinedForDataLogging.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.SingleMicNoiseReduction, true},
                        {AudiologyFeature.VCBySoundClassDataLog, true},
                        {AudiologyFeature.SpeechInNoiseAndNoiseCombinedForDataLogging, true},
                        {AudiologyFeature.IndicatorsGeneration2, true},
                        {AudiologyFeature.TrueSpeech, true},
                        {AudiologyFeature.DerivedNormal, false},
                        {AudiologyFeature.FittingReportGeneration2, true},
                        {AudiologyFeature.SideLoadOfSoundPointFWDef, true}
                    };
                // These three tiers share one branch and get an empty dictionary, which is a valid
                // result and not an error; only tiers with no case reach the throw below.
                case ProductTier.EntryLevel:
                case ProductTier.Low:
                case ProductTier.Economy:
                    return new Dictionary<AudiologyFeature, bool>();
                default :
                    // Formatting with InvariantCulture keeps the message text independent of the
                    // current thread culture; a new ProductTier member throws here until it is
                    // given its own case.
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Unexpected product tier when determining product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Computes three style- and circuit-dependent flags once, then picks a per-tier table in
        /// which most values are derived from the definition rather than fixed.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TopazThreeFeatures(AudiologyInstrumentDefinition definition)
        {
            // Touch VC holds for a BTE13 whose firmware supports the Tatra1_2 features, or for a
            // RIC13 that has either capacitive touch circuit feature. Example: a RIC13 with only
            // TouchVCviaDualCap gives true; a BTE13 without Tatra1_2 support gives false, whatever
            // circuit features it has.
            bool touchVc = (definition.AudiologyInstrumentConfig.Style == Style.BTE13 &&
                            definition.FirmwareConfig.SupportsTatra1_2Features) ||
                           (definition.AudiologyInstrumentConfig.Style == Style.RIC13
                            && (definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaSingleCap)
                                || definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaDualCap)));

            // Tap mute needs a BTE312 or RIC312 style, plus either a rocker switch or no Switched
            // circuit feature. Example: a RIC312 with Switched but no RockerSwitch gives false; a
            // BTE312 with neither feature gives true.
            bool tapMute = (definition.AudiologyInstrumentConfig.Style == Style.BTE312 ||
                            definition.AudiologyInstrumentConfig.Style == Style.RIC312)
                           && (
                               definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch) ||
                               !definition.SupportsCircuitFeature(CircuitFeatures.Switched));

            // Adaptive expansion needs Florence support and a style whose shell code is BTE or
            // RIC; because && short-circuits, StyleToShellCode() is not called when Florence
            // support is false. OpalTwoFeatures computes this without the Florence condition.
            bool adaptiveExpansionSupport = definition.SupportsFlorenceFeatures() &&
                                            (definition.AudiologyInstrumentConfig.Style.StyleToShellCode() ==
                                             ShellCode.BTE ||
                                             definition.AudiologyInstrumentConfig.Style.StyleToShellCode() ==
                                             ShellCode.RIC);
            // Every tier with a case, Low and below included, gets a non-empty table here, in
            // contrast to TopazTwoFeatures.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Flagship is the only tier here that carries FollowUpReminder, set to false;
                // DAIAdvanced combines touch VC and tap mute, so either one alone enables it.
                case ProductTier.Flagship:
                    // VCAllows7PositionsAnd2dbStepSize is true only when the circuit has neither
                    // DigitalVolumeControl nor VolumeControl. SelfDiagnostics and
                    // AdvancedRealEarMeasurement are true only for a non-Florence, non-IIC
                    // definition: Florence support or an IIC style each turns both off.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.FrequencyTranslation, true},
                        {AudiologyFeature.VoiceIQ2, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !(definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
                              definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
                        },
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {
                            AudiologyFeature.SelfDiagnostics,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {
                            AudiologyFeature.AdvancedRealEarMeasurement,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.DualCompressionRatios, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.NonAcousticInput, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SingleExpertAssistantView, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.FollowUpReminder, false},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport}
                    };
                // High holds the same keys and values as Flagship except for the missing
                // FollowUpReminder key; the differing entry order has no effect on key lookups.
                case ProductTier.High:
                    // ReserveGainAdjustments depends only on the VolumeControl circuit feature, so
                    // a circuit with just DigitalVolumeControl still gets reserve gain while
                    // losing the 7-position VC entry.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.FrequencyTranslation, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !(definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
                              definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
                        },
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {
                            AudiologyFeature.SelfDiagnostics,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {
                            AudiologyFeature.AdvancedRealEarMeasurement,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        {AudiologyFeature.VoiceIQ2, true},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.DualCompressionRatios, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.NonAcousticInput, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SingleExpertAssistantView, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport}
                    };
                // Mid returns exactly the same keys and values as High, so a change meant for both
                // tiers has to be made in both branches.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.FrequencyTranslation, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !(definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
                              definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
                        },
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {
                            AudiologyFeature.SelfDiagnostics,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {
                            AudiologyFeature.AdvancedRealEarMeasurement,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        {AudiologyFeature.VoiceIQ2, true},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.DualCompressionRatios, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.NonAcousticInput, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SingleExpertAssistantView, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport}
                    };
                // Low drops VoiceIQ2 and SelfDiagnostics, forces SelfLearning to false even with
                // Evanston firmware, and adds SingleMicNoiseReduction, VCBySoundClassDataLog,
                // IndicatorsGeneration2 and FittingReportGeneration2.
                case ProductTier.Low:
                    // VCToneIndexesGeneration3 still follows Evanston firmware support here even
                    // though SelfLearning does not, so the two can disagree on Low products.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {
                            AudiologyFeature.AdvancedRealEarMeasurement,
                            !definition.SupportsFlorenceFeatures() &&
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.FrequencyTranslation, true},
                        {AudiologyFeature.SingleMicNoiseReduction, true},
                        {AudiologyFeature.DualCompressionRatios, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.NonAcousticInput, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SingleExpertAssistantView, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.VCBySoundClassDataLog, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !(definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
                              definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
                        },
                        {AudiologyFeature.SelfLearning, false},
                        {AudiologyFeature.IndicatorsGeneration2, true},
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.FittingReportGeneration2, true},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport}
                    };
                // EntryLevel and Economy share one table: Low's entries without
                // AdvancedRealEarMeasurement, plus DTMFVolumeControl,
                // HideStaticFBCOptionForProduct and DataLogCanBeDisabled.
                case ProductTier.EntryLevel:
                case ProductTier.Economy:
                    // DTMFVolumeControl needs both a family accepted by
                    // IsTopazFourOrHawkProductFamily() and a Custom product type.
                    // HideStaticFBCOptionForProduct rereads the tier, so it is false for
                    // EntryLevel and true for Economy. DataLogCanBeDisabled is true only for the
                    // KIND catalog.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.FrequencyTranslation, true},
                        {AudiologyFeature.SingleMicNoiseReduction, true},
                        {AudiologyFeature.DualCompressionRatios, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.NonAcousticInput, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SingleExpertAssistantView, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.VCBySoundClassDataLog, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !(definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
                              definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
                        },
                        {AudiologyFeature.SelfLearning, false},
                        {
                            AudiologyFeature.DTMFVolumeControl,
                            definition.AudiologyInstrumentConfig.ProductFamily.IsTopazFourOrHawkProductFamily() &&
                            definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom
                        },
                        {AudiologyFeature.IndicatorsGeneration2, true},
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.FittingReportGeneration2, true},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.HideStaticFBCOptionForProduct,
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Economy
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, definition.Catalog == Catalog.KIND }
                    };
                default:
                    // Reached only by tiers not named in any case above, such as a newly added
                    // enum member.
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Unexpected product tier when determining product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Returns the same two keys for any tier, with no switch and therefore no exception for an
        /// unexpected tier.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TopazFourFeatures(AudiologyInstrumentDefinition definition)
        {
            // SnapFitReceiverCables compares the config's ShellCode property directly instead of
            // deriving it with StyleToShellCode(): true for RIC and false otherwise.
            // DataLogCanBeDisabled is always true.
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.SnapFitReceiverCables, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC},
                {AudiologyFeature.DataLogCanBeDisabled, true}
            };
        }

        /// <summary>
        /// Returns a one-entry table with MandarinSettingSupport set to true; the argument is not
        /// read, so every definition gets the same contents.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TopazFourMandarinFeatures(AudiologyInstrumentDefinition arg)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.MandarinSettingSupport, true}
            };
        }

        /// <summary>
        /// Computes touch VC and a SurfLink Mobile flag, then selects a per-tier table in which
        /// several features follow Evanston firmware support.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> OpalOneFeatures(AudiologyInstrumentDefinition definition)
        {
            // With no parentheses, && binds tighter than ||, so this reads as (BTE13 and Tatra1_2)
            // or RIC13. Any RIC13 therefore qualifies without a touch circuit feature, unlike the
            // touch VC check in TopazThreeFeatures and OpalTwoFeatures.
            bool touchVc = definition.AudiologyInstrumentConfig.Style == Style.BTE13 &&
                           definition.FirmwareConfig.SupportsTatra1_2Features ||
                           definition.AudiologyInstrumentConfig.Style == Style.RIC13;

            // SurflinkMobile is false when TranslationManager reports a Korean target audience or
            // the catalog is Horex, and true otherwise. It is read once per call, so a table
            // reflects the audience setting at the time it was built.
            bool surflinkMobile = !TranslationManager.IsTargetAudienceKorea() &&
                                  !(definition.Catalog == Catalog.Horex);

            // DAIAdvanced in every branch here uses touch VC alone; this family has no tap mute
            // term.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // FrequencyTranslation, VoiceIQ2, SelfLearning and VCToneIndexesGeneration3 all
                // follow SupportsEvanstonFeatures. VCAllows7PositionsAnd2dbStepSize checks only
                // DigitalVolumeControl, not VolumeControl. Flagship has no SelfDiagnostics key,
                // while High and Mid do.
                case ProductTier.Flagship:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.BinauralProcessing, true},
                        {AudiologyFeature.Ear2EarCommunication, true},
                        {AudiologyFeature.WirelessConfiguration, true},
                        {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                        {AudiologyFeature.ReserveGainAdjustments, true},
                        {AudiologyFeature.FrequencyTranslation, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl)
                        },
                        {AudiologyFeature.VoiceIQ2, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.DTMFVolumeControl, false},
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.DAIAdvanced, touchVc},
                        {AudiologyFeature.SurflinkMobile, surflinkMobile}
                    };
                // High equals Flagship plus SelfDiagnostics, which is true for every style except
                // IIC.
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.BinauralProcessing, true},
                        {AudiologyFeature.Ear2EarCommunication, true},
                        {AudiologyFeature.WirelessConfiguration, true},
                        {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                        {AudiologyFeature.ReserveGainAdjustments, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl)
                        },
                        {
                            AudiologyFeature.SelfDiagnostics,
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.VoiceIQ2, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.DTMFVolumeControl, false},
                        {AudiologyFeature.FrequencyTranslation, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        { AudiologyFeature.DAIAdvanced, touchVc},
                        {AudiologyFeature.SurflinkMobile, surflinkMobile}
                    };
                // Mid equals High without the BinauralProcessing key; Ear2EarCommunication and the
                // wireless programming entries stay true.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.Ear2EarCommunication, true},
                        {AudiologyFeature.WirelessConfiguration, true},
                        {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                        {AudiologyFeature.FrequencyTranslation, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ReserveGainAdjustments, true},
                        {
                            AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                            !definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl)
                        },
                        {
                            AudiologyFeature.SelfDiagnostics,
                            !(definition.AudiologyInstrumentConfig.Style == Style.IIC)
                        },
                        {AudiologyFeature.VoiceIQ2, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.DTMFVolumeControl, false},
                        {AudiologyFeature.SelfLearning, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        { AudiologyFeature.DAIAdvanced, touchVc},
                        {AudiologyFeature.SurflinkMobile, surflinkMobile}
                    };
                // Low sets SelfDiagnostics, AdvancedRealEarMeasurement, SingleExpertAssistantView,
                // VoiceIQ2 and DTMFVolumeControl explicitly to false and adds
                // AutomaticAdaptiveDirectionalityParameters tied to Florence support. It has no
                // ReserveGainAdjustments, SelfLearning or VC step entries.
                case ProductTier.Low:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.Ear2EarCommunication, true},
                        {AudiologyFeature.WirelessConfiguration, true},
                        {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                        {AudiologyFeature.FrequencyTranslation, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.SingleExpertAssistantView, false},
                        {AudiologyFeature.VoiceIQ2, false},
                        {AudiologyFeature.DTMFVolumeControl, false},
                        {AudiologyFeature.DAIAdvanced, touchVc},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SurflinkMobile, surflinkMobile}
                    };
                // EntryLevel and Economy get Low's table without the DTMFVolumeControl key, so
                // that feature is absent rather than false for these tiers.
                case ProductTier.EntryLevel:
                case ProductTier.Economy:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.Ear2EarCommunication, true},
                        {AudiologyFeature.WirelessConfiguration, true},
                        {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                        {AudiologyFeature.FrequencyTranslation, definition.FirmwareConfig.SupportsEvanstonFeatures},
                        {AudiologyFeature.SingleExpertAssistantView, false},
                        {AudiologyFeature.VoiceIQ2, false},
                        {AudiologyFeature.DAIAdvanced, touchVc},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.SupportsFlorenceFeatures()},
                        {AudiologyFeature.SurflinkMobile, surflinkMobile}
                    };
                default:
                    // Same failure path as the other tier switches: an unmatched tier throws
                    // instead of returning an empty table.
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Unexpected product tier when determining product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Computes four style- and circuit-based flags, then selects a per-tier table; unlike
        /// OpalOneFeatures, no entry here depends on firmware flags or Florence support.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> OpalTwoFeatures(AudiologyInstrumentDefinition definition)
        {
            // Same formula as the touch VC check in TopazThreeFeatures, kept as a separate copy,
            // so a change to one does not reach the other.
            bool touchVc = (definition.AudiologyInstrumentConfig.Style == Style.BTE13 &&
                            definition.FirmwareConfig.SupportsTatra1_2Features) ||
                           (definition.AudiologyInstrumentConfig.Style == Style.RIC13
                            && (definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaSingleCap)
                                || definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaDualCap)));

            // Same tap mute rule as TopazThreeFeatures: a 312-size BTE or RIC style with a rocker
            // switch, or with no Switched circuit feature.
            bool tapMute = (definition.AudiologyInstrumentConfig.Style == Style.BTE312 ||
                            definition.AudiologyInstrumentConfig.Style == Style.RIC312)
                           && (
                               definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch) ||
                               !definition.SupportsCircuitFeature(CircuitFeatures.Switched));

            // Depends only on the shell code derived from the style. Example: a RIC style gives
            // true even when Florence features are unsupported, where TopazThreeFeatures would
            // give false.
            bool adaptiveExpansionSupport = (definition.AudiologyInstrumentConfig.Style.StyleToShellCode() ==
                                             ShellCode.BTE ||
                                             definition.AudiologyInstrumentConfig.Style.StyleToShellCode() ==
                                             ShellCode.RIC);

            // Only the CIC style is excluded, so every other style, IIC included, gets
            // AutomaticAdaptiveDirectionalityParameters.
            bool directional = !(definition.AudiologyInstrumentConfig.Style == Style.CIC);

            // All tiers here report SnapFitReceiverCables for RIC shell codes and set
            // DataLogCanBeDisabled to true.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Flagship fixes BinauralProcessing, DualCompressionRatios, NonAcousticInput and
                // SingleExpertAssistantView to true and SelfDiagnostics and
                // AdvancedRealEarMeasurement to false. AutomaticAdaptiveDirectionalityPlus follows
                // the Directional circuit feature.
                case ProductTier.Flagship:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.BinauralProcessing, true},
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, directional},
                        {
                            AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,
                            definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                        },
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.SnapFitReceiverCables,
                            definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, true }
                    };
                // High returns exactly the same keys and values as Flagship.
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.BinauralProcessing, true},
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, directional},
                        {
                            AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,
                            definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                        },
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.SnapFitReceiverCables,
                            definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, true }
                    };
                // Mid matches High except that BinauralProcessing follows the Directional circuit
                // feature, so a non-directional circuit gets false for both BinauralProcessing and
                // AutomaticAdaptiveDirectionalityPlus.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>()
                    {
                        {
                            AudiologyFeature.BinauralProcessing,
                            definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                        },
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, directional},
                        {
                            AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,
                            definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                        },
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.SnapFitReceiverCables,
                            definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, true }
                    };
                // Low drops BinauralProcessing, SelfDiagnostics and AdvancedRealEarMeasurement and
                // forces AutomaticAdaptiveDirectionalityPlus to false, even when the circuit is
                // directional.
                case ProductTier.Low:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, directional},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.SnapFitReceiverCables,
                            definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, true }
                    };
                // EntryLevel and Economy return the same keys and values as Low.
                case ProductTier.EntryLevel:
                case ProductTier.Economy:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.DAIAdvanced, touchVc || tapMute},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, directional},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.AdaptiveExpansionThresholds, adaptiveExpansionSupport},
                        {
                            AudiologyFeature.SnapFitReceiverCables,
                            definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                        },
                        {AudiologyFeature.DataLogCanBeDisabled, true }
                    };
                default:
                    // Reached for any tier without a case above; the message repeats the tier
                    // value obtained from Tier().
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Unexpected product tier when determining product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Returns one entry, SnapFitReceiverCables set to false, whatever the definition holds.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> OtotronixFeatures(AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.SnapFitReceiverCables, false}
            };
        }

        /// <summary>
        /// Returns a fixed table apart from DAIAdvanced, which is the only entry that depends on
        /// the definition.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> ImpalaFeatures(AudiologyInstrumentDefinition definition)
        {
            // DAIAdvanced is true only for a BTE13 whose matrix gain is not 80. Example: BTE13
            // with gain 80 gives false, BTE13 with gain 60 gives true, and any other style gives
            // false. Adaptive/dynamic per memory is marked as supported in firmware but not in the
            // product.
            return new Dictionary<AudiologyFeature, bool>
            {
                {
                    AudiologyFeature.DAIAdvanced,definition.AudiologyInstrumentConfig.Style == Style.BTE13 &&
                                                 !(definition.AudiologyInstrumentConfig.Matrix.Gain == 80)
                },
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, false},
                {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                {AudiologyFeature.DataLogCanBeDisabled, true }
            };
        }

        /// <summary>
        /// Returns a constant table that turns the wireless-related features off (binaural
        /// processing, ear-to-ear, wireless configuration, 900 MHz programming), marks
        /// WirelessFirmwareButWiredProduct as true, and enables reverse directional switching
        /// positions and data log disabling.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> IbexFeatures(AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.BinauralProcessing, false},
                {AudiologyFeature.Ear2EarCommunication, false},
                {AudiologyFeature.WirelessConfiguration, false},
                {AudiologyFeature.WirelessFirmwareButWiredProduct, true},
                {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                {AudiologyFeature.Wireless900MHzProgrammingSupport, false},
                {AudiologyFeature.DataLogCanBeDisabled, true }
            };
        }

        /// <summary>
        /// Returns the same one-entry MandarinSettingSupport table as TopazFourMandarinFeatures,
        /// without reading its argument.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> IbexMandarinFeatures(AudiologyInstrumentDefinition arg)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.MandarinSettingSupport, true}
            };
        }
    }
}
