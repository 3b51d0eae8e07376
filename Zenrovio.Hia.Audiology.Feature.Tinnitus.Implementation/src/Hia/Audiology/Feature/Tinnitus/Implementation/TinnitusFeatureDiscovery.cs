/*
 * Exports the tinnitus feature to MEF as a long-running feature discovery. It decides support by
 * asking the provider factory for a tinnitus provider and caches that answer. CreateForLongRunning
 * initializes the lazily imported feature through its concrete TinnitusFeature type, and the
 * object reports itself as its own lifetime.
 */
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    [Export(typeof(IFeatureDiscovery<ILongRunningFeature>))]
    internal class TinnitusFeatureDiscovery : IFeatureCreator<ITinnitusFeature>, ILongRunningFeature, IFeatureLifetime, IFeatureDiscovery<ILongRunningFeature>
    {
        /// <summary>
        /// Stays null until IsFeatureSupported is first read, then holds the result, so the
        /// provider factory is queried at most once.
        /// </summary>
        private bool? _isFeatureSupported;

        /// <summary>
        /// With AllowDefault, composition still succeeds when no ITinnitusFeature export is
        /// present.
        /// </summary>
        [Import(typeof(ITinnitusFeature), AllowDefault = true)]
        public Lazy<ITinnitusFeature> Feature { get; set; }

        #region IFeatureDiscovery<TFeature> Members

        /// <summary>
        /// Gets or import the audiology service provider.
        /// </summary>
        [Import(typeof(IAudiologyProviderFactory))]
        IAudiologyProviderFactory ProviderFactory { get; set; }

        public bool IsFeatureSupported
        {
            get
            {
                return ((_isFeatureSupported != null) ? (bool)_isFeatureSupported
                                                      : (_isFeatureSupported = (ProviderFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>() != null)).Value);
            }
        }

        public bool IsFeatureUsable
        {
            get
            {
                // Usability adds no condition beyond support.
                return (IsFeatureSupported);
            }
        }

        #endregion IFeatureDiscovery<TFeature> Members

        #region IFeatureCreator

        public void CreateForLongRunning()
        {
            (Feature.Value as TinnitusFeature).Initialize();
        }

        #endregion IFeatureCreator

        #region IFeatureLifetime Members

        public ILongRunningFeature Lifetime { get { return this; } }

        #endregion IFeatureLifetime Members
    }
}
