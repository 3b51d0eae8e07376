namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

    /// <summary>
    /// TortoisePlusLowEndTaperLookup.
    /// </summary>
    public class TortoisePlusLowEndTaperLookup : RabbitPlusLowEndTaperLookup
    {
    }
}
