/*
 * Returns the Indri feature map in one of two shapes. A BTE13 low-end Indri in the
 * AudioSyncProAkustik catalog gets a fixed map that turns off tinnitus, streaming, ear-to-ear and
 * remote accessories and turns on 900 MHz programming. Every other Indri gets a map close to
 * Inchworm's, with the directional and acclimatization entries tied to the tier.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static partial class ProductFeatures
    {
        private static Dictionary<AudiologyFeature, bool> IndriFeatures(AudiologyInstrumentDefinition definition)
        {
            // All three conditions must hold. For example, the same family and catalog in any
            // style other than BTE13 falls through to the general map below.
            if (definition.Catalog == Catalog.AudioSyncProAkustik
                && definition.AudiologyInstrumentConfig.Style == Style.BTE13
                && definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.IndriLowEndInstrument)
            {
                // This map reads neither tier nor circuit, so per-memory adaptive support in the
                // product and auto acclimatization are false here even when the circuit is
                // directional.
                return new Dictionary<AudiologyFeature, bool>
                {
                    { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true },
                    { AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, false },
                    { AudiologyFeature.Tinnitus, false },
                    { AudiologyFeature.AutoAcclimatization, false },
                    { AudiologyFeature.FBCSensitivity, true },
                    { AudiologyFeature.WidebandOCL, true },
                    { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false },
                    { AudiologyFeature.Wireless900MHzProgrammingSupport, true },
                    { AudiologyFeature.HideStreamingAccessories , true},
                    { AudiologyFeature.Ear2EarCommunication , false},
                    { AudiologyFeature.WirelessConfiguration , false},
                    { AudiologyFeature.AutoStreaming , false},
                    { AudiologyFeature.ExposeAutoStreamingMemory , false},
                    { AudiologyFeature.RemoteMicCapable , false},
                    { AudiologyFeature.MiniMobileCapable, false},
                    { AudiologyFeature.DataLogCanBeDisabled, true}
                };
            }

            // Same rule as Inchworm: the circuit must support the directional feature and the tier
            // must not be EntryLevel.
            bool supportsDirectional = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional) && ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily) != ProductTier.EntryLevel;

            Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, supportsDirectional},
                {AudiologyFeature.DAIAdvanced, definition.AudiologyInstrumentConfig.Style == Style.RIC312},
                {AudiologyFeature.AutoAcclimatization, ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily) != ProductTier.EntryLevel},
                {AudiologyFeature.AutoStreaming, true },
                {AudiologyFeature.FBCSensitivity, true },
                {AudiologyFeature.WidebandOCL, true},
				{AudiologyFeature.ExposeAutoStreamingMemory, true },
                {AudiologyFeature.RemoteMicCapable , true},
                {AudiologyFeature.MiniMobileCapable , true},
                {AudiologyFeature.DataLogCanBeDisabled, true}
            };

            // The general map has no Tinnitus, Wireless900MHzProgrammingSupport,
            // Ear2EarCommunication or WirelessConfiguration entries. For those keys callers find
            // nothing rather than the explicit values the special case sets.
            return features;
        }
    }
}
