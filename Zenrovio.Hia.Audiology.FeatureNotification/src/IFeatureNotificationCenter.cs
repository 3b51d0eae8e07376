/*
 * Contract for a hub of one notification type: subscribers register, and each broadcast hands one
 * notification to them.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IFeatureNotificationCenter<T> where T : INotification
    {
        void SubscribeToNotification(IFeatureNotification<T> notification);

        void BroadcastNotification(T notificationInterface);
    }
}
