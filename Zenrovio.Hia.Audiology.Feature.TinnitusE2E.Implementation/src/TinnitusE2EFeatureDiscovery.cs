/*
 * Exported for MEF discovery of long-running features, and serves as its own lifetime. Support is
 * decided by asking the provider factory for the end-to-end provider, and CreateForLongRunning
 * materializes the lazily imported feature and initializes it.
 */
#region

using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

#endregion

namespace Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Implementation
{
    [Export(typeof(IFeatureDiscovery<ILongRunningFeature>))]
    internal class TinnitusE2EFeatureDiscovery : IFeatureCreator<ITinnitusE2EFeature>, ILongRunningFeature, IFeatureLifetime, IFeatureDiscovery<ILongRunningFeature>
    {
        private bool? _isFeatureSupported;

        #region Imports

        /// <summary>
        /// AllowDefault lets composition succeed when no feature export exists, leaving Feature
        /// null.
        /// </summary>
        [Import(typeof (ITinnitusE2EFeature), AllowDefault = true)]
        public Lazy<ITinnitusE2EFeature> Feature { get; set; }

        [Import(typeof (IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        #endregion

        #region Public

        public bool IsFeatureSupported
        {
            get
            {
                if (!_isFeatureSupported.HasValue)
                {
                    // A null provider caches false. The result is cached either way, so the
                    // factory is asked only on the first read.
                    _isFeatureSupported = (ProviderFactory.GetAudiologyProvider<ITinnitusE2EFeatureProvider>() != null);
                }
                return _isFeatureSupported != null && _isFeatureSupported.Value;
            }
        }

        public bool IsFeatureUsable => IsFeatureSupported;

        public void CreateForLongRunning()
        {
            (Feature.Value as TinnitusE2EFeature).Initialize();
        }

        public ILongRunningFeature Lifetime => this;

        #endregion
    }
}
