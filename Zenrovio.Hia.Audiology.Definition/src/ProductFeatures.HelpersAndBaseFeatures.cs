/*
 * Builds tables that map each AudiologyFeature to an on/off flag for one instrument, using its
 * AudiologyInstrumentDefinition: product family and family group, style, shell code, channel
 * count, circuit features and firmware capability flags. BaseFeatures produces the broad default
 * table and calls the SoundView and Speech in Noise helpers for two of its entries. The platform
 * and family methods each return a separate, smaller dictionary, so how these tables are merged
 * with the defaults is up to their caller. Every call allocates new dictionaries and only reads
 * the definition. The per-family switches throw InvalidOperationException for a family or tier
 * they do not list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Definition
{
	public static partial class ProductFeatures
	{
		#region Helper Functions
		/// <summary>
		/// Works as a deny list. Topaz-based-4 families and the listed economy, 200-level and
		/// entry-level families get false, and any other family gets true, including families added
		/// to the enum later. For example, D8EconomyInstrument returns false and
		/// Destiny1600Instrument returns true.
		/// </summary>
		private static bool IsSoundViewSupported(AudiologyInstrumentDefinition definition)
		{
			// The checks have no side effects, so their order does not change the result. Each one
			// reads ProductFamily again from the same config.
			if (definition.AudiologyInstrumentConfig.ProductFamily.IsTopazBased4Instrument() ||
				definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.D200EconomyInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Destiny200Instrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Destiny200PDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.RenoRIC200PDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.HumpbackEntryLevel ||
				definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.D4EconomyInstrument ||
				definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.D4EconomyPDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.D8EconomyPDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.D8EconomyInstrument)
            {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Works as an allow list. Only the Destiny 1600, Reno RIC 1600 PDI and Humpback flagship
		/// families, plus qualifying Topaz One instruments, can return true, and even they need the
		/// firmware flag. For example, HumpbackFlagship with SupportsOrela2_5Features false returns
		/// false.
		/// </summary>
		private static bool IsSpeechInNoiseSupported(AudiologyInstrumentDefinition definition)
		{
			if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Destiny1600Instrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Destiny1600PDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.RenoRIC1600PDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.HumpbackFlagship ||
				IsSpeechInNoiseValidTopazOneInstrument(definition))
			{
                // these are SIN supported by default BUT
                // if 2.5 features are not supported turn
                // Speech in Noise off
                return definition.FirmwareConfig.SupportsOrela2_5Features;
			}

            // Families outside the allow list are off whatever their firmware supports.
            return false;
		}

        /// <summary> Speech in Noise is valid on Topaz One instruments other than the BTE 13 style </summary>
        /// <param name="definition">The existing definition.</param>
        private static bool IsSpeechInNoiseValidTopazOneInstrument(AudiologyInstrumentDefinition definition)
        {
            // Only the Topaz 12 and 16 families, with their PDI variants, count as Topaz One here.
            // Every other family falls through to false.
            if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Topaz16Instrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Topaz12Instrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Topaz16PDIInstrument ||
                definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Topaz12PDIInstrument)
            {
                // Only the BTE13 style is excluded. A Topaz12Instrument in RIC13 style gives true,
                // and the same family in BTE13 gives false.
                return definition.AudiologyInstrumentConfig.Style != Style.BTE13;
            }

            // A non-Topaz-One family is never valid here, so IsSpeechInNoiseSupported decides only
            // through its own family list.
            return false;
        }

        /// <summary>
        /// Builds the default table from family group, style, shell code, circuit features and
        /// firmware flags. Most entries are constant false, and the platform and family methods
        /// supply the values that differ. Two of the entries are worked out by IsSoundViewSupported
        /// and IsSpeechInNoiseSupported.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> BaseFeatures(AudiologyInstrumentDefinition definition)
        {
            // The collection initializer calls Add for each entry, so listing the same key twice
            // would throw ArgumentException when this runs. LevelDependentSpeechIndicators is on
            // only for the Topaz and Opal groups. DirectionalMicrophoneModes is on only outside
            // those groups and only for BTE312. InSitu is off for RIC and OTE shells, but
            // VerifyLoudness is off only for RIC. Compensation needs Directional without
            // FixedDirectional. SwapFitDestination is on whenever Firmware is nonzero, and
            // ContextualUI follows SupportsXanaduFeatures.
            var features = new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.LevelDependentSpeechIndicators, definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz ||
                                       definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Opal },
                { AudiologyFeature.DirectionalMicrophoneModes, definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.Topaz &&
                                                                      definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.Opal &&
                                                                      definition.AudiologyInstrumentConfig.Style == Style.BTE312 },
                { AudiologyFeature.AutoPath, true },
                { AudiologyFeature.InSitu, definition.AudiologyInstrumentConfig.ShellCode != ShellCode.RIC && definition.AudiologyInstrumentConfig.ShellCode != ShellCode.OTE },
                { AudiologyFeature.VerifyLoudness, definition.AudiologyInstrumentConfig.ShellCode != ShellCode.RIC },
                { AudiologyFeature.VerifyLoudnessPointDragging, definition.AudiologyInstrumentConfig.ShellCode != ShellCode.RIC },
                { AudiologyFeature.SoundView, IsSoundViewSupported(definition) },
                { AudiologyFeature.Compensation, definition.SupportsCircuitFeature(CircuitFeatures.Directional) && !definition.SupportsCircuitFeature(CircuitFeatures.FixedDirectional) },
                { AudiologyFeature.AdvancedAFI, false },
                { AudiologyFeature.TrueSpeech, false },
                { AudiologyFeature.SpeechUsedAsNormal, false },
                { AudiologyFeature.DerivedNormal, false },
                { AudiologyFeature.ReceiverChange, false },
                { AudiologyFeature.SupportedAutoPathBeforeInspire30, false },
                { AudiologyFeature.ATRUsesDirectionalMode, definition.AudiologyInstrumentConfig.Style == Style.BTE312 && definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Destiny },
                { AudiologyFeature.ChannelFrequencyRangeGroupTypes, false },
                { AudiologyFeature.FineTuningAdjustments, false },
                { AudiologyFeature.DynamicPerformanceStrings, true },
                { AudiologyFeature.DTMFVolumeControl, false },
                { AudiologyFeature.ThreeDSpeechMapping, false },
                { AudiologyFeature.CompressionRatioAdjustment, false },
                { AudiologyFeature.FittingSummary, false },
                { AudiologyFeature.WirelessConfiguration, false },
                { AudiologyFeature.ReserveGainAdjustments, false },
                { AudiologyFeature.VoiceIQ2, false },
                { AudiologyFeature.SelfLearning, false },
                { AudiologyFeature.FrequencyTranslation, false },
                { AudiologyFeature.DualOmniDirectionality, false },
                { AudiologyFeature.AdjustableVCSprinklerDirection, false },
                { AudiologyFeature.VentModel, false },
                { AudiologyFeature.SwapFitSource, true },
                {
                    AudiologyFeature.SwapFitDestination, definition.AudiologyInstrumentConfig.Firmware != 0 },
                { AudiologyFeature.DualCompressionRatios, false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false },
                { AudiologyFeature.NonAcousticInput, false },
                { AudiologyFeature.SingleExpertAssistantView, false },
                { AudiologyFeature.Ear2EarPhoneStreaming, false },
                { AudiologyFeature.BinauralProcessing, false },
                { AudiologyFeature.RollOffToDisplayInBalloon, false },
                { AudiologyFeature.DiamondCase, false },
                { AudiologyFeature.FBCSensitivity, false },
                { AudiologyFeature.PowerOnIndicator, false },
                { AudiologyFeature.Ear2EarCommunication, false },
                { AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                { AudiologyFeature.BluetoothStreaming, false },
                { AudiologyFeature.MemoryChangeByExternalDeviceOnly, false },
                { AudiologyFeature.iOSRemoteVolumeControl, false },
                { AudiologyFeature.BluetoothWirelessConfiguration, false },
                { AudiologyFeature.UsesBlueToothRSL10, false },
                { AudiologyFeature.iOSUsesMemory5, false },
                { AudiologyFeature.UseReverseDirectionalSwitchingPositions, false },
                { AudiologyFeature.AutoAcclimatization, false },
                { AudiologyFeature.AdaptiveExpansionThresholds, false },
                { AudiologyFeature.HideStaticFBCOptionForProduct, false },
                { AudiologyFeature.ExposeAutoStreamingMemory, false },
                { AudiologyFeature.StreamBoostPlus, false },
                { AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit, false },
                { AudiologyFeature.VCIntermediateIndicator, false },
                { AudiologyFeature.AdjacentChannelDifferenceConstraints, false },
                { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, false },
                { AudiologyFeature.FixedVCdBRange, false },
                { AudiologyFeature.DragAndDropUserControls, false },
                { AudiologyFeature.SpatialHearing, false },
                { AudiologyFeature.PowerOffUserControl, false },
                { AudiologyFeature.AccessoryStreamUserControl, false },
                { AudiologyFeature.AccessoryVolumeUserControl, false },
                { AudiologyFeature.WidebandOCL, false },
                { AudiologyFeature.OutputReferredOCL, false },
                { AudiologyFeature.DataLogCanBeDisabled, false },
                { AudiologyFeature.NearFieldMagneticInduction, false },
                { AudiologyFeature.RemoteFirstFit, false },
                { AudiologyFeature.ContextualUI, definition.FirmwareConfig.SupportsXanaduFeatures },
                { AudiologyFeature.PhoneCallAcceptReject, false }
            };

            // These entries are written through the indexer, not through Add. An entry that
            // already exists is overwritten instead of throwing, and a missing one is added. None
            // of these keys appear in the table above, so today each one is simply added.
            // SpeechInNoise can be true only when FirmwareSupportsSpeechInNoise is also true,
            // because both depend on SupportsOrela2_5Features. SpeechInNoiseDataLogging needs an
            // Alias, Avante or Catena family (or its PDI variant) together with that same firmware
            // flag.
            foreach (var pair in new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.SpeechInNoise, IsSpeechInNoiseSupported(definition) },
                { AudiologyFeature.FirmwareSupportsSpeechInNoise, definition.FirmwareConfig.SupportsOrela2_5Features },
                { AudiologyFeature.SpeechInNoiseAndNoiseCombinedForDataLogging, false },
                { AudiologyFeature.SpeechInNoiseDataLogging,
                    (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.AliasInstrument ||
                     definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.AliasPDIInstrument ||
                     definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.AvanteInstrument ||
                     definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.AvantePDIInstrument ||
                     definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.CatenaInstrument ||
                     definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.CatenaPDIInstrument) &&
                    definition.FirmwareConfig.SupportsOrela2_5Features },
                { AudiologyFeature.VCBySoundClassDataLog, false },
                { AudiologyFeature.IndicatorsGeneration2, false },
                { AudiologyFeature.FittingReportGeneration2, false },
                { AudiologyFeature.VCToneIndexesGeneration2, false },
                { AudiologyFeature.VCToneIndexesGeneration3, false },
                { AudiologyFeature.VCToneIndexesGeneration4, false },
                { AudiologyFeature.MusicGenre, false },
                { AudiologyFeature.ForceMemEnvAtCreation2, false }
            })
            {
                // Indexer assignment sets the value whether or not the key is already present.
                features[pair.Key] = pair.Value;
            }

            // The caller gets a new dictionary on every call, so changing it affects no other
            // definition.
            return features;
        }

        /// <summary>
        /// Base table for the Roxo platform. BandsAreLabeledAsChannels is true for
        /// ProductLineIncludeID 12484 or 12486. It is also true for ID 9641 when Matrix.Output is
        /// 132 or Matrix.Gain is 75. For example, ID 9641 with Output 120 and Gain 75 gives true,
        /// and ID 9641 with Output 120 and Gain 60 gives false.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> RoxoBaseFeatures(
            AudiologyInstrumentDefinition definition)
        {
            // DataLogging is false only when the shell is RIC and ProductFamilyGroup equals the
            // enum's zero value. Any non-RIC shell, or any nonzero group, turns it on.
            return new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.DataLogging,
                    definition.AudiologyInstrumentConfig.ShellCode != ShellCode.RIC || (definition.AudiologyInstrumentConfig.ProductFamilyGroup != 0) },
                { AudiologyFeature.RealEarMeasurement, false },
                { AudiologyFeature.AdvancedRealEarMeasurement, false },
                { AudiologyFeature.SelfDiagnostics, false },
                { AudiologyFeature.SingleMicNoiseReduction, false },
                { AudiologyFeature.WhoopManagement, false },
                { AudiologyFeature.StoreMSGCurves, false },
                { AudiologyFeature.DTMFRemoteProgramming, false },
                { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                { AudiologyFeature.DAIAdvanced, false },
                { AudiologyFeature.UserInterface2009, false },
                { AudiologyFeature.FeatureValidationScreen, true },
                { AudiologyFeature.BandsAreLabeledAsChannels,
                    (definition.AudiologyInstrumentConfig.ProductLineIncludeID == 12484) ||
                    (definition.AudiologyInstrumentConfig.ProductLineIncludeID == 12486) ||
                    ((definition.AudiologyInstrumentConfig.ProductLineIncludeID == 9641) &&
                    ((definition.AudiologyInstrumentConfig.Matrix.Output == 132) ||
                        (definition.AudiologyInstrumentConfig.Matrix.Gain == 75))) }
            };
        }

        /// <summary>
        /// Base table for the Tatra platform. AdjustableVCSprinklerDirection needs Evanston
        /// firmware, a CircuitFeaturePackageID other than 341, and at least one of the four
        /// cap-switch or touch volume-control circuit features. WhoopManagement needs Tatra 1.2
        /// firmware without Evanston support. DAIAdvanced is on for BTE13 with Tatra 1.2 firmware,
        /// or for RIC13 with single- or dual-cap touch VC whatever the firmware. DiamondCase needs
        /// Florence support together with RIC312 or BTE312.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TatraBaseFeatures(
            AudiologyInstrumentDefinition definition)
        {
            // DataLogging uses the same RIC-and-zero-group rule as the Roxo table.
            var features = new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.DataLogging,
                    definition.AudiologyInstrumentConfig.ShellCode != ShellCode.RIC ||
                    (definition.AudiologyInstrumentConfig.ProductFamilyGroup != 0) },
                { AudiologyFeature.AdjustableVCSprinklerDirection,
                    definition.FirmwareConfig.SupportsEvanstonFeatures &&
                    definition.AudiologyInstrumentConfig.CircuitFeaturePackageID != 341 &&
                    (definition.SupportsCircuitFeature(CircuitFeatures.CapSwitchVolumeControl) ||
                     definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) ||
                     definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaSingleCap) ||
                     definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaDualCap)) },
                { AudiologyFeature.VentModel, true },
                { AudiologyFeature.RealEarMeasurement, false },
                { AudiologyFeature.SelfDiagnostics, false },
                { AudiologyFeature.SingleMicNoiseReduction, false },
                { AudiologyFeature.StoreMSGCurves, definition.FirmwareConfig.SupportsTatra1_2Features },
                { AudiologyFeature.FittingSummary, definition.FirmwareConfig.SupportsTatra1_2Features },
                { AudiologyFeature.WhoopManagement,
                    definition.FirmwareConfig.SupportsTatra1_2Features && !definition.FirmwareConfig.SupportsEvanstonFeatures },
                { AudiologyFeature.DTMFRemoteProgramming, definition.FirmwareConfig.SupportsTatra1_2Features },
                { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize,
                    definition.FirmwareConfig.SupportsTatra1_2Features && definition.SupportsCircuitFeature(CircuitFeatures.CapSwitchVolumeControl) },
                { AudiologyFeature.DAIAdvanced,
                    (definition.AudiologyInstrumentConfig.Style == Style.BTE13 && definition.FirmwareConfig.SupportsTatra1_2Features) ||
                     (definition.AudiologyInstrumentConfig.Style == Style.RIC13 && (definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaSingleCap) ||
                                                               definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaDualCap))) },
                { AudiologyFeature.FineTuningAdjustments, true },
                { AudiologyFeature.CompressionRatioAdjustment, true },
                { AudiologyFeature.ReceiverChange, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                { AudiologyFeature.ChannelFrequencyRangeGroupTypes, true },
                { AudiologyFeature.DynamicPerformanceStrings, false },
                { AudiologyFeature.UserInterface2009, true },
                { AudiologyFeature.FeatureValidationScreen, true },
                { AudiologyFeature.RollOffToDisplayInBalloon, definition.SupportsFlorenceFeatures() },
                { AudiologyFeature.DiamondCase, definition.SupportsFlorenceFeatures()  && (definition.AudiologyInstrumentConfig.Style == Style.RIC312 || definition.AudiologyInstrumentConfig.Style == Style.BTE312) }
            };

            // Added after the initializer with Add, so a Compensation key placed in the
            // initializer would make this call throw. The && operator binds tighter than ||, so
            // Directional must hold together with RIC10, RIC13, or Florence support with RIC312 or
            // BTE312. For example, Directional with BTE312 and no Florence support gives false,
            // and Directional with RIC10 gives true whatever the Florence support.
            features.Add(AudiologyFeature.Compensation,
                (definition.SupportsCircuitFeature(CircuitFeatures.Directional) && 
                (definition.AudiologyInstrumentConfig.Style == Style.RIC10 || definition.AudiologyInstrumentConfig.Style == Style.RIC13 ||
                definition.SupportsFlorenceFeatures() &&
                    (definition.AudiologyInstrumentConfig.Style == Style.RIC312 || definition.AudiologyInstrumentConfig.Style == Style.BTE312))));

            // Returns a new table on every call, like the other builders.
            return features;
        }

        /// <summary>
        /// Extra entries for the Tesla platform. CopyTinnitusSettings is on only when the
        /// FourMemory circuit feature is supported. The other three entries are always true.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TeslaExtraFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.CoburnAcousticOptions, true },
                { AudiologyFeature.ExperienceLevelGeneration2, true },
                { AudiologyFeature.CopyTinnitusSettings, definition.SupportsCircuitFeature(CircuitFeatures.FourMemory) },
                { AudiologyFeature.DataLogCanBeDisabled, true }
            };
        }

        /// <summary>
        /// Returns an empty table, so the Faraday platform adds no entries of its own.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> FaradayBaseFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                //No Faraday Specific Features
            };
        }

        /// <summary>
        /// Returns an empty table, so the Hopper platform adds no entries.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> HopperBaseFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>();
        }

        /// <summary>
        /// Returns an empty table, so Alias families add no entries here. Their Speech in Noise
        /// data logging is set in BaseFeatures.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> AliasFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>();
        }

        /// <summary>
        /// Only VerifyLoudnessPointDragging is given here, and it is off for Avante families.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> AvanteFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.VerifyLoudnessPointDragging, false },
            };
        }

        /// <summary>
        /// Returns an empty table, so Catena families add no entries.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> CatenaFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>();
        }

        /// <summary>
        /// Turns on RealEarMeasurement, SupportedAutoPathBeforeInspire30 and FollowUpReminder for
        /// Destiny 1600. SelfDiagnostics is off only for the IIC style.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> Destiny1600Features(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.RealEarMeasurement, true },
                { AudiologyFeature.SelfDiagnostics, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                { AudiologyFeature.SupportedAutoPathBeforeInspire30, true },
                { AudiologyFeature.FollowUpReminder, true }
            };
        }

        /// <summary>
        /// Chooses a table by exact product family. Every case turns off DataLogging, AutoPath,
        /// InSitu, VerifyLoudness and VerifyLoudnessPointDragging. The cases differ only in whether
        /// AFI and FeatureValidationScreen are also turned off.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> Destiny200Features(
            AudiologyInstrumentDefinition definition)
        {
            switch (definition.AudiologyInstrumentConfig.ProductFamily)
            {
                // The Destiny 200 family and its PDI variant keep AFI and FeatureValidationScreen
                // out of this table.
                case ProductFamily.Destiny200Instrument:
                case ProductFamily.Destiny200PDIInstrument:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.DataLogging, false },
                        { AudiologyFeature.AutoPath, false },
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false }
                    };
                // These four families also turn off AFI and FeatureValidationScreen.
                // RenoRIC200PDIInstrument is also handled in RenoRICFeatures, where ReceiverChange
                // is true and AFI and FeatureValidationScreen are not listed. Which table applies
                // depends on which method the caller picks.
                case ProductFamily.RenoRIC200PDIInstrument:
                case ProductFamily.FlorenceRIC200PDI:
                case ProductFamily.FlorenceRIC200PDIR:
                case ProductFamily.FlorenceRIC200PDIIIC:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AFI, false },
                        { AudiologyFeature.FeatureValidationScreen, false },
                        { AudiologyFeature.DataLogging, false },
                        { AudiologyFeature.AutoPath, false },
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false }
                    };
                // The economy family turns off AFI but not FeatureValidationScreen.
                case ProductFamily.D200EconomyInstrument:
                    return new Dictionary<AudiologyFeature, bool>()
                    {
                        { AudiologyFeature.AFI, false },
                        { AudiologyFeature.DataLogging, false },
                        { AudiologyFeature.AutoPath, false },
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false }
                    };
                // Any other family, including other 200-level families not listed above, throws.
                // The family name is formatted with the invariant culture, so the message text
                // does not depend on the user's locale.
                default:
                    throw new InvalidOperationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unknown ProductFamily when populating product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily));
            }
        }

        /// <summary>
        /// Chooses a Reno RIC table by exact family, from the 1600 level down to the 200 level.
        /// ReceiverChange is on in every case. The tables lose features as the level drops.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> RenoRICFeatures(
            AudiologyInstrumentDefinition definition)
        {
            switch (definition.AudiologyInstrumentConfig.ProductFamily)
            {
                // The top level adds RealEarMeasurement and FollowUpReminder. It keeps
                // SelfDiagnostics off for the IIC style.
                case ProductFamily.RenoRIC1600PDIInstrument:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.RealEarMeasurement, true },
                        { AudiologyFeature.SelfDiagnostics, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, true },
                        { AudiologyFeature.ReceiverChange, true },
                        { AudiologyFeature.FollowUpReminder, true }
                    };
                // Turns on InSitu, VerifyLoudness, point dragging and ReceiverChange, but not
                // RealEarMeasurement.
                case ProductFamily.RenoRIC800PDIInstrument:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, true },
                        { AudiologyFeature.ReceiverChange, true }
                    };
                // Differs from the 800 level only by turning off VerifyLoudnessPointDragging.
                case ProductFamily.RenoRIC400PDIInstrument:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false },
                        { AudiologyFeature.ReceiverChange, true }
                    };
                // Turns off InSitu, AutoPath, both VerifyLoudness entries and DataLogging, but
                // keeps ReceiverChange on.
                case ProductFamily.RenoRIC200PDIInstrument:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.AutoPath, false },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false },
                        { AudiologyFeature.ReceiverChange, true },
                        { AudiologyFeature.DataLogging, false }
                    };
                // Any family not listed above throws with the family name in the message.
                default:
                    throw new InvalidOperationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unknown ProductFamily when populating product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily));
            }
        }

        /// <summary>
        /// Most Humpback entries depend on ChannelCount. With 2 channels, InSitu, VerifyLoudness
        /// and DataLogging are off. With 4 channels, those three are on but point dragging is off.
        /// Only 8 channels turns on VerifyLoudnessPointDragging. AutoPath is off only for
        /// HumpbackEntryLevel, and SnapFitReceiverCables follows a RIC shell.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> HumpbackFeatures(
            AudiologyInstrumentDefinition definition)
        {
            return new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.AutoPath, definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.HumpbackEntryLevel },
                { AudiologyFeature.InSitu, definition.ChannelCount != 2 },
                { AudiologyFeature.ReceiverChange, true },
                { AudiologyFeature.VerifyLoudness, definition.ChannelCount != 2 },
                { AudiologyFeature.VerifyLoudnessPointDragging, definition.ChannelCount == 8 },
                { AudiologyFeature.DataLogging, definition.ChannelCount != 2 },
                { AudiologyFeature.DiamondCase, true },
                { AudiologyFeature.SnapFitReceiverCables, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC }
            };
        }

        /// <summary>
        /// Chooses a table by the tier that Tier() returns for the family. Flagship through Low all
        /// turn off RealEarMeasurement for IIC and tie VCToneIndexesGeneration2 to Tatra 1.2
        /// firmware. Each tier then adds its own extras.
        /// </summary>
        private static Dictionary<AudiologyFeature, bool> TopazBaseFeatures(
            AudiologyInstrumentDefinition definition)
        {
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Only the flagship tier can turn on SelfDiagnostics, and only for non-IIC styles.
                // It also turns on ThreeDSpeechMapping, TrueSpeech and FollowUpReminder.
                case ProductTier.Flagship:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.RealEarMeasurement, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.SelfDiagnostics, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, true },
                        { AudiologyFeature.VCToneIndexesGeneration2, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.ThreeDSpeechMapping, true },
                        { AudiologyFeature.TrueSpeech, true },
                        { AudiologyFeature.FollowUpReminder, true }
                    };
                // Same as the flagship tier, except that SelfDiagnostics is off and the
                // flagship-only entries are replaced by SpeechUsedAsNormal.
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.RealEarMeasurement, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, true },
                        { AudiologyFeature.VCToneIndexesGeneration2, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.SpeechUsedAsNormal, true }
                    };
                // Same core entries as the High tier, but with DerivedNormal in place of
                // SpeechUsedAsNormal.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.RealEarMeasurement, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, true },
                        { AudiologyFeature.VCToneIndexesGeneration2, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.DerivedNormal, true }
                    };
                // Same as the Mid tier, except that VerifyLoudnessPointDragging is off.
                case ProductTier.Low:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.RealEarMeasurement, definition.AudiologyInstrumentConfig.Style != Style.IIC },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, true },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false },
                        { AudiologyFeature.VCToneIndexesGeneration2, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.DerivedNormal, true }
                    };
                // EntryLevel and Economy share one table. It has no RealEarMeasurement key, and it
                // turns off SelfDiagnostics, InSitu, both VerifyLoudness entries and
                // DTMFRemoteProgramming. AutoPath, DataLogging, DerivedNormal and
                // VCToneIndexesGeneration2 all follow Tatra 1.2 firmware support, so they are
                // either all on or all off.
                case ProductTier.EntryLevel:
                case ProductTier.Economy:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.VerifyLoudnessPointDragging, false },
                        { AudiologyFeature.DTMFRemoteProgramming, false },
                        { AudiologyFeature.AutoPath, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DataLogging, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.DerivedNormal, definition.FirmwareConfig.SupportsTatra1_2Features },
                        { AudiologyFeature.VCToneIndexesGeneration2, definition.FirmwareConfig.SupportsTatra1_2Features },
                    };
                // Any other tier throws with the tier value in the message. Tier() is called again
                // here to build that message.
                default:
                    throw new InvalidOperationException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unexpected product tier when determining product features: {0}",
                            definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }
        #endregion
    }
}
