/*
 * Read-only view requesting a memory sync, naming the memory by its index.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface ISyncMemoriesNotification : INotification
    {
        int MemoryIndex { get; }
    }
}
