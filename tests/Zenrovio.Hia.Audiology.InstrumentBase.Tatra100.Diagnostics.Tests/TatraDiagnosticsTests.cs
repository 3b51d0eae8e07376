using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics.Tests
{
    public class TatraDiagnosticsTests
    {
        private sealed class Tesla : TeslaInstrument
        {
            public Tesla(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        /// <summary>A Koala instrument with the tinnitus feature, which the Koala tinnitus provider is exported for.</summary>
        private sealed class Definition : AudiologyInstrumentDefinition
        {
            public Definition() : base(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket) { }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => feature == AudiologyFeature.Tinnitus;
        }

        static TatraDiagnosticsTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void TatraInstrumentHandsOutTheDiagnosticItsFamilysProvidersExport()
        {
            var tesla = new Tesla(new Definition());
            Assert.Null(tesla.GetDiagnostics<ITinnitusDiagnostics>());

            // As the Koala family builders (217) create it: the Koala provider assembly (013) is loaded by name.
            using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
            {
                tesla.FeatureBuilder = builder;
                Assert.Equal("KoalaTinnitusFeatureProvider", tesla.GetDiagnostics<ITinnitusDiagnostics>().GetType().Name);
            }
        }
    }
}
