/*
 * Broadcasts an instrument matrix change. The notification has no fields, so each call just builds
 * a new empty object and passes it on.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class InstrumentMatrixChangeNotificationCenterExtensions
    {
        public static void BroadcastInstrumentMatrixChangedNotification(this IFeatureNotificationCenter<IInstrumentMatrixChangedNotification> entity)
        {
            entity.BroadcastNotification(new InstrumentMatrixChangedNotification());
        }
    }
}
