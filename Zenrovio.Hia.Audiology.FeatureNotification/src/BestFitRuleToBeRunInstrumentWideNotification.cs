/*
 * Internal carrier whose adult flag and restoration state are settable here but read-only to
 * subscribers through its interface.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class BestFitRuleToBeRunInstrumentWideNotification : IBestFitRuleToBeRunInstrumentWideNotification
    {
        public bool Adult { get; set; }

        public AutoAccRestorationState AutoAccRestorationState { get; set; }
    }
}
