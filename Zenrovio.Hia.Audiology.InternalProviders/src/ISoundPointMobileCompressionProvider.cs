using System;
using System.Threading;
using Zenrovio.Hia.Audiology.Feature;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// The SoundPoint compression provider of the mobile application: its interpolator can be built with
    /// cancellation and progress, or restored from matrices saved earlier.
    /// </summary>
    public interface ISoundPointMobileCompressionProvider : ISoundPointCompressionProvider
    {
        void Initialize(CancellationToken cancellationToken, IProgress<int> progress);

        void Initialize(IRetrievedMatrices savedMatrices);

        /// <summary>
        /// The matrices of the interpolator now built, to be saved and passed back later.
        /// </summary>
        IRetrievedMatrices SavedMatrices { get; }
    }
}
