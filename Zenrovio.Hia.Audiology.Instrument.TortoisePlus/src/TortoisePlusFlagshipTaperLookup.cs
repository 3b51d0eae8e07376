namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

    /// <summary>
    /// TortoisePlusFlagshipTaperLookup.
    /// </summary>
    public class TortoisePlusFlagshipTaperLookup : RabbitPlusFlagshipTaperLookup
    {
    }
}
