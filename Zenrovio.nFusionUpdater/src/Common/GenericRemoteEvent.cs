using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Remoting relay for an event of the updater service, built like ProxyCredentialsRemoteEvent:
    /// the service holds a delegate to this MarshalByRefObject, so raising the event calls back
    /// across the IPC channel into the handler given to Create. It lives until its process ends.
    /// </summary>
    public class GenericRemoteEvent<TEventArgs> : MarshalByRefObject where TEventArgs : EventArgs
    {
        public event EventHandler<TEventArgs> MyEvent;

        GenericRemoteEvent(EventHandler<TEventArgs> target) { MyEvent += target; }

        public void Handler(object src, TEventArgs args) { MyEvent(src, args); }

        public static EventHandler<TEventArgs> Create(EventHandler<TEventArgs> target)
        {
            return new EventHandler<TEventArgs>(new GenericRemoteEvent<TEventArgs>(target).Handler);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// The same relay for the events whose handler answers the service.
    /// </summary>
    public class GenericRemoteEvent<TEventArgs, TReturn> : MarshalByRefObject where TEventArgs : EventArgs
    {
        public event EventHandler<TEventArgs, TReturn> MyEvent;

        GenericRemoteEvent(EventHandler<TEventArgs, TReturn> target) { MyEvent += target; }

        public TReturn Handler(object src, TEventArgs args) { return MyEvent(src, args); }

        public static EventHandler<TEventArgs, TReturn> Create(EventHandler<TEventArgs, TReturn> target)
        {
            return new EventHandler<TEventArgs, TReturn>(new GenericRemoteEvent<TEventArgs, TReturn>(target).Handler);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
