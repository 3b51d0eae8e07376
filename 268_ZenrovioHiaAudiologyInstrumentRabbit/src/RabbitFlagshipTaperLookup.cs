using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// No file holds the Rabbit family's own tapers: its values are the Quail flagship ones.
    /// </summary>
    public class RabbitFlagshipTaperLookup : QuailFlagshipTaperLookup
    {
    }
}
