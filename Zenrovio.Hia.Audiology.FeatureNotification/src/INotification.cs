namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    /// <summary>
    /// Marker for the payloads that a feature notification center broadcasts.
    /// </summary>
    public interface INotification
    {
    }
}
