using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// No file holds the Rabbit family's own tapers: its values are the Quail low-end ones.
    /// </summary>
    public class RabbitLowEndTaperLookup : QuailLowEndTaperLookup
    {
    }
}
