/*
 * Tells feature discovery whether the sound point feature can be offered, and hands the feature
 * out lazily through MEF. Each support or usability read asks the provider factory again for the
 * sound point compression provider. Usability builds on support and adds a check for external
 * services. The object also serves as its own short-running lifetime.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation
{
    [Export(typeof(IFeatureDiscovery<IShortRunningFeature>))]
    class SoundPointFeatureDiscovery : IFeatureCreator<ISoundPointFeature>, IShortRunningFeature
    {
        #region IFeatureCreator implementation

        /// <summary>
        /// Lazy defers creating the exported feature until Value is first read.
        /// </summary>
        [Import(typeof(ISoundPointFeature))]
        public Lazy<ISoundPointFeature> Feature { get; set; }

        #endregion

        #region private properties

        [Import(typeof(IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        #endregion
        
        #region IFeatureDiscovery

        /// <summary>
        /// Is this feature supported
        /// </summary>
        public bool IsFeatureSupported
        {
            get
            {
                ISoundPointCompressionProvider soundPointProvider = ProviderFactory.GetAudiologyProvider<ISoundPointCompressionProvider>();
                // Short-circuiting stops at a null provider, which yields false.
                return soundPointProvider != null && soundPointProvider.DoesProductFamilySupportSoundPoint;
            }
        }

        /// <summary>
        /// Is this feature usable
        /// </summary>
        public bool IsFeatureUsable
        {
            get
            {
                ISoundPointCompressionProvider soundPointProvider = ProviderFactory.GetAudiologyProvider<ISoundPointCompressionProvider>();
                // IsFeatureSupported fetches the provider again, so usable always implies
                // supported.
                return soundPointProvider != null && (IsFeatureSupported && soundPointProvider.HasAllNeededExternalServices);
            }
        }

        /// <summary>
        /// Gets the lifetime behavior for this feature
        /// </summary>
        public IShortRunningFeature Lifetime
        {
            // The same instance stands as its lifetime marker.
            get { return this; }
        }
        #endregion
    }
}
