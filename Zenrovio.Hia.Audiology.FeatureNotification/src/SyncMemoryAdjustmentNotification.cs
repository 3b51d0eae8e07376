/*
 * Internal carrier pairing a memory index with the Trusted flag for an adjustment sync.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class SyncMemoryAdjustmentNotification : ISyncMemoryAdjustmentsNotification
    {
        public bool Trusted { get; set; }

        public int MemoryIndex { get; set; }
    }
}
