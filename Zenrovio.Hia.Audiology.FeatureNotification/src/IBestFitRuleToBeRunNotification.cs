/*
 * Read-only view for a per-memory best-fit rule run, giving the memory index, the adult flag and
 * the tinnitus match flag.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
   public interface IBestFitRuleToBeRunNotification : INotification
    {
        int MemoryIndex { get; }

        bool Adult { get; }

        bool TinnitusTargetMatch { get; }
    }
}
