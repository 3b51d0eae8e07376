/*
 * Internal carrier for the memory index, adult flag and tinnitus match flag, filled in by its
 * broadcast extension.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class BestFitRuleToBeRunNotification : IBestFitRuleToBeRunNotification
    {
        public int MemoryIndex { get; set; }

        public bool Adult { get; set; }

        public bool TinnitusTargetMatch { get; set; }
    }
}
