using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation
{
    /// <summary>
    /// Feature discovery for the SoundPoint feature employed by the Skylight Mobile Application.
    /// </summary>
    [Export(typeof(IFeatureDiscovery<IShortRunningFeature>))]
    class SoundPointMobileFeatureDiscovery : IFeatureCreator<ISoundPointMobileFeature>, IShortRunningFeature
    {
        /// <summary>
        /// Gets or sets the lazy-loaded feature.
        /// </summary>
        [Import(typeof(ISoundPointMobileFeature))]
        public System.Lazy<ISoundPointMobileFeature> Feature { get; set; }

        /// <summary>
        /// MEF can fill private imports, so this is set only through composition and stays null if
        /// the class is built by hand.
        /// </summary>
        [Import(typeof(IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        /// <summary>
        /// Gets a value indicating whether this feature is supported on this platform and product family.
        /// </summary>
        public bool IsFeatureSupported
        {
            get
            {
                var provider = ProviderFactory.GetAudiologyProvider<ISoundPointCompressionProvider>();
                // A null provider means not supported. The explicit cast throws
                // InvalidCastException if the provider does not also implement
                // ISoundPointProvider.
                return provider != null && (((ISoundPointProvider)provider).DoesProductFamilySupportSoundPoint);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this feature is usable under the current conditions.
        /// </summary>
        public bool IsFeatureUsable
        {
            get
            {
                var provider = ProviderFactory.GetAudiologyProvider<ISoundPointCompressionProvider>();
                // Usable requires support plus every external service. IsFeatureSupported fetches
                // the provider again, so the factory is queried twice per read.
                return provider != null && (IsFeatureSupported && ((ISoundPointProvider)provider).HasAllNeededExternalServices);
            }
        }

        /// <summary>
        /// Gets the features lifetime.
        /// </summary>
        public IShortRunningFeature Lifetime
        {
            // The discovery object acts as its own lifetime.
            get { return this; }
        }
    }
}
