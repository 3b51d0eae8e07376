/*
 * Wraps the memory index, band index and target stimulus level in one new notification and
 * broadcasts it. The double is passed on unchanged, so a NaN or infinite level reaches subscribers
 * exactly as given.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class MatchTinnitusStimulusLevelNotificationCenterExtensions
    {
        public static void BroadcastMatchTinnitusStimulusLevelNotification(this IFeatureNotificationCenter<IMatchTinnitusStimulusLevelNotification> entity, int memoryIndex, int bandIndex, double targetStimulusLevel)
        {
            entity.BroadcastNotification(new MatchTinnitusStimulusLevelNotification
                                         {
                                             MemoryIndex = memoryIndex, BandIndex = bandIndex, TargetStimulusLevel = targetStimulusLevel
                                         });
        }
    }
}
