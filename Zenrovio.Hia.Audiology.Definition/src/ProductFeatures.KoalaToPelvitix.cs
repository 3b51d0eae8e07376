/*
 * Builds a per-product-family table that maps each audiology feature to whether the instrument
 * described by an AudiologyInstrumentDefinition supports it. Each method reads the tier from
 * ProductFamily.Tier() and either picks a fixed table for that tier or builds a base table and
 * then overrides entries per tier. Some values are computed from the instrument's style, shell
 * code, circuit features or firmware configuration. For entry-level instruments, the
 * DTMFRemoteProgramming value also depends on the static TranslationManager.TargetAudience, so the
 * result can change with that global setting and not only with the definition. A tier with no
 * matching case throws InvalidOperationException, and every successful call returns a newly built
 * dictionary whose set of keys differs between families and tiers.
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
        /// This algorithm is used to answer the question "Which product features are supported by the product?"
        /// </summary>
        public static Dictionary<AudiologyFeature, Boolean> KoalaFeatures(AudiologyInstrumentDefinition definition)
        {
            // True only when the circuit definition reports the Directional feature and the tier
            // is not EntryLevel. For example, a directional circuit at Mid gives true, while the
            // same circuit at EntryLevel gives false. Only the Flagship, High, Mid and Low tables
            // read this value. The EntryLevel table writes a literal false, which matches what
            // this expression yields for that tier.
            bool adaptive = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional)
                            && definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel;

            // Tier() is evaluated again here rather than cached, and each case returns its own
            // complete table literal. Because every call constructs a new Dictionary, a caller
            // that changes the returned map does not affect later calls.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Each initializer entry below is added with Dictionary.Add, which throws
                // ArgumentException on a repeated key. Listing a feature twice in one table
                // therefore fails at run time, not at compile time.
                case ProductTier.Flagship:
                    // Flagship table. The computed entries work as follows:
                    // AutomaticAdaptiveDirectionalityParameters is false only for the CIC style.
                    // AutomaticAdaptiveDirectionalityPlus uses the definition-level
                    // SupportsCircuitFeature check, not the CircuitDefinition check that feeds
                    // adaptive. AdjustableVCSprinklerDirection is true when either Switched or
                    // TouchVolumeControl is supported. DiamondCase is true only for RIC312.
                    // ResistiveID is true only for the RIC shell code.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, adaptive },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.AudiologyInstrumentConfig.Style != Style.CIC },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional) },
                        { AudiologyFeature.AutoAcclimatization, true },
                        { AudiologyFeature.AutoStreaming, true },
                        { AudiologyFeature.DAIAdvanced, false },
                        { AudiologyFeature.DualCompressionRatios, true },
                        { AudiologyFeature.ExposeAutoStreamingMemory, true },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                        { AudiologyFeature.VoiceIQ2, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.FollowUpReminder, false },
                        { AudiologyFeature.FrequencyTranslation, true },
                        { AudiologyFeature.DTMFRemoteProgramming, true },
                        { AudiologyFeature.BinauralProcessing, true },
                        { AudiologyFeature.Ear2EarCommunication, true},
                        { AudiologyFeature.Tinnitus, true },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                        { AudiologyFeature.FittingSummary, true },
                        { AudiologyFeature.VCIntermediateIndicator, true },
                        { AudiologyFeature.MusicFeature, true },
                        { AudiologyFeature.SelfLearning, true },
                        { AudiologyFeature.VCToneIndexesGeneration3, true },
                        { AudiologyFeature.VCToneIndexesGeneration4, true },
                        { AudiologyFeature.BluetoothStreaming, false },
                        { AudiologyFeature.BluetoothWirelessConfiguration, false },
                        { AudiologyFeature.BluetoothWirelessConnectivity, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, true },
                        { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                        { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                        { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, true },
                        { AudiologyFeature.WirelessConfigurationThroughPhone,false },
                        { AudiologyFeature.AcousticAnalyzer,true},
                        { AudiologyFeature.WiCROS, true },
                        { AudiologyFeature.StoreMSGCurves, true },
                        { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 },
                        { AudiologyFeature.RemoteMicCapable, true },
                        { AudiologyFeature.MiniMobileCapable, true },
                        { AudiologyFeature.DragAndDropUserControls, true },
                        { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.AutoRealEarMeasurement,true},
                    };

                // The High table has the same keys and values as the Flagship table, entry for
                // entry. It is a separate literal, so a change meant for both tiers has to be made
                // in both places.
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, adaptive },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.AudiologyInstrumentConfig.Style != Style.CIC },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional) },
                        { AudiologyFeature.AutoAcclimatization, true },
                        { AudiologyFeature.AutoStreaming, true },
                        { AudiologyFeature.DAIAdvanced, false },
                        { AudiologyFeature.DualCompressionRatios, true },
                        { AudiologyFeature.ExposeAutoStreamingMemory, true },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                        { AudiologyFeature.VoiceIQ2, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.FollowUpReminder, false },
                        { AudiologyFeature.FrequencyTranslation, true },
                        { AudiologyFeature.DTMFRemoteProgramming, true },
                        { AudiologyFeature.BinauralProcessing, true },
                        { AudiologyFeature.Ear2EarCommunication, true},
                        { AudiologyFeature.Tinnitus, true },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                        { AudiologyFeature.FittingSummary, true },
                        { AudiologyFeature.VCIntermediateIndicator, true },
                        { AudiologyFeature.MusicFeature, true },
                        { AudiologyFeature.SelfLearning, true },
                        { AudiologyFeature.VCToneIndexesGeneration3, true },
                        { AudiologyFeature.VCToneIndexesGeneration4, true },
                        { AudiologyFeature.BluetoothStreaming, false },
                        { AudiologyFeature.BluetoothWirelessConfiguration, false },
                        { AudiologyFeature.BluetoothWirelessConnectivity, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, true },
                        { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                        { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                        { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, true },
                        { AudiologyFeature.WirelessConfigurationThroughPhone,false },
                        { AudiologyFeature.AcousticAnalyzer,true},
                        { AudiologyFeature.WiCROS, true },
                        { AudiologyFeature.StoreMSGCurves, true },
                        { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 },
                        { AudiologyFeature.RemoteMicCapable, true },
                        { AudiologyFeature.MiniMobileCapable, true },
                        { AudiologyFeature.DragAndDropUserControls, true },
                        { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.AutoRealEarMeasurement,true},
                    };

                // The Mid table matches the High table except that BinauralProcessing is false.
                // All computed entries use the same expressions as the higher tiers.
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, adaptive },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.AudiologyInstrumentConfig.Style != Style.CIC },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional) },
                        { AudiologyFeature.AutoAcclimatization, true },
                        { AudiologyFeature.AutoStreaming, true },
                        { AudiologyFeature.DAIAdvanced, false },
                        { AudiologyFeature.DualCompressionRatios, true },
                        { AudiologyFeature.ExposeAutoStreamingMemory, true },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                        { AudiologyFeature.VoiceIQ2, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.FollowUpReminder, false },
                        { AudiologyFeature.FrequencyTranslation, true },
                        { AudiologyFeature.DTMFRemoteProgramming, true },
                        { AudiologyFeature.BinauralProcessing, false },
                        { AudiologyFeature.Ear2EarCommunication, true },
                        { AudiologyFeature.Tinnitus, true },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                        { AudiologyFeature.FittingSummary, true },
                        { AudiologyFeature.VCIntermediateIndicator, true },
                        { AudiologyFeature.MusicFeature, true },
                        { AudiologyFeature.SelfLearning, true },
                        { AudiologyFeature.VCToneIndexesGeneration3, true },
                        { AudiologyFeature.VCToneIndexesGeneration4, true },
                        { AudiologyFeature.BluetoothStreaming, false },
                        { AudiologyFeature.BluetoothWirelessConfiguration, false },
                        { AudiologyFeature.BluetoothWirelessConnectivity, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, true },
                        { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                        { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                        { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, true },
                        { AudiologyFeature.WirelessConfigurationThroughPhone,false },
                        { AudiologyFeature.AcousticAnalyzer,true},
                        { AudiologyFeature.WiCROS, true },
                        { AudiologyFeature.StoreMSGCurves, true },
                        { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 },
                        { AudiologyFeature.RemoteMicCapable, true },
                        { AudiologyFeature.MiniMobileCapable, true },
                        { AudiologyFeature.DragAndDropUserControls, true },
                        { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.AutoRealEarMeasurement,true},
                    };

                // The Low table differs from the Mid table in five ways.
                // AutomaticAdaptiveDirectionalityPlus is a fixed false whatever the circuit
                // supports. MusicFeature, SelfLearning and Ear2EarPhoneStreaming are false. The
                // table has no WiCROS entry at all.
                case ProductTier.Low:
                    // Because WiCROS is absent here, a Dictionary indexer lookup of that key on
                    // this result throws KeyNotFoundException, while TryGetValue returns false.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, adaptive },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.AudiologyInstrumentConfig.Style != Style.CIC },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false },
                        { AudiologyFeature.AutoAcclimatization, true },
                        { AudiologyFeature.AutoStreaming, true },
                        { AudiologyFeature.DAIAdvanced, false },
                        { AudiologyFeature.DualCompressionRatios, true },
                        { AudiologyFeature.ExposeAutoStreamingMemory, true },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                        { AudiologyFeature.VoiceIQ2, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.FollowUpReminder, false },
                        { AudiologyFeature.FrequencyTranslation, true },
                        { AudiologyFeature.DTMFRemoteProgramming, true },
                        { AudiologyFeature.BinauralProcessing, false },
                        { AudiologyFeature.Ear2EarCommunication, true },
                        { AudiologyFeature.Tinnitus, true },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                        { AudiologyFeature.FittingSummary, true },
                        { AudiologyFeature.VCIntermediateIndicator, true },
                        { AudiologyFeature.MusicFeature, false },
                        { AudiologyFeature.SelfLearning, false },
                        { AudiologyFeature.VCToneIndexesGeneration3, true },
                        { AudiologyFeature.VCToneIndexesGeneration4, true },
                        { AudiologyFeature.BluetoothStreaming, false },
                        { AudiologyFeature.BluetoothWirelessConfiguration, false },
                        { AudiologyFeature.BluetoothWirelessConnectivity, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, false },
                        { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                        { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                        { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, true },
                        { AudiologyFeature.WirelessConfigurationThroughPhone,false },
                        { AudiologyFeature.AcousticAnalyzer,true},
                        { AudiologyFeature.StoreMSGCurves, true },
                        { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 },
                        { AudiologyFeature.RemoteMicCapable, true },
                        { AudiologyFeature.MiniMobileCapable, true },
                        { AudiologyFeature.DragAndDropUserControls, true },
                        { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.AutoRealEarMeasurement,true}
                    };
                // EntryLevel is the only Koala tier whose result depends on anything besides the
                // definition: the TargetAudience comparison below.
                case ProductTier.EntryLevel:
                    // String == in C# is an ordinal, case-sensitive comparison. An audience that
                    // differs from one of the three listed strings only in letter case or in
                    // surrounding spaces gives false. A null TargetAudience also gives false
                    // without throwing.
                    bool supportsDtmfCapability = TranslationManager.TargetAudience == "Brarilio India"
                                                  || TranslationManager.TargetAudience == "TaldaVan India"
                                                  || TranslationManager.TargetAudience == "Zenrovio India";
                    // Compared with Low, this table sets
                    // AdaptiveAndDynamicSupportedPerMemoryInProduct, AutoAcclimatization,
                    // AutoStreaming, ExposeAutoStreamingMemory and
                    // DisplayAccessoryMicOffsetsForAutoStreamingMemory to false. It takes
                    // DTMFRemoteProgramming from the audience check. It is the only Koala table
                    // that lists InSitu, VerifyLoudness, AutoPath, DataLogging and DerivedNormal.
                    // Like Low, it has no WiCROS entry.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                        { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, false },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, definition.AudiologyInstrumentConfig.Style != Style.CIC },
                        { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false },
                        { AudiologyFeature.AutoAcclimatization, false },
                        { AudiologyFeature.AutoStreaming, false },
                        { AudiologyFeature.DAIAdvanced, false },
                        { AudiologyFeature.DualCompressionRatios, true },
                        { AudiologyFeature.ExposeAutoStreamingMemory, false },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                        { AudiologyFeature.VoiceIQ2, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.FollowUpReminder, false },
                        { AudiologyFeature.FrequencyTranslation, true },
                        { AudiologyFeature.DTMFRemoteProgramming, supportsDtmfCapability },
                        { AudiologyFeature.BinauralProcessing, false },
                        { AudiologyFeature.Ear2EarCommunication, true },
                        { AudiologyFeature.Tinnitus, true },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                        { AudiologyFeature.FittingSummary, true },
                        { AudiologyFeature.VCIntermediateIndicator, true },
                        { AudiologyFeature.MusicFeature, false },
                        { AudiologyFeature.SelfLearning, false },
                        { AudiologyFeature.VCToneIndexesGeneration3, true },
                        { AudiologyFeature.VCToneIndexesGeneration4, true },
                        { AudiologyFeature.BluetoothStreaming, false },
                        { AudiologyFeature.BluetoothWirelessConfiguration, false },
                        { AudiologyFeature.BluetoothWirelessConnectivity, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, false },
                        { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                        { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                        { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, false },
                        { AudiologyFeature.InSitu, true },
                        { AudiologyFeature.VerifyLoudness, false },
                        { AudiologyFeature.AutoPath, true },
                        { AudiologyFeature.DataLogging, true },
                        { AudiologyFeature.DerivedNormal, true },
                        { AudiologyFeature.WirelessConfigurationThroughPhone,false },
                        { AudiologyFeature.AcousticAnalyzer,true},
                        { AudiologyFeature.StoreMSGCurves, true },
                        { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 },
                        { AudiologyFeature.RemoteMicCapable, true },
                        { AudiologyFeature.MiniMobileCapable, true },
                        { AudiologyFeature.DragAndDropUserControls, true },
                        { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.AutoRealEarMeasurement,true},
                    };

                // Reached for any tier value outside the five handled cases. The message embeds
                // the tier formatted with the invariant culture, so its text does not vary with
                // the machine's locale.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected product tier when determining product features: {0}", definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }


        /// <summary>
        /// Returns a short table that holds only a subset of the features Koala lists. The
        /// EntryLevel table and the shared table for the other tiers agree on all their common
        /// entries.
        /// </summary>
        public static Dictionary<AudiologyFeature, Boolean> KuduFeatures(AudiologyInstrumentDefinition definition)
        {
            bool adaptive = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional)
                            && definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel;

            // EntryLevel is handled on its own only because of the audience-dependent DTMF entry.
            // The other four tiers fall through to one shared table.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // Uses the same ordinal, case-sensitive match against three fixed audience strings
                // as KoalaFeatures. A null audience yields false.
                case ProductTier.EntryLevel:
                    bool supportsDtmfCapability = TranslationManager.TargetAudience == "Brarilio India"
                                                  || TranslationManager.TargetAudience == "TaldaVan India"
                                                  || TranslationManager.TargetAudience == "Zenrovio India";
                    // VCIntermediateIndicator and ReserveGainAdjustments are both the negation of
                    // VolumeControl support. The first asks the definition and the second asks its
                    // CircuitDefinition. NotchInASL15db is true only for the RIC shell code. This
                    // table contains DTMFRemoteProgramming but no WiCROS key.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AutoStreaming, false },
                        { AudiologyFeature.BinauralProcessing, false },
                        { AudiologyFeature.Ear2EarCommunication, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, false },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, false },
                        { AudiologyFeature.RemoteMicCapable, false },
                        { AudiologyFeature.MiniMobileCapable, false },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.NotchInASL15db, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.Wireless900MHzProgrammingSupport, false},
                        { AudiologyFeature.WirelessConfiguration, false},
                        { AudiologyFeature.ExposeAutoStreamingMemory, false},
                        { AudiologyFeature.HideAccessoriesScreen, true},
                        { AudiologyFeature.VCIntermediateIndicator, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        { AudiologyFeature.ReserveGainAdjustments, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        { AudiologyFeature.DTMFRemoteProgramming,supportsDtmfCapability}
                    };
                // These four stacked empty case labels all reach the same table. The shared table
                // is the reason Low through Flagship give identical results for this family.
                case ProductTier.Low:
                case ProductTier.Mid:
                case ProductTier.High:
                case ProductTier.Flagship:
                    // Differs from the EntryLevel table only in its key set: it adds WiCROS as
                    // false and leaves out DTMFRemoteProgramming. For this family,
                    // DTMFRemoteProgramming is therefore present only in EntryLevel results.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AutoStreaming, false },
                        { AudiologyFeature.BinauralProcessing, false },
                        { AudiologyFeature.Ear2EarCommunication, false },
                        { AudiologyFeature.Ear2EarPhoneStreaming, false },
                        { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, false },
                        { AudiologyFeature.RemoteMicCapable, false },
                        { AudiologyFeature.MiniMobileCapable, false },
                        { AudiologyFeature.DTMFVolumeControl, true },
                        { AudiologyFeature.NotchInASL15db, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                        { AudiologyFeature.Wireless900MHzProgrammingSupport, false},
                        { AudiologyFeature.WirelessConfiguration, false},
                        { AudiologyFeature.ExposeAutoStreamingMemory, false},
                        { AudiologyFeature.HideAccessoriesScreen, true},
                        { AudiologyFeature.VCIntermediateIndicator, !definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        { AudiologyFeature.ReserveGainAdjustments, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)},
                        { AudiologyFeature.WiCROS, false}
                    };

                // Thrown for any tier value other than the five listed above. The message uses the
                // invariant culture, as in the other methods.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected product tier when determining product features: {0}", definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Builds one base table for every tier, then applies a few per-tier overrides before
        /// returning it. It does not return a separate literal per tier.
        /// </summary>
        public static Dictionary<AudiologyFeature, Boolean> LionFeatures(AudiologyInstrumentDefinition definition)
        {
            // Unlike Koala, this ignores circuit features and depends only on the tier. For
            // example, a non-directional circuit at Low still yields true, and any circuit at
            // EntryLevel yields false.
            bool adaptive = definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel;
            // True only when PlatformID and FirmwareID both equal these exact values. It is read
            // in one place: BluetoothWirelessConfiguration is its negation. For example,
            // PlatformID 9 with FirmwareID 2 gives loChip false, so that feature is true.
            bool loChip = definition.FirmwareConfig.PlatformID == 9 && definition.FirmwareConfig.FirmwareID == 1;
            // The base set is built before the tier is checked. For an unhandled tier it is
            // constructed and then discarded when the default case throws. As with the other
            // initializers, a repeated key here throws ArgumentException. DiamondCase is true for
            // both RIC312 and BTE312 in this family.
            Dictionary<AudiologyFeature, bool> featureSet = new Dictionary<AudiologyFeature, bool>
            {
                { AudiologyFeature.AcousticAnalyzer, true },
                { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, adaptive },
                { AudiologyFeature.AdjacentChannelDifferenceConstraints, true },
                { AudiologyFeature.AdjustableVCSprinklerDirection, definition.SupportsCircuitFeature(CircuitFeatures.Switched) || definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl) },
                { AudiologyFeature.AdvancedRealEarMeasurement, false },
                { AudiologyFeature.AutoAcclimatization, true },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true },
                { AudiologyFeature.BinauralProcessing, true },
                { AudiologyFeature.BluetoothStreaming, true },
                { AudiologyFeature.BluetoothWirelessConfiguration, loChip == false },
                { AudiologyFeature.BluetoothWirelessConnectivity, true },
                { AudiologyFeature.DataLogging, true },
                { AudiologyFeature.DerivedNormal, true },
                { AudiologyFeature.DisplayAccessoryMicOffsetsForAutoStreamingMemory, false },
                { AudiologyFeature.DTMFRemoteProgramming, true },
                { AudiologyFeature.Ear2EarCommunication, false },
                { AudiologyFeature.Ear2EarPhoneStreaming, false },
                { AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, false},
                { AudiologyFeature.iOSRemoteVolumeControl, false},
                { AudiologyFeature.InSitu, true },
                { AudiologyFeature.MusicFeature, true },
                { AudiologyFeature.MusicGenre, false },
                { AudiologyFeature.ResistiveID, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC },
                { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                { AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, false },
                { AudiologyFeature.SpeechInNoiseAndNoiseCombinedForDataLogging, false },
                { AudiologyFeature.SpeechUsedAsNormal, false },
                { AudiologyFeature.TargetMatchUsing2CCGainTarget, true },
                { AudiologyFeature.Tinnitus, true },
                { AudiologyFeature.VCAllows7PositionsAnd2dbStepSize, false },
                { AudiologyFeature.VCIntermediateIndicator, true },
                { AudiologyFeature.VCToneIndexesGeneration2, false },
                { AudiologyFeature.VCToneIndexesGeneration3, true },
                { AudiologyFeature.VCToneIndexesGeneration4, true },
                { AudiologyFeature.VoiceIQ2, true },
                { AudiologyFeature.ExpandedVolumeControlTable, true },
                { AudiologyFeature.FixedVCdBRange, true },
                { AudiologyFeature.iOSDeviceCanControlVolume, true },
                { AudiologyFeature.DragAndDropUserControls, true },
                { AudiologyFeature.DiamondCase, definition.AudiologyInstrumentConfig.Style == Style.RIC312 || definition.AudiologyInstrumentConfig.Style == Style.BTE312},
                { AudiologyFeature.DualOmniDirectionality, true},
                { AudiologyFeature.MemoryChangeByExternalDeviceOnly, false },
                { AudiologyFeature.AutoRealEarMeasurement,true}
            };

            // Overrides use indexer assignment, which replaces an existing value or adds a missing
            // key without throwing. This differs from the initializer's Add, which throws on a
            // duplicate.
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                // TrueSpeech is not in the base set, so it is added here and in the Mid/High case
                // only. Low and EntryLevel results contain no TrueSpeech key.
                case ProductTier.Flagship:
                    featureSet[AudiologyFeature.TrueSpeech] = true;
                    break;
                // Mid and High produce the same outcome as Flagship. They sit under a separate
                // label, so a later change to one branch does not reach the other.
                case ProductTier.Mid:
                case ProductTier.High:
                    featureSet[AudiologyFeature.TrueSpeech] = true;
                    break;
                // Low keeps every base entry except BinauralProcessing and MusicFeature, which are
                // switched off.
                case ProductTier.Low:
                    featureSet[AudiologyFeature.BinauralProcessing] = false;
                    featureSet[AudiologyFeature.MusicFeature] = false;
                    break;
                // This applies the same ordinal match against three fixed audience strings as the
                // other families. The result is written into DTMFRemoteProgramming below,
                // replacing the base value of true.
                case ProductTier.EntryLevel:
                    bool supportsDtmfCapability = TranslationManager.TargetAudience == "Brarilio India"
                                                  || TranslationManager.TargetAudience == "TaldaVan India"
                                                  || TranslationManager.TargetAudience == "Zenrovio India";
                    // Besides the DTMF entry, EntryLevel turns off AutoAcclimatization,
                    // BinauralProcessing and MusicFeature. It also writes DerivedNormal as true,
                    // the same value the base set already holds.
                    featureSet[AudiologyFeature.AutoAcclimatization] = false;
                    featureSet[AudiologyFeature.BinauralProcessing] = false;
                    featureSet[AudiologyFeature.DerivedNormal] = true;
                    featureSet[AudiologyFeature.DTMFRemoteProgramming] = supportsDtmfCapability;
                    featureSet[AudiologyFeature.MusicFeature] = false;
                    break; 
                // Reached only for a tier outside the five cases, after the base table has already
                // been built.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected product tier when determining product features: {0}", definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }

            // Returns the instance that the switch mutated. It is created fresh on every call, so
            // callers get an independent copy.
            return featureSet;
        }

        /// <summary>
        /// Every handled tier shares one table. The switch only serves to reject tier values
        /// outside those five.
        /// </summary>
        public static Dictionary<AudiologyFeature, Boolean> LynxFeatures(AudiologyInstrumentDefinition definition)
        {
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                case ProductTier.Flagship:
                case ProductTier.High:
                case ProductTier.Mid:
                case ProductTier.Low:
                case ProductTier.EntryLevel:
                    // WirelessConfigurationThroughPhone calls Tier() again inside the table, so it
                    // is false only for EntryLevel. VCToneIndexesGeneration3 follows the
                    // firmware's SupportsEvanstonFeatures flag. BTEBucketMicSensitivity is true
                    // only for the BTE13 style. All other entries are constants that are the same
                    // for every tier.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.AdaptiveExpansionThresholds, true },
                        { AudiologyFeature.AdvancedRealEarMeasurement, false },
                        { AudiologyFeature.BTEBucketMicSensitivity, definition.AudiologyInstrumentConfig.Style == Style.BTE13 },
                        { AudiologyFeature.DataLogging, true },
                        { AudiologyFeature.DataLogCanBeDisabled, true },
                        { AudiologyFeature.FrequencyTranslation, false },
                        { AudiologyFeature.InSitu, false },
                        { AudiologyFeature.SelfDiagnostics, false },
                        { AudiologyFeature.SelfLearning, false },
                        { AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        { AudiologyFeature.SoundView, false },
                        { AudiologyFeature.WirelessConfigurationThroughPhone, definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel},
                        { AudiologyFeature.DTMFRemoteProgramming, false },
                        { AudiologyFeature.VCToneIndexesGeneration3, definition.FirmwareConfig.SupportsEvanstonFeatures },
                        { AudiologyFeature.VerifyLoudness, false }
                    };

                // Thrown for a tier value outside the five listed cases, with the tier formatted
                // in the invariant culture.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected product tier when determining product features: {0}", definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }

        /// <summary>
        /// Accepts only the Flagship tier. Every other tier, including High, Mid, Low and
        /// EntryLevel, ends in the exception below.
        /// </summary>
        public static Dictionary<AudiologyFeature, Boolean> PelvitixMedBoneFeatures(AudiologyInstrumentDefinition definition)
        {
            switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                case ProductTier.Flagship:
                    // All four entries are false, and no entry depends on the definition. The
                    // table has only these four keys, so a lookup of any other feature finds no
                    // key.
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        { AudiologyFeature.Tinnitus, false },
                        { AudiologyFeature.CoburnAcousticOptions, false },
                        { AudiologyFeature.ReceiverChange, false },
                        { AudiologyFeature.FrequencyTranslation, false },
                    };

                // Thrown for every tier except Flagship, with the tier value formatted in the
                // invariant culture.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected product tier when determining product features: {0}", definition.AudiologyInstrumentConfig.ProductFamily.Tier()));
            }
        }
    }
}
