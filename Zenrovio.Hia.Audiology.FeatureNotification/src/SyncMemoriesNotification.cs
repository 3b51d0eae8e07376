/*
 * Internal carrier naming the memory to sync by its index.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class SyncMemoriesNotification : ISyncMemoriesNotification
    {
        public int MemoryIndex { get; set; }
    }
}
