/*
 * Pairs the internal carrier for the adult flag, reported after the instrument-wide best-fit rule
 * has run, with the extension that fills it and broadcasts it. The class is internal, so outside
 * this assembly subscribers see only the read-only interface and cannot reach the setter.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class BestFitRuleHasBeenRunInstrumentWideNotification : IBestFitRuleHasBeenRunInstrumentWideNotification
    {
        public bool Adult { get; set; }
    }
}

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class BestFitInstrumentWideRuleHasBeenRunNotificationCenterExtensions
    {
        public static void BroadcastBestFitInstrumentWideRuleHasBeenRunNotification(this IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> entity, bool adult)
        {
            entity.BroadcastNotification(new BestFitRuleHasBeenRunInstrumentWideNotification
                                         {
                                             Adult = adult
                                         });
        }
    }
}
