namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    /// <summary>
    /// Tortoise Plus Low End Instrument Builder.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TortoisePlusLowEndInstrumentBuilder : RabbitPlusLowEndInstrumentBuilder
    {
        /// <inheritdoc />
        public override HIATaperLookup GetTaperLookup() => new TortoisePlusLowEndTaperLookup();
    }
}
