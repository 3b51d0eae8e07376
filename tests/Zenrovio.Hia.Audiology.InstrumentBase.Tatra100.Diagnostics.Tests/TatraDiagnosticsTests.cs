using System.ComponentModel.Composition;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics.Tests
{
    /// <summary>A diagnostic a Tatra provider assembly exports.</summary>
    [Export(typeof(ProbeDiagnostics))]
    public class ProbeDiagnostics : IDiagnostics { }

    public class TatraDiagnosticsTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra() : base(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)) { }
        }

        static TatraDiagnosticsTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            File.Copy(typeof(ProbeDiagnostics).Assembly.Location,
                Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraDiagnostics.dll"), true);
        }

        [Fact]
        public void TatraInstrumentHandsOutTheDiagnosticItsBuilderComposesAndOtherInstrumentsGetNone()
        {
            var tatra = new Tatra();
            Assert.Null(tatra.GetDiagnostics<ProbeDiagnostics>());

            using (var builder = new TatraInstrumentFeatureBuilder<TatraInstrument>(tatra, null))
            {
                tatra.FeatureBuilder = builder;
                Assert.IsType<ProbeDiagnostics>(tatra.GetDiagnostics<ProbeDiagnostics>());
            }

            Assert.Null(new Mock<IAudiologyInstrument>().Object.GetDiagnostics<ProbeDiagnostics>());
        }
    }
}
