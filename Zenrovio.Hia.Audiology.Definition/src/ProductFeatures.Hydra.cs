/*
 * Produces the Hydra feature map, which is the same for all five tiers from Flagship down to
 * EntryLevel except for two entries driven by the definition. The RIC tinnitus port flag follows
 * the shell code. Wireless configuration is added unless the firmware config carries one specific
 * platform and firmware ID pair. A tier outside those five, such as Economy, has no case and ends
 * in an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Sets the features that Hydra supports.
    /// </summary>
    public static partial class ProductFeatures
    {
        private static Dictionary<AudiologyFeature, bool> HydraFeatures(AudiologyInstrumentDefinition definition)
        {
            ProductTier productTier = ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily);
            switch (productTier)
            {
                // The five labels fall through to one body, so a tier added here gets exactly this
                // map.
                case ProductTier.Flagship:
                case ProductTier.High:
                case ProductTier.Mid:
                case ProductTier.Low:
                case ProductTier.EntryLevel:

                    // The map is held in a local rather than returned at once because one more key
                    // may be added after it is built. RICTinnitusViaMultiPurposePort is true only
                    // when the shell code is RIC.
                    Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.AdvancedRealEarMeasurement, false},
                        {AudiologyFeature.FollowUpReminder, false},
                        {AudiologyFeature.FrequencyTranslation, true},
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.SelfDiagnostics, false},
                        {AudiologyFeature.DAIAdvanced, false},
                        {AudiologyFeature.SideLoadOfSoundPointFWDef, true},
                        {AudiologyFeature.DTMFRemoteProgramming, false},
                        {AudiologyFeature.DTMFVolumeControl, false},
                        {AudiologyFeature.SingleMicNoiseReduction, true},
                        {AudiologyFeature.IndicatorsGeneration2, true},
                        {AudiologyFeature.FittingReportGeneration2, true},
                        {AudiologyFeature.FittingSummary, true},
                        {AudiologyFeature.ToneIndicatorGlobalAdjustment, false },
                        {AudiologyFeature.VoiceIQ2, true},
                        {AudiologyFeature.BluetoothStreaming, true},
                        {AudiologyFeature.SingleExpertAssistantView, true},
                        {AudiologyFeature.MemoryChangeByExternalDeviceOnly, true},
                        {AudiologyFeature.iOSRemoteVolumeControl, true},
                        {AudiologyFeature.iOSDeviceCanControlVolume, false},
                        {AudiologyFeature.ReserveGainAdjustments, true},
                        {AudiologyFeature.RollOffToDisplayInBalloon, true},
                        {AudiologyFeature.StoreMSGCurves, true},
                        {AudiologyFeature.VCToneIndexesGeneration2, true},
                        {AudiologyFeature.ForceMemEnvAtCreation2, true},
                        {AudiologyFeature.iOSUsesMemory5, true},
                        {AudiologyFeature.DiamondCase, true},
                        {AudiologyFeature.AdaptiveExpansionThresholds, true },
                        {AudiologyFeature.BluetoothWirelessConnectivity, true},
                        {AudiologyFeature.RICTinnitusViaMultiPurposePort, definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.HideDataLogBatteryLife, true}
                    };

                    // The key is added unless both the platform ID is 7 and the firmware ID is 0.
                    // For example, platform 7 with firmware 1 still gets it. For platform 7 with
                    // firmware 0 the key is absent rather than false, so callers find no entry.
                    if (!(definition.FirmwareConfig.PlatformID == 7 && definition.FirmwareConfig.FirmwareID == 0))
                    {
                        // Add does not hit a duplicate key here because the initializer above does
                        // not include BluetoothWirelessConfiguration.
                        features.Add(AudiologyFeature.BluetoothWirelessConfiguration, true);
                    }

                    return features;
            }
            // Reached for any tier with no case label, including Economy. The exception text names
            // the tier that was rejected.
            throw new InvalidOperationException(string.Format(
                CultureInfo.InvariantCulture,
                "Unexpected product tier when determining product features: {0}",
                ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily)));
        }
    }
}
