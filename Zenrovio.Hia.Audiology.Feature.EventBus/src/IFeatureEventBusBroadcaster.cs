namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// Provides a mechanism that allows a single object to broadcast 
    /// changes generically by event. This enables a looser object 
    /// coupling because a single object no longer needs to register 
    /// itself as dependency on another so it can notification about its state.
    /// </summary>
    public interface IFeatureEventBusBroadcaster<T> where T : IFeatureEvent
    {
        /// <summary>
        /// Notify all subscribers of a feature event of state change.
        /// </summary>
        void SendFeatureEvent(T featureEvent);
    }
}
