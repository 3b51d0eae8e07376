/*
 * Returns Jaguar's feature map, chosen by the tier derived from the definition's product family,
 * as a new dictionary on each call. Flagship, High and Mid share identical entries, while Low and
 * EntryLevel step features down. Every other tier, Economy among them, lands in the default case
 * and throws. In all five maps, UserControlDialog follows switched circuit support and
 * Ear2EarPhoneStreaming is on only for the Standard product type; the other entries are constants
 * per tier. Unlike the other builders here, this one is public, so code outside the class can call
 * it directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Definition
{
	/// <summary>
	/// Sets the features that Jaguar supports.
	/// </summary>
	public static partial class ProductFeatures
	{
		/// <summary>
		/// Gets the features.
		/// </summary>
		/// <param name="definition">The definition.</param>
		public static Dictionary<AudiologyFeature, bool> JaguarFeatures(AudiologyInstrumentDefinition definition)
		{
			// Every named case returns, so the default is the only path that does not yield a map.
			switch (ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily))
			{
				// Flagship enables every directional, streaming and acclimatization feature
				// listed. UserControlDialog is true only when the circuit supports the switched
				// feature. Ear2EarPhoneStreaming is true only for ProductType.Standard, so any
				// other product type gets false even at this tier.
				case ProductTier.Flagship:
					return new Dictionary<AudiologyFeature, bool>
					{
						{AudiologyFeature.WidebandOCL, true},
						{AudiologyFeature.FBCSensitivity, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, true},
                        {AudiologyFeature.AutoStreaming, true },
                        {AudiologyFeature.StreamBoostPlus , true},
                        {AudiologyFeature.ExposeAutoStreamingMemory , true},
                        {AudiologyFeature.AutoAcclimatization, true },
                        {AudiologyFeature.WirelessConfigurationThroughPhone, true},
                        {AudiologyFeature.UserControlDialog, definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched)},
                        {AudiologyFeature.NonAcousticInput, true},
                        {AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                        {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                        //Disable Ear Phone Ear for Pro due to no Pro with manual switch hialink.
                        {AudiologyFeature.Ear2EarPhoneStreaming, definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard },
                        {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, true }
                    };
				// High is entry-for-entry the same as Flagship, so a change meant for both has to
				// be made in each copy.
				case ProductTier.High:
					return new Dictionary<AudiologyFeature, bool>
					{
						{AudiologyFeature.WidebandOCL, true},
						{AudiologyFeature.FBCSensitivity, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true },
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, true },
                        {AudiologyFeature.AutoStreaming, true },
                        {AudiologyFeature.StreamBoostPlus , true},
                        {AudiologyFeature.ExposeAutoStreamingMemory , true},
                        {AudiologyFeature.AutoAcclimatization, true },
                        {AudiologyFeature.WirelessConfigurationThroughPhone, true},
                        {AudiologyFeature.UserControlDialog, definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched)},
                        {AudiologyFeature.NonAcousticInput, true},
						{AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                        {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                        //Disable Ear Phone Ear for Pro due to no Pro with manual switch hialink.
                        {AudiologyFeature.Ear2EarPhoneStreaming, definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard },
                        {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, true }
                    };
				// Mid repeats the Flagship and High entries unchanged, including the two
				// definition-driven values.
				case ProductTier.Mid:
					return new Dictionary<AudiologyFeature, bool>
					{
						{AudiologyFeature.WidebandOCL, true},
						{AudiologyFeature.FBCSensitivity, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true },
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, true },
                        {AudiologyFeature.AutoStreaming, true },
                        {AudiologyFeature.StreamBoostPlus , true},
                        {AudiologyFeature.ExposeAutoStreamingMemory , true},
                        {AudiologyFeature.AutoAcclimatization, true },
                        {AudiologyFeature.WirelessConfigurationThroughPhone, true},
                        {AudiologyFeature.UserControlDialog, definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched)},
                        {AudiologyFeature.NonAcousticInput, true},
						{AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                        {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                        //Disable Ear Phone Ear for Pro due to no Pro with manual switch hialink.
                        {AudiologyFeature.Ear2EarPhoneStreaming, definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard },
                        {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, true }
                    };
				// Low differs from Mid in three entries. AutomaticAdaptiveDirectionalityPlus
				// becomes false, and VoiceIQ2 and SideLoadOfSoundPointFWDef are listed as false
				// where the higher tiers leave them out.
				case ProductTier.Low:
					// AutomaticAdaptiveDirectionalityParameters stays true even though the Plus
					// variant is turned off, so the two keys differ from this tier down.
					return new Dictionary<AudiologyFeature, bool>
					{
						{AudiologyFeature.WidebandOCL, true},
						{AudiologyFeature.FBCSensitivity, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.AutoStreaming, true },
                        {AudiologyFeature.StreamBoostPlus , true},
                        {AudiologyFeature.ExposeAutoStreamingMemory , true},
                        {AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        {AudiologyFeature.AutoAcclimatization, true},
                        {AudiologyFeature.WirelessConfigurationThroughPhone, true},
                        {AudiologyFeature.UserControlDialog, definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched)},
                        {AudiologyFeature.VoiceIQ2, false},
                        {AudiologyFeature.NonAcousticInput, true},
						{AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                        {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                        //Disable Ear Phone Ear for Pro due to no Pro with manual switch hialink.
                        {AudiologyFeature.Ear2EarPhoneStreaming, definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard },
                        {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, true }
                    };
				// EntryLevel builds on Low. It also sets per-memory adaptive support in the
				// product and VerifyLoudness to false, and adds AutoPath, DataLogging and
				// DerivedNormal as true. It drops AutoAcclimatization, so that key is absent
				// rather than false.
				case ProductTier.EntryLevel:
					// Per-memory adaptive support in firmware remains true while the product-level
					// flag is false, so the two keys disagree only in this tier.
					return new Dictionary<AudiologyFeature, bool>
					{
						{AudiologyFeature.WidebandOCL, true},
						{AudiologyFeature.FBCSensitivity, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, true},
						{AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, false},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.AutoStreaming, true },
                        {AudiologyFeature.StreamBoostPlus , true},
                        {AudiologyFeature.ExposeAutoStreamingMemory , true},
                        {AudiologyFeature.SideLoadOfSoundPointFWDef, false },
                        {AudiologyFeature.VerifyLoudness , false},
                        {AudiologyFeature.AutoPath , true},
                        {AudiologyFeature.DataLogging , true},
                        {AudiologyFeature.DerivedNormal , true },
                        {AudiologyFeature.WirelessConfigurationThroughPhone, true},
                        {AudiologyFeature.UserControlDialog, definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched)},
                        {AudiologyFeature.VoiceIQ2, false},
                        {AudiologyFeature.NonAcousticInput, true},
						{AudiologyFeature.ToneIndicatorGlobalAdjustment, true },
                        {AudiologyFeature.UseReverseDirectionalSwitchingPositions, true},
                        //Disable Ear Phone Ear for Pro due to no Pro with manual switch hialink.
                        {AudiologyFeature.Ear2EarPhoneStreaming, definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard },
                        {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, true }
                    };
				// Any tier without a case, such as Economy, ends here. The tier is computed again
				// for the message and formatted with the invariant culture.
				default:
					throw new InvalidOperationException(string.Format(
						CultureInfo.InvariantCulture,
						"Unexpected product tier when determining product features: {0}",
						ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily)));
			}
		}
	}
}
