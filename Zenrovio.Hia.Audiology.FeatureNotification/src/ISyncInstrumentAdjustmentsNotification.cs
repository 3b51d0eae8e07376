/*
 * Read-only view requesting an instrument adjustment sync, with a Trusted flag.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface ISyncInstrumentAdjustmentsNotification : INotification
    {
        bool Trusted { get; }
    }
}
