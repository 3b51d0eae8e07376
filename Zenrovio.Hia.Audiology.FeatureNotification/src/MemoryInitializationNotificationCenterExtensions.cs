/*
 * Broadcasts the initialization of one memory through the given center. The index is passed on
 * unchecked, because no range check happens in this method.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class MemoryInitializationNotificationCenterExtensions
    {
        public static void BroadcastMemoryInitializationNotification(this IFeatureNotificationCenter<IMemoryInitializationNotification> entity, int memoryIndex)
        {
            entity.BroadcastNotification(new MemoryInitializationNotification
                                         {
                                             MemoryIndex = memoryIndex
                                         });
        }
    }
}
