namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

    /// <summary>
    /// TortoisePlusMidLevelTaperLookup.
    /// </summary>
    public class TortoisePlusMidLevelTaperLookup : RabbitPlusMidLevelTaperLookup
    {
    }
}
