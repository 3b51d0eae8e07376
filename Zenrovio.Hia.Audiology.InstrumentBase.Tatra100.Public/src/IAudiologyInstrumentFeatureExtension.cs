using System;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public
{
    /// <summary>
    /// Instrument Base Extension for Instrument Framework
    /// </summary>
    public static class IAudiologyInstrumentFeatureExtension
    {
        /// <summary>
        /// Get a feature from Instruments Feature Builder.
        /// </summary>
        /// <param name="instrument">Audiology Instrument</param>
        public static T GetFeature<T>(this IAudiologyInstrument instrument) where T : IFeature
        {
            // Only a TatraInstrument carries a FeatureBuilder; any other instrument type gets the
            // default value and no feature lookup is attempted.
            if (instrument is TatraInstrument x)
            {
                if (x.FeatureBuilder != null)
                {
                    // The builder is reached through IFeatureGateway, so the lookup uses that
                    // interface's GetFeature rather than a member on the builder itself.
                    return ((IFeatureGateway)x.FeatureBuilder).GetFeature<T>();
                }
            }

            // For a reference-type feature this is null, so callers must handle a missing feature.
            return default(T);
        }

        /// <summary>
        /// Adds external provider to feature composition.
        /// </summary>
        /// <param name="instrument">the Audiology instrument.</param>
        /// <param name="externalFeatureProvider">The external feature provider.</param>
        public static IDisposable AddExternalProviderToFeatureComposition<E>(this IAudiologyInstrument instrument, E externalFeatureProvider)
        where E : IExternalFeatureProvider
        {
            if (instrument is TatraInstrument x)
            {
                if (x.FeatureBuilder != null)
                {
                    // The returned IDisposable is the caller's to keep, and disposing it
                    // presumably detaches the provider.
                    return x.FeatureBuilder.AddExternalProviderToFeatureComposition<E>(externalFeatureProvider);
                }
            }

            // Null means nothing was attached, so callers must check before disposing.
            return null;
        }

        /// <summary>
        /// Determines if the instrument has Tinnitus enabled and if the microphone is disabled (mute).
        /// </summary>
        /// <param name="instrument">The Audiology Instrument</param>
        /// <param name="memoryIndex">Memory Index.</param>
        public static bool IsTinnitusEnabledAndMicrophoneOff(this IAudiologyInstrument instrument, int memoryIndex)
        {
            // The memory controller is only fetched after this support check, so unsupported
            // instruments return false without any lookup.
            if (instrument.SupportsTinnitusFeature())
            {
                var controller = instrument.GetFeature<ITinnitusFeature>().GetMemoryController(memoryIndex);
                // Both flags must be set: tinnitus sound alone, or mute alone, gives false.
                return (controller.StimulusEnabled && controller.MicrophoneMuteEnabled);
            }

            return false;
        }
    }
}
