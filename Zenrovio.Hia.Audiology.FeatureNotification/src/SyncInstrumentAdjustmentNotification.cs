/*
 * Internal carrier holding only the Trusted flag for an instrument adjustment sync.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class SyncInstrumentAdjustmentNotification : ISyncInstrumentAdjustmentsNotification
    {
        public bool Trusted { get; set; }
    }
}
