/*
 * Registers the tinnitus SoundPoint feature for discovery as a short-running feature. The feature
 * is imported lazily, so it is only created when Feature.Value is read. Support and usability are
 * both checked against the tinnitus provider fetched from the factory.
 */
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Implementation
{
    [Export(typeof(IFeatureDiscovery<IShortRunningFeature>))]
    internal class SoundPointTinnitusFeatureDiscovery : IFeatureCreator<ISoundPointTinnitusFeature>, IShortRunningFeature
    {
        #region Public Properties

        [Import(typeof(ISoundPointTinnitusFeature))]
        public Lazy<ISoundPointTinnitusFeature> Feature { get; set; }

        [Import(typeof(IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        /// <summary>
        /// A null provider counts as unsupported instead of throwing.
        /// </summary>
        public bool IsFeatureSupported => ProviderFactory.GetAudiologyProvider<ISoundPointTinnitusProvider>()?.DoesProductFamilySupportSoundPoint ?? false;

        /// <summary>
        /// The type pattern both null-checks the provider and binds it, then also requires all
        /// needed external services.
        /// </summary>
        public bool IsFeatureUsable => ProviderFactory.GetAudiologyProvider<ISoundPointTinnitusProvider>() is ISoundPointTinnitusProvider provider && provider.DoesProductFamilySupportSoundPoint && provider.HasAllNeededExternalServices;
        
        /// <summary>
        /// The discovery object serves as its own lifetime marker.
        /// </summary>
        public IShortRunningFeature Lifetime => this;

        #endregion
    }
}
