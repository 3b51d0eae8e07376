namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

    /// <summary>
    /// TortoisePlusHighEndTaperLookup.
    /// </summary>
    public class TortoisePlusHighEndTaperLookup : RabbitPlusHighEndTaperLookup
    {
    }
}
