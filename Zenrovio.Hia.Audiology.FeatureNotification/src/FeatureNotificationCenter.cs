/*
 * Keeps weak references to the subscribers of one notification type and relays each broadcast to
 * those still alive. A subscriber held nowhere else can be garbage-collected and is then skipped,
 * so callers must keep their subscribers alive themselves.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public class FeatureNotificationCenter<T> : IFeatureNotificationCenter<T> where T : INotification
    {
        private const int INITIAL_SUBSCRIPTION_CAPACITY = 100;

        /// <summary>
        /// Weak references mean subscribing never keeps a subscriber alive; the capacity of 100
        /// only presizes the list.
        /// </summary>
        private readonly List<System.WeakReference> _notifications = new List<System.WeakReference>(INITIAL_SUBSCRIPTION_CAPACITY);

        public void SubscribeToNotification(IFeatureNotification<T> notificationInterface)
        {
            if (false == this.Subscribed(notificationInterface))
            {
                _notifications.Add(new System.WeakReference(notificationInterface));
            }
        }

        private bool Subscribed(IFeatureNotification<T> notificationInterface)
        {
            // Matches by reference against live entries only, so subscribing the same object again
            // while it is alive adds nothing.
            return _notifications.Where(notification => notification.IsAlive && notification.Target == notificationInterface).Count() > 0;
        }

        public void BroadcastNotification(T notificationInterface)
        {
            foreach (System.WeakReference reference in _notifications)
            {
                // If the target is collected between IsAlive and Target, the as cast gives null
                // and ?. skips the call. Subscribing from inside Signal changes the list during
                // this foreach, and List<T> rejects that with an InvalidOperationException.
                if (reference.IsAlive)
                {
                    (reference.Target as IFeatureNotification<T>)?.Signal(notificationInterface);
                }
            }
        }
    }
}
