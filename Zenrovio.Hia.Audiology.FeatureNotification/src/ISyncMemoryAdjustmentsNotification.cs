/*
 * Read-only view requesting an adjustment sync for one memory index, with a Trusted flag.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface ISyncMemoryAdjustmentsNotification: INotification
    {
        bool Trusted { get; }

        int MemoryIndex { get; }
    }
}
