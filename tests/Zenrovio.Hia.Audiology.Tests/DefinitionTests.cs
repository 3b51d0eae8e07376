using System;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class DefinitionTests
    {
        /// <summary>
        /// Firmware of platform 6, firmware 10, with none of the optional feature sets.
        /// </summary>
        private class Firmware : IFirmwareConfiguration
        {
            public int FirmwareID => 10;
            public int PlatformID => 6;
            public bool IsSaSSI => false;
            public bool IsRSL => false;
            public Zenrovio.Hia.Engineering.Firmware.FirmwareConfig FirmwareConfig => null;
            public bool SupportsEvanstonFeatures => false;
            public bool SupportsFlorenceFeatures => false;
            public bool SupportsOrela2_5Features => false;
            public bool SupportsTatra1_2Features => false;
            public bool SupportsXanaduFeatures => false;
            public bool IsCompatibleWith(IFirmwareConfiguration other) => true;
            public bool IsCompatibleForFittingTogether(IFirmwareConfiguration other) => true;
            public bool IsCompatibleForFittingTogether(IFirmwareConfiguration other, out bool okAfterUpgrade) { okAfterUpgrade = false; return true; }
            public bool PlatformEqual(IFirmwareConfiguration other) => other.PlatformID == PlatformID;
            public string Serialize() => "6.10";
            public bool IsDenverOrDuluthFirmware() => false;
            public int CompareTo(object obj) => 0;
        }

        [Fact]
        public void AnInstrumentConfigIsQueriedThroughItsStyleAndMatrix()
        {
            var config = new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52/03"), 0, 0, FitDepth.SecondBend, 0);

            Assert.Equal(ShellCode.RIC, config.ShellCode);
            Assert.Equal(118, config.Matrix.Output);
            Assert.Equal(52, config.Matrix.Gain);
            Assert.Equal("03", config.Matrix.Slope);
            Assert.Equal(ShellCode.BTE, Style.Davinci13.StyleToShellCode());
        }

        [Fact]
        public void ADefinitionAnswersFeatureQueriesFromItsProductRules()
        {
            var directional = new CircuitDefinition(new[] { CircuitFeatures.Directional });
            var ric = new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Firmware(), directional, Catalog.ZenrovioOpenMarket);
            var cic = new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.CIC, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Firmware(), directional, Catalog.ZenrovioOpenMarket);

            Assert.True(ric.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityParameters));
            Assert.False(cic.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityParameters));
            Assert.True(ric.SupportsCircuitFeature(CircuitFeatures.Directional));
        }

        [Fact]
        public void MalformedMatricesAndUnknownStylesAreRejected()
        {
            Assert.Throws<ArgumentException>(() => new Matrix("11"));
            Assert.Throws<ArgumentException>(() => new Matrix("1/2/3/4"));
            Assert.Throws<FormatException>(() => new Matrix("x/52"));
            Assert.Throws<ArgumentException>(() => ((Style)6).StyleToShellCode());
        }
    }
}
