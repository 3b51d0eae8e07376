/*
 * Read-only view announcing that the instrument-wide best-fit rule is about to run, with the adult
 * flag and the restoration state.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
   public interface IBestFitRuleToBeRunInstrumentWideNotification: INotification
    {
        bool Adult { get; }
        AutoAccRestorationState AutoAccRestorationState { get; }
    }
}
