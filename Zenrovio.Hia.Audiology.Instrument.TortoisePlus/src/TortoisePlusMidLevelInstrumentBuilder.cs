namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    /// <summary>
    /// Tortoise Plus Mid Level Instrument Builder.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TortoisePlusMidLevelInstrumentBuilder : RabbitPlusMidLevelInstrumentBuilder
    {
        /// <inheritdoc />
        public override HIATaperLookup GetTaperLookup() => new TortoisePlusMidLevelTaperLookup();
    }
}
