/*
 * Maps a Gorilla definition to its feature flags in two steps: it reduces the product family to a
 * tier, then returns a new dictionary for that tier. The Flagship, High and Mid maps carry the
 * same six entries, with the directionality-plus flag taken from the definition's directional
 * circuit support. Low turns that flag off. EntryLevel and Economy also add two
 * loudness-verification entries set to false. Any other tier falls out of the switch into the
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static partial class ProductFeatures
    {
        private static Dictionary<AudiologyFeature, bool> GorillaFeatures(AudiologyInstrumentDefinition definition)
        {
            // Every case returns, so control reaches the code after the switch only for a tier
            // that has no case label.
            switch (ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily))
            {
                // Flagship, High and Mid are entry-for-entry the same. For each,
                // AutomaticAdaptiveDirectionalityPlus is true only when SupportsCircuitFeature
                // reports directional support. For example, an instrument without a directional
                // circuit gets false there but still gets AdaptiveDirectionalityInFirmwareOnly as
                // true.
                case ProductTier.Flagship:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.FBCSensitivity, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                        {AudiologyFeature.AdaptiveDirectionalityInFirmwareOnly, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional)},
                        {AudiologyFeature.DataLogCanBeDisabled, true}
					};
                case ProductTier.High:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.FBCSensitivity, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                        {AudiologyFeature.AdaptiveDirectionalityInFirmwareOnly, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional)},
                        {AudiologyFeature.DataLogCanBeDisabled, true}
					};
                case ProductTier.Mid:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.FBCSensitivity, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                        {AudiologyFeature.AdaptiveDirectionalityInFirmwareOnly, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, definition.SupportsCircuitFeature(CircuitFeatures.Directional)},
                        {AudiologyFeature.DataLogCanBeDisabled, true}
					};
                // Low keeps the same six keys but sets AutomaticAdaptiveDirectionalityPlus to
                // false whatever the circuit supports.
                case ProductTier.Low:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.FBCSensitivity, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                        {AudiologyFeature.AdaptiveDirectionalityInFirmwareOnly, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.DataLogCanBeDisabled, true}
					};
                // EntryLevel and Economy share one map that adds VerifyLoudness and
                // VerifyLoudnessPointDragging as false. The higher tiers leave these keys out, so
                // a lookup on their maps finds no entry rather than false.
                case ProductTier.EntryLevel:
                case ProductTier.Economy:
                    return new Dictionary<AudiologyFeature, bool>
                    {
                        {AudiologyFeature.DualCompressionRatios, true},
                        {AudiologyFeature.FBCSensitivity, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                        {AudiologyFeature.AdaptiveDirectionalityInFirmwareOnly, true},
                        {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false},
                        {AudiologyFeature.VerifyLoudness , false},
                        {AudiologyFeature.VerifyLoudnessPointDragging , false},
                        {AudiologyFeature.DataLogCanBeDisabled, true}
					};
            }
            // Reached only for a tier matched by none of the cases. The message is formatted with
            // the invariant culture so its text does not depend on the current culture.
            throw new InvalidOperationException(string.Format(
            CultureInfo.InvariantCulture,
            "Unexpected product tier when determining product features: {0}",
            ProductFamilyExtensions.Tier(definition.AudiologyInstrumentConfig.ProductFamily)));
        }
    }
}
