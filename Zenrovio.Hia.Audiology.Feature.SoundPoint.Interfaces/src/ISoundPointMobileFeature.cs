using System;
using System.Threading;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// The SoundPoint feature of the mobile application: the interpolator can be built with cancellation and
    /// progress, or restored from matrices saved earlier.
    /// </summary>
    public interface ISoundPointMobileFeature : ISoundPointFeature
    {
        void InitializeInterpolator(CancellationToken cancellationToken, IProgress<int> progress);

        void InitializeInterpolator(IRetrievedMatrices savedMatrices);

        IRetrievedMatrices SavedMatrices { get; }
    }
}
