/*
 * Wraps a memory index in a new internal notification and passes it to the center's broadcast, so
 * callers never build the concrete type themselves.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class BestFitChangeNotificationCenterExtensions
    {
        public static void BroadcastBestFitChangeNotification(this IFeatureNotificationCenter<IBestFitChangeNotification> entity, int memoryIndex)
        {
            entity.BroadcastNotification(new BestFitChangeNotification
                                         {
                                             MemoryIndex = memoryIndex
                                         });
        }
    }
}
