/*
 * Exposes the mobile SoundPoint feature through MEF by forwarding each member declared here to a
 * compression provider obtained from ProviderFactory. The three initialization overloads and the
 * SavedMatrices getter each resolve the provider again through the private property, so no
 * provider reference is kept here.
 */
using System.ComponentModel.Composition;
using System.Threading;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation
{
    /// <summary>
    /// An implementation of the SoundPoint feature.
    /// </summary>
    [Export(typeof(ISoundPointMobileFeature))]
    class SoundPointMobileFeature : SoundPointFeature, ISoundPointMobileFeature
    {
        public override void InitializeInterpolator()
        {
            this.SoundPointProvider.Initialize();
        }

        /// <summary>
        /// Passes the token and progress reporter to the provider unchanged.
        /// </summary>
        public void InitializeInterpolator(CancellationToken cancellationToken, System.IProgress<int> progress)
        {
            this.SoundPointProvider.Initialize(cancellationToken, progress);
        }

        public void InitializeInterpolator(IRetrievedMatrices savedMatrices)
        {
            this.SoundPointProvider.Initialize(savedMatrices);
        }

        /// <summary>
        /// Looked up on every access instead of being stored, so each call uses whatever provider
        /// the factory returns at that moment.
        /// </summary>
        private ISoundPointMobileCompressionProvider SoundPointProvider
        {
            get { return ProviderFactory.GetAudiologyProvider<ISoundPointMobileCompressionProvider>(); }
        }

        public IRetrievedMatrices SavedMatrices
        {
            get { return this.SoundPointProvider.SavedMatrices; }
        }

    }
}
