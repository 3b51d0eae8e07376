/*
 * Broadcasts an environment update for one memory with its target match flag. A fresh carrier is
 * built for every call, and the memory index is not checked against any range here.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class MemoryEnvironmentUpdateNotificationCenterExtensions
    {
        public static void BroadcastEnvironmentUpdatedNotification(this IFeatureNotificationCenter<IMemoryEnvironmentUpdateNotification> entity, int memoryIndex, bool isTargetMatch)
        {
            entity.BroadcastNotification(new MemoryEnvironmentUpdateNotification
                                         {
                                             MemoryIndex = memoryIndex,IsTargetMatch = isTargetMatch
                                         });
        }
    }
}
