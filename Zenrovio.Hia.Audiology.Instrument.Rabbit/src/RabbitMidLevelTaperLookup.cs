using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// The Rabbit family's tapers are the Quail mid-level ones.
    /// </summary>
    public class RabbitMidLevelTaperLookup : QuailMidLevelTaperLookup
    {
    }
}
