using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// The Rabbit family's tapers are the Quail entry-level ones.
    /// </summary>
    public class RabbitEntryLevelTaperLookup : QuailEntryLevelTaperLookup
    {
    }
}
