/*
 * Dispatches events of one type to handlers held only by weak reference, so registering does not
 * keep a handler alive. Register skips an object already present in a live entry, and
 * SendFeatureEvent calls each live handler in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    public class FeatureEventBus<T> : IFeatureEventBusBroadcaster<T>, IFeatureEventBusObserver<T> where T : IFeatureEvent
    {
        public void Register(IFeatureEventHandler<T> handlerInterface)
        {
            if (!Subscribed(handlerInterface))
            {
                _notifications.Add(new WeakReference(handlerInterface));
            }
        }

        private bool Subscribed(IFeatureEventHandler<T> handlerInterface)
        {
            // The object cast makes this a reference comparison, so two equal but distinct handler
            // objects both get registered.
            return _notifications.Where((notification) => notification.IsAlive && notification.Target == (object)handlerInterface).Count() > 0;
        }

        public void SendFeatureEvent(T featureEvent)
        {
            // Iterating a copy lets a handler register during dispatch without breaking the
            // enumeration.
            foreach (WeakReference notificationReference in _notifications.ToArray())
            {
                if (notificationReference.IsAlive)
                {
                    ((IFeatureEventHandler<T>)notificationReference.Target).HandleFeatureEvent(featureEvent);
                }
            }
        }

        /// <summary>
        /// List to store all subscribers.
        /// </summary>
        private List<WeakReference> _notifications = new List<WeakReference>(100);
    }
}
