namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

    /// <summary>
    /// TortoisePlusEntryLevelTaperLookup.
    /// </summary>
    public class TortoisePlusEntryLevelTaperLookup : RabbitPlusEntryLevelTaperLookup
    {
    }
}
