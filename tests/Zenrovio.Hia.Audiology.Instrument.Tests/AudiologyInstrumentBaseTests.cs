using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    // The instrument is the program's Tesla instrument over its definition, as the Tesla family builders make it.
    // Adjustment transactions, memories, bands and the fitting data area reach their hooks only through the model
    // adapter, memories and engineering instrument that the factory gives a whole instrument, which needs the product
    // data and firmware definitions that the program does not ship.
    public class AudiologyInstrumentBaseTests
    {
        [Fact]
        public void IndicatorSynchronizationStaysSuppressedUntilTheOutermostActionEnds()
        {
            var instrument = new TeslaInstrument(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));
            var seen = new List<bool>();

            instrument.SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() =>
            {
                instrument.SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() => seen.Add(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed));
                seen.Add(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed);
            });

            Assert.Equal(new[] { true, true }, seen);
            Assert.False(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed);
        }
    }
}
