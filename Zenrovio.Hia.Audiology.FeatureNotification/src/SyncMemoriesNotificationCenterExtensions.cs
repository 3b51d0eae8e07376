/*
 * Broadcasts a memory sync request for one memory index. The index goes to the center's broadcast
 * unchanged and unvalidated.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class SyncMemoriesNotificationCenterExtensions
    {
        public static void BroadcastSyncMemoriesNotification(this IFeatureNotificationCenter<ISyncMemoriesNotification> entity, int memoryIndex)
        {
            entity.BroadcastNotification(new SyncMemoriesNotification
                                         {
                                             MemoryIndex = memoryIndex
                                         });
        }
    }
}
