/*
 * Broadcasts a DTMF change. The currentPosition argument is stored in DTMFCurrentPosition. The
 * position is not validated here, so negative or out-of-range values reach subscribers as given.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class DTMFChangeNotificationCenterExtensions
    {
        public static void BroadcastDTMFChangeNotification(this IFeatureNotificationCenter<IDTMFChangeNotification> entity, bool synch, int currentPosition)
        {
            entity.BroadcastNotification(new DTMFChangeNotification
                                         {
                                             Synch = synch, DTMFCurrentPosition = currentPosition
                                         });
        }
    }
}
