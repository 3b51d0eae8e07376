/*
 * Read-only view announcing initialization of the memory at the given index.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IMemoryInitializationNotification : INotification
    {
        int MemoryIndex { get; }
    }
}
