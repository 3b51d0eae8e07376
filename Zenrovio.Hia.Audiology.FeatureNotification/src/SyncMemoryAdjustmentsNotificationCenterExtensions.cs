/*
 * Broadcasts one memory's adjustment sync request. The method takes the memory index first, while
 * the interface lists Trusted first; values are assigned by property name, so the order difference
 * does not affect them.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class SyncMemoryAdjustmentsNotificationCenterExtensions
    {

        public static void BroadcastSyncMemoryAdjustmentsNotification(this IFeatureNotificationCenter<ISyncMemoryAdjustmentsNotification> entity, int memoryIndex, bool trusted)
        {
            entity.BroadcastNotification(new SyncMemoryAdjustmentNotification
                                         {
                                             MemoryIndex = memoryIndex, Trusted = trusted
                                         });
        }
    }
}
