using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.InternalProviders.Tests
{
    public class TestInstrument { }

    // Exported for an instrument type while implementing only a provider interface, as the product's providers are.
    [Export(typeof(IAudiologyInstrumentProvider<TestInstrument>))]
    public class TestReserveGainProvider : IReserveGainProvider
    {
        private double _gain = 6;
        public void SetReserveGainTo0dB() { _gain = 0; }
        public double GetCurrentReserveGain() { return _gain; }
        public double GetAvailableReserveGain() { return 12; }
        public void SetReserveGainToClosestAllowedLevel(double level) { _gain = level; }
    }

    // Exported the legacy way.
    [Export(typeof(IAudiologyProvider))]
    public class TestEnvironmentProvider : ISystemEnvironmentVariableProvider
    {
        public string ConfigPath { get { return "/cfg"; } }
    }

    public class ProviderExportTests
    {
        private static CompositionContainer Container()
        {
            return new CompositionContainer(new TypeCatalog(typeof(TestReserveGainProvider), typeof(TestEnvironmentProvider)));
        }

        [Fact]
        public void InstrumentExportOfAProviderIsFoundByItsProviderInterface()
        {
            var found = Container().GetExportedValues<IAudiologyInstrumentProvider<TestInstrument>>()
                .Where(p => p is IReserveGainProvider).Cast<IReserveGainProvider>().Single();
            found.SetReserveGainTo0dB();
            Assert.Equal(0, found.GetCurrentReserveGain());
        }

        [Fact]
        public void LegacyExportIsFoundOnlyInTheLegacyContract()
        {
            var container = Container();
            var legacy = container.GetExportedValues<IAudiologyProvider>().OfType<ISystemEnvironmentVariableProvider>().Single();
            Assert.Equal("/cfg", legacy.ConfigPath);
            Assert.DoesNotContain(container.GetExportedValues<IAudiologyInstrumentProvider<TestInstrument>>(), p => p is ISystemEnvironmentVariableProvider);
        }
    }
}
