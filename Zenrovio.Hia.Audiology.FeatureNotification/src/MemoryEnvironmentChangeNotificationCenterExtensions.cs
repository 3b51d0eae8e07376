/*
 * Broadcasts one memory's environment switch. Values are assigned by property name, but the two
 * IDs share a type, so swapping oldEnvironmentID and newEnvironmentID at a call site reverses the
 * reported change without any compile-time error.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class MemoryEnvironmentChangeNotificationCenterExtensions
    {
        public static void BroadcastEnvironmentChangedNotification(this IFeatureNotificationCenter<IMemoryEnvironmentChangeNotification> entity, int memoryIndex, int oldEnvironmentID, int newEnvironmentID)
        {
            entity.BroadcastNotification(new MemoryEnvironmentChangeNotification
                                         {
                                             MemoryIndex = memoryIndex, OldEnvironmentID = oldEnvironmentID, NewEnvironmentID = newEnvironmentID
                                         });
        }
    }
}
