using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// The Rabbit family's tapers are the Quail high-end ones.
    /// </summary>
    public class RabbitHighEndTaperLookup : QuailHighEndTaperLookup
    {
    }
}
