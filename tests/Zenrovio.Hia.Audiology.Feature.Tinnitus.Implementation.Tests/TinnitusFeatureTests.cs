using System;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

// The tinnitus feature is composed as the program composes it: 162's feature builder over a Koala instrument, as
// the Koala family builders (217) create it, with the feature (174) and Koala's providers (013) in the configuration
// folder; the builder's provider factory hands the feature discovery the family's tinnitus provider. The feature
// itself works through that provider on the instrument's memories, tapers and adjustments, which only a built
// instrument has, and the instrument factory builds one only from the product data that the program does not ship;
// so only whether the feature is offered is tested here.
public class TinnitusFeatureTests
{
    private sealed class Tesla : TeslaInstrument
    {
        public Tesla(AudiologyInstrumentDefinition definition) : base(definition) { }
    }

    private sealed class Definition : AudiologyInstrumentDefinition
    {
        private readonly AudiologyFeature[] _features;

        public Definition(params AudiologyFeature[] features) : base(
            new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
        {
            _features = features;
        }

        public override bool SupportsAudiologyFeature(AudiologyFeature feature) => Array.IndexOf(_features, feature) >= 0;
    }

    static TinnitusFeatureTests()
    {
        // Under Mono the configuration folder is taken relative to the current folder.
        Directory.SetCurrentDirectory("/");
    }

    private static bool Supported(params AudiologyFeature[] features)
    {
        var tesla = new Tesla(new Definition(features));
        using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
        {
            tesla.FeatureBuilder = builder;
            return builder.IsFeatureSupported<ITinnitusFeature>();
        }
    }

    [Fact]
    public void TheFeatureIsOfferedWhereTheFamilysTinnitusProviderIsHandedOut()
    {
        Assert.True(Supported(AudiologyFeature.Tinnitus));
        Assert.False(Supported());
    }
}
