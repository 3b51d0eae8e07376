namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// Marks a type as an event that a <see cref="FeatureEventBus{T}"/> carries from its broadcasters to
    /// the registered <see cref="IFeatureEventHandler{T}"/> subscribers.
    /// </summary>
    public interface IFeatureEvent
    {
    }
}
