namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    /// <summary>
    /// Sent when the auto acclimatization duration changes; it carries no data, so handlers read the
    /// new duration themselves.
    /// </summary>
    public struct AutoAccDurationStateChange : IFeatureEvent
    {
    }
}
