/*
 * Builds Gecko's feature map as a new dictionary on each call. Every entry is a constant except
 * DTMFRemoteProgramming, which is read from the product family. Callers may change the result
 * without affecting later calls.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static partial class ProductFeatures
    {
        private static Dictionary<AudiologyFeature, bool> GeckoFeatures(AudiologyInstrumentDefinition definition)
        {
            // DTMFRemoteProgramming is false only for the GeckoEntryLevelPDIInstrument family and
            // true for every other family that reaches this method.
            return new Dictionary<AudiologyFeature, bool>
            {
                {AudiologyFeature.DualCompressionRatios, true},
                {AudiologyFeature.NonAcousticInput, true},
                {AudiologyFeature.SelfDiagnostics, false},
                {AudiologyFeature.AdvancedRealEarMeasurement, false},
                {AudiologyFeature.DTMFRemoteProgramming, definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.GeckoEntryLevelPDIInstrument},
                {AudiologyFeature.AdaptiveExpansionThresholds, true },
				{AudiologyFeature.Tinnitus, true},
                {AudiologyFeature.SideLoadOfTinnitusSoundPointFWDef, true},
                {AudiologyFeature.DataLogCanBeDisabled, false}
            };
        }
    }
}
