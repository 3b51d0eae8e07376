/*
 * Builds the Inchworm feature map from constants plus three values read from the definition.
 * DAIAdvanced follows the style, while per-memory adaptive support in the product and auto
 * acclimatization both require a tier other than EntryLevel.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
	public static partial class ProductFeatures
	{
		private static Dictionary<AudiologyFeature, bool> InchwormFeatures(AudiologyInstrumentDefinition definition)
		{
            // Both conditions must hold. For example, an EntryLevel instrument with a directional
            // circuit still gets false, while the firmware-level per-memory flag below stays true
            // for every instrument.
            bool supportsDirectional = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional) && ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily) != ProductTier.EntryLevel;
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.DAIAdvanced, definition.AudiologyInstrumentConfig.Style == Style.BTE312 || definition.AudiologyInstrumentConfig.Style == Style.RIC312},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, supportsDirectional},
                {AudiologyFeature.AutoAcclimatization, ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily) != ProductTier.EntryLevel},
                {AudiologyFeature.AutoStreaming, true },
                {AudiologyFeature.FBCSensitivity, true },
                {AudiologyFeature.WidebandOCL, true},
                {AudiologyFeature.ExposeAutoStreamingMemory, true },
                {AudiologyFeature.RemoteMicCapable , true},
                {AudiologyFeature.MiniMobileCapable , true},
                {AudiologyFeature.DataLogCanBeDisabled, true}
            };
        }
	}
}
