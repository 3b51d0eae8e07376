/*
 * Checks the definition types: reading an instrument config through its style and matrix,
 * answering feature queries from the product family, style and circuit, and rejecting malformed
 * matrices and unknown styles.
 */
using System;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class DefinitionTests
    {
        [Fact]
        public void AnInstrumentConfigIsQueriedThroughItsStyleAndMatrix()
        {
            // "118/52/03" splits on "/" into output 118 and gain 52. The slope stays the string
            // "03", so its leading zero is kept.
            var config = new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52/03"), 0, 0, FitDepth.SecondBend, 0);

            Assert.Equal(ShellCode.RIC, config.ShellCode);
            Assert.Equal(118, config.Matrix.Output);
            Assert.Equal(52, config.Matrix.Gain);
            Assert.Equal("03", config.Matrix.Slope);
            // StyleToShellCode is an extension on Style, so it can be called without building a
            // config.
            Assert.Equal(ShellCode.BTE, Style.Davinci13.StyleToShellCode());
        }

        [Fact]
        public void ADefinitionAnswersFeatureQueriesFromItsProductRules()
        {
            var directional = new CircuitDefinition(new[] { CircuitFeatures.Directional });
            var ric = new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), directional, Catalog.ZenrovioOpenMarket);
            // It differs from the RIC definition only in style, so the style alone decides the
            // feature answer below.
            var cic = new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.CIC, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), directional, Catalog.ZenrovioOpenMarket);

            Assert.True(ric.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityParameters));
            Assert.False(cic.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityParameters));
            Assert.True(ric.SupportsCircuitFeature(CircuitFeatures.Directional));
        }

        [Fact]
        public void MalformedMatricesAndUnknownStylesAreRejected()
        {
            // One part or four parts throw ArgumentException. Two or three parts are accepted, as
            // in the test above.
            Assert.Throws<ArgumentException>(() => new Matrix("11"));
            Assert.Throws<ArgumentException>(() => new Matrix("1/2/3/4"));
            // A part that is not a number fails with the parse's FormatException, not
            // ArgumentException.
            Assert.Throws<FormatException>(() => new Matrix("x/52"));
            // An undefined style value is rejected rather than mapped to some shell code.
            Assert.Throws<ArgumentException>(() => ((Style)6).StyleToShellCode());
        }
    }
}
