/*
 * Read-only view sent after the instrument-wide best-fit rule has run, carrying the adult flag.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
   public interface IBestFitRuleHasBeenRunInstrumentWideNotification: INotification
    {
        bool Adult { get; }
    }
 }
