/*
 * Chooses which tinnitus user-control feature to run, based on a flag from the user-control
 * tinnitus provider, and starts it as a long-running feature. The two candidate features and the
 * provider factory arrive by MEF property import, so nothing here can be read before composition
 * has filled them.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    [Export(typeof(IFeatureDiscovery<ILongRunningFeature>))]
    internal class TinnitusUserControlFeatureDiscovery : IFeatureCreator<ITinnitusUserControlFeature>, ILongRunningFeature
    {
        private IUserControlTinnitusProvider _provider = null;
        private IUserControlTinnitusProvider Provider
        {
            get
            {
                // Cached only when non-null; a null result is requested again on the next access
                // and makes IsFeatureSupported false.
                if (_provider == null)
                {
                    _provider = ProviderFactory.GetAudiologyProvider<IUserControlTinnitusProvider>();
                }
                return _provider;
            }
        }

        public Lazy<ITinnitusUserControlFeature> Feature
        {
            get
            {
                // The flag is read again on each access rather than fixed once; when it is false,
                // the older feature is returned.
                if (!Provider.ShouldUseTeslaTinnitusUserControlFeature)
                {
                    return OldFeature;
                }
                return NewFeature;
            }
        }

        [Import(typeof(TinnitusUserControlFeature))]
        private Lazy<ITinnitusUserControlFeature> OldFeature { get; set; }

        [Import(typeof(TeslaTinnitusUserControlFeature))]
        private Lazy<ITinnitusUserControlFeature> NewFeature { get; set; }

        [Import(typeof(IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        public bool IsFeatureSupported
        {
            get { return Provider != null; }
        }

        public bool IsFeatureUsable
        {
            get { return IsFeatureSupported; }
        }

        /// <summary>
        /// Reading Value creates the selected feature on its first access; the result is then cast
        /// to the older concrete type to call Initialize.
        /// </summary>
        public void CreateForLongRunning()
        {
            (Feature.Value as TinnitusUserControlFeature).Initialize();
        }

        public ILongRunningFeature Lifetime
        {
            get { return this; }
        }
    }
}
