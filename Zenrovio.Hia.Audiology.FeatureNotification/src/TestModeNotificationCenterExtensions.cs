/*
 * Broadcasts a test mode change using a fresh carrier for each call. True and false both go
 * through this one method, and subscribers tell them apart by the flag.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public static class TestModeNotificationCenterExtensions
    {
        public static void BroadcastTestModeNotification(this IFeatureNotificationCenter<ITestModeNotification> entity, bool enteringTestMode)
        {
            entity.BroadcastNotification(new TestModeNotification
                                         {
                                             EnteringTestMode = enteringTestMode
                                         });
        }
    }
}
