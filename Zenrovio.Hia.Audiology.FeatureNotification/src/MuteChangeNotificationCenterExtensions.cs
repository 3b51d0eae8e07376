/*
 * Broadcasts the mute state. Both true and false are sent, so subscribers must read MuteState
 * rather than treat receiving the notification as meaning muted.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class MuteChangeNotificationCenterExtensions
    {
        public static void BroadcastMuteChangedNotification(this IFeatureNotificationCenter<IMuteNotification> entity, bool muteState)
        {
            entity.BroadcastNotification(new MuteNotification
                {
                    MuteState = muteState
                });
        }
    }
}
