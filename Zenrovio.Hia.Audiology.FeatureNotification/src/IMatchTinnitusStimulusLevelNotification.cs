/*
 * Read-only view asking to match a tinnitus stimulus level, giving the memory index, the band
 * index and the target level as a double.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IMatchTinnitusStimulusLevelNotification : INotification
    {
        int MemoryIndex { get; }

        int BandIndex { get; }

        double TargetStimulusLevel { get; }
    }
}
