namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// Sent when the auto acclimatization state changes; it carries no data, so handlers read the
    /// new state themselves.
    /// </summary>
    public struct AutoAcclimatizationStateChange : IFeatureEvent
    {
    }
}
