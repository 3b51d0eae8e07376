/*
 * Builds the Lemur feature map, a long list of mostly fixed flags in which three entries depend on
 * the definition. DAIAdvanced follows the BTE13 style. The ear-to-ear communication and wireless
 * configuration flags share one computed condition, so they are always equal for a given
 * definition. Streaming, acclimatization, remote accessories, SoundView, InSitu and the music
 * features are off, while 900 MHz programming, frequency translation and data logging are on.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static partial class ProductFeatures
    {
        private static Dictionary<AudiologyFeature, bool> LemurFeatures(AudiologyInstrumentDefinition definition)
        {
            // Wireless accessories are supported only when all three hold: Mid tier, the
            // AudioSyncProAkustik catalog and the BTE13 style. For example, a Mid BTE13 in another
            // catalog gets false for both flags that use this value.
            bool supportWirelessAccessory = ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily) == ProductTier.Mid &&
                                            definition.Catalog == Catalog.AudioSyncProAkustik &&
                                            definition.AudiologyInstrumentConfig.Style == Style.BTE13;

            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.DAIAdvanced, definition.AudiologyInstrumentConfig.Style == Style.BTE13},
                {AudiologyFeature.AdvancedRealEarMeasurement, false},
                {AudiologyFeature.AutoAcclimatization, false},
                {AudiologyFeature.AutoPath, true},
                {AudiologyFeature.AutoStreaming, false},
                {AudiologyFeature.ExposeAutoStreamingMemory, false},
                {AudiologyFeature.DataLogging, true},
                {AudiologyFeature.DataLogCanBeDisabled, true},
                {AudiologyFeature.DTMFRemoteProgramming, false},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, false},
                {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                {AudiologyFeature.FollowUpReminder, false},
                {AudiologyFeature.FrequencyTranslation, true},
                {AudiologyFeature.SoundView, false},
                {AudiologyFeature.InSitu, false},
                {AudiologyFeature.MusicGenre, false},
                {AudiologyFeature.MusicFeature, false},
                {AudiologyFeature.DualCompressionRatios, true},
                {AudiologyFeature.NonAcousticInput, true},
                {AudiologyFeature.FBCSensitivity, true },
                {AudiologyFeature.WidebandOCL, true},
                {AudiologyFeature.RemoteMicCapable , false},
                {AudiologyFeature.MiniMobileCapable , false},
                {AudiologyFeature.SelfLearning, false},
                {AudiologyFeature.Wireless900MHzProgrammingSupport, true},
                {AudiologyFeature.AdaptiveExpansionThresholds, true },
                {AudiologyFeature.AdjustableVCSprinklerDirection , false},
                {AudiologyFeature.VerifyLoudness , false},
                {AudiologyFeature.FullSpeedRealTime , false},
                {AudiologyFeature.Ear2EarCommunication, supportWirelessAccessory },
                {AudiologyFeature.Ear2EarPhoneStreaming , false},
                {AudiologyFeature.HideStreamingAccessories , true},
                {AudiologyFeature.WirelessConfiguration , supportWirelessAccessory},
                {AudiologyFeature.HideAccessoriesScreen , true},
                {AudiologyFeature.SideLoadOfSoundPointFWDef, false}
            };
        }
    }
}
