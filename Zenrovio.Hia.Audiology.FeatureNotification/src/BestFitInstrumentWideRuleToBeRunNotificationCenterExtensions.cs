/*
 * Packs the adult flag and the restoration state into a new internal notification and hands it to
 * the center's broadcast. A fresh object is built for every call, so one broadcast's values never
 * carry over into the next.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class BestFitInstrumentWideRuleToBeRunNotificationCenterExtensions
    {
        public static void BroadcastBestFitInstrumentWideRuleToBeRunNotification(this IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> entity, bool adult, AutoAccRestorationState autoAccRestorationState)
        {
            entity.BroadcastNotification(new BestFitRuleToBeRunInstrumentWideNotification
                                         {
                                             Adult = adult, AutoAccRestorationState = autoAccRestorationState
                                         });
        }
    }
}
