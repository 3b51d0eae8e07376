namespace Zenrovio.Hia.Audiology.Instrument.TortoisePlus
{
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    /// <summary>
    /// Tortoise Plus Flagship Instrument Builder.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TortoisePlusFlagshipInstrumentBuilder : RabbitPlusFlagshipInstrumentBuilder
    {
        /// <inheritdoc />
        public override HIATaperLookup GetTaperLookup() => new TortoisePlusFlagshipTaperLookup();
    }
}
