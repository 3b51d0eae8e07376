using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint.Tests
{
    // The provider itself (SoundPoint supported, handed out only once the view has added its services) is reached
    // through the program's SoundPoint feature discovery and 162's feature builder in
    // tests/Zenrovio.Hia.Audiology.Features.Tests.
    public class TatraSoundPointTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly AudiologyFeature[] _features;

            public Definition(params AudiologyFeature[] features) : base(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
            {
                _features = features;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => _features.Contains(feature);
        }

        private sealed class Controller : TatraSoundPointFeatureController
        {
            public List<ParameterState> Sets(bool savedParametersOnly) => GetFeatureParameterSets(savedParametersOnly).ToList();
        }

        [Fact]
        public void AdaptiveExpansionValuesAreLeftOutWhenOnlySavedParametersAreWantedOrUnsupported()
        {
            var controller = new Controller();
            controller.Init(new Tatra(new Definition(AudiologyFeature.AdaptiveExpansionThresholds)), 0, false);
            // Saved-only requests never reach the fitting's adaptive state.
            Assert.Empty(controller.Sets(savedParametersOnly: true));

            controller.Init(new Tatra(new Definition()), 0, false);
            Assert.Empty(controller.Sets(savedParametersOnly: false));
        }
    }
}
