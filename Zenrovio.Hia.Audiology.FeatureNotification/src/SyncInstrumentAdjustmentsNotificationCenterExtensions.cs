/*
 * Broadcasts an instrument adjustment sync request with the caller's Trusted flag. A new internal
 * carrier is built for every call, so no state is shared between successive broadcasts.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class SyncInstrumentAdjustmentsNotificationCenterExtensions
    {
        public static void BroadcastSyncInstrumentAdjustmentsNotification(this IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> entity, bool trusted)
        {
            entity.BroadcastNotification(new SyncInstrumentAdjustmentNotification
                                         {
                                             Trusted = trusted
                                         });
        }
    }
}
