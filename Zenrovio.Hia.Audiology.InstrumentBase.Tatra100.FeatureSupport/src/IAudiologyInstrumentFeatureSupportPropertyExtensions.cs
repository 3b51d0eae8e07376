using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport
{
    /// <summary>
    ///     Extension methods to grab feature support.
    /// </summary>
    public static class IAudiologyInstrumentFeatureSupportPropertyExtensions
    {
        /// <summary>
        /// Returns whether or not this instrument supports the tinnitus feature.
        /// </summary>
        /// <param name="instrument"><see cref="IAudiologyInstrument"/> instance that might support the feature.</param>
        public static bool SupportsTinnitusFeature(this IAudiologyInstrument instrument)
        {
            return IsFeatureSupported<ITinnitusFeature>(instrument);
        }

        /// <summary>
        /// Returns whether or not this instrument supports the SoundPoint feature.
        /// </summary>
        /// <param name="instrument"><see cref="IAudiologyInstrument"/> instance that might support the feature.</param>
        public static bool SupportsSoundPointFeature(this IAudiologyInstrument instrument)
        {
            return IsFeatureSupported<ISoundPointFeature>(instrument);
        }

        /// <summary>
        /// Returns whether or not this instrument supports the SoundPoint tinnitus feature.
        /// </summary>
        /// <param name="instrument"><see cref="IAudiologyInstrument"/> instance that might support the feature.</param>
        public static bool SupportsSoundPointTinnitusFeature(this IAudiologyInstrument instrument)
        {
            // SoundPoint tinnitus is asked for under its own feature type, so this answer can
            // differ from both SupportsSoundPointFeature and SupportsTinnitusFeature.
            return IsFeatureSupported<ISoundPointTinnitusFeature>(instrument);
        }

        /// <summary>
        /// Returns whether or not this instrument supports the user control tinnitus feature.
        /// </summary>
        /// <param name="instrument"><see cref="IAudiologyInstrument"/> instance that might support the feature.</param>
        public static bool SupportsTinnitusUserControlFeature(this IAudiologyInstrument instrument)
        {
            // Wearer-side tinnitus control is checked separately from the tinnitus feature itself,
            // so this can be false even when SupportsTinnitusFeature is true.
            return IsFeatureSupported<ITinnitusUserControlFeature>(instrument);
        }

        /// <summary>
        /// Returns whether or not this nstrument supports the auto acclimatization feature.
        /// </summary>
        /// <param name="instrument"><see cref="IAudiologyInstrument"/> instance that might support the feature.</param>
        public static bool SupportsAutoAcclimatizationFeature(this IAudiologyInstrument instrument)
        {
            return IsFeatureSupported<IAutoAcclimatizationFeature>(instrument);
        }

        /// <summary>
        /// Shared check behind every Supports* method. It returns false for null, for any
        /// instrument that is not a TatraInstrument, and for a TatraInstrument whose FeatureBuilder
        /// is null, so callers never have to guard before asking.
        /// </summary>
        private static bool IsFeatureSupported<T>(IAudiologyInstrument instrument) where T : IFeature
        {
            // The && chain short-circuits left to right, so the cast to IFeatureGateway is reached
            // only once the instrument is a TatraInstrument with a non-null FeatureBuilder. The
            // explicit cast throws InvalidCastException if the builder does not implement
            // IFeatureGateway.
            return instrument is TatraInstrument
                   && instrument as TatraInstrument != null 
                   && (instrument as TatraInstrument)?.FeatureBuilder != null 
                   && ((IFeatureGateway)(instrument as TatraInstrument).FeatureBuilder).IsFeatureSupported<T>();
        }
    }
}
