/*
 * Internal carrier for a memory index, built and sent by the best-fit change broadcast extension.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class BestFitChangeNotification : IBestFitChangeNotification
    {
        public int MemoryIndex { get; set; }
    }
}
