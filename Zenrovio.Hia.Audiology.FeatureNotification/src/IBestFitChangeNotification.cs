/*
 * Read-only view of a best-fit change; it carries only the affected memory index.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IBestFitChangeNotification: INotification
    {
        int MemoryIndex { get; }
    }
}
