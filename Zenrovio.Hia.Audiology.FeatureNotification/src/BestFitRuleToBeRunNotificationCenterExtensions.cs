/*
 * Builds one notification from the memory index, adult flag and tinnitus match flag and passes it
 * to the given center's broadcast. Each value is copied across unchanged, with no range check on
 * the index.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class BestFitRuleToBeRunNotificationCenterExtensions
    {
        public static void BroadcastBestFitRuleToBeRunNotification(this IFeatureNotificationCenter<IBestFitRuleToBeRunNotification> entity, int memoryIndex, bool adult, bool tinnitusTargetMatch)
        {
            entity.BroadcastNotification(new BestFitRuleToBeRunNotification
                                         {
                                             MemoryIndex = memoryIndex, Adult = adult, TinnitusTargetMatch = tinnitusTargetMatch
                                         });
        }
    }
}
