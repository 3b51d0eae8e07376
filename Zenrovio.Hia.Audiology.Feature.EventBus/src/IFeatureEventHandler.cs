namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// An interface implemented by a subscriber who wants to be notified 
    /// about changes in state made by another object; such as when that object 
    /// changes shape or memory type.
    /// </summary>
    public interface IFeatureEventHandler<T> where T: IFeatureEvent
    {
        /// <summary>
        /// Handler for incoming state change events from the publisher.
        /// </summary>
        void HandleFeatureEvent(T featureEvent);
    }
}
