namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// Provides a mechanism that allows a single object to subscribe to 
    /// receive generic state change notifications by event. This means
    /// that the subscriber no longer needs to register itself as dependency
    /// with the event bus so the event bus can notify it about a feature state change.
    /// </summary>
    public interface IFeatureEventBusObserver<T> where T : IFeatureEvent
    {
        /// <summary>
        /// Subscribe to notifications of a change in state of a feature.
        /// </summary>
        void Register(IFeatureEventHandler<T> handlerInterface);
    }
}
