namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using Zenrovio.Hia.Audiology.Exceptions;
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase;
    using Zenrovio.Hia.Audiology.InstrumentBase.CalculationData;
    using Zenrovio.Hia.Audiology.Logging;

    /// <summary>
    /// TortoisePlusMidLevelTaperLookup.
    /// </summary>
    public class TortoisePlusMidLevelTaperLookup : RabbitPlusMidLevelTaperLookup
    {
    }
}
