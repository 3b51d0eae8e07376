/*
 * Checks two behaviours of a hopper instrument built from one fixed definition: turning a hex
 * string into bytes, and reporting firmware upgrade states on a freshly built instrument. Each
 * test builds its own instrument from the shared definition helper.
 */
using Xunit;
using Zenrovio.Dormerex.Audiology.InstrumentBase.Hopper;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Tests
{
    public class HopperInstrumentTests
    {
        /// <summary>
        /// Every test here gets the same product family, style, matrix and firmware numbers; the
        /// empty feature array gives a circuit with no circuit features.
        /// </summary>
        private static AudiologyInstrumentDefinition Definition() => new AudiologyInstrumentDefinition(
            new AudiologyInstrumentConfig(ProductFamily.QuailFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 11, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);

        [Fact]
        public void HexAddressesBecomeBytesTwoDigitsAtATime()
        {
            var hopper = new HopperInstrument(Definition());

            // Case does not matter: "0a" and "FF" both parse, so six characters give three bytes.
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, hopper.GetByteArrayFromHexString("0aFF10"));
            // An odd final digit is dropped and a pair that is not hex becomes 0.
            Assert.Equal(new byte[] { 0x12, 0x00 }, hopper.GetByteArrayFromHexString("12zz3"));
        }

        [Fact]
        public void WithoutAFittingMdaNoUpgradeStateMatches()
        {
            var hopper = new HopperInstrument(Definition());

            // The instrument is checked straight after construction, so neither the valid state
            // nor the installed state may be reported.
            Assert.False(hopper.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.FirmwareAndParametersValid));
            Assert.False(hopper.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.Installed));
        }
    }
}
