/*
 * Internal carrier for the memory index, band index and target stimulus level; the class is
 * internal, so only this assembly can set them.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class MatchTinnitusStimulusLevelNotification : IMatchTinnitusStimulusLevelNotification
    {
        public int MemoryIndex { get; set; }

        public int BandIndex { get; set; }

        public double TargetStimulusLevel { get; set; }
    }
}
