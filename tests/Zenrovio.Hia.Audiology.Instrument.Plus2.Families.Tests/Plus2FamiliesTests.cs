using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;
using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.Instrument.SlothPlus;
using Zenrovio.Hia.Audiology.Instrument.SquirrelPlus;
using Zenrovio.Hia.Audiology.Instrument.TamarinPlus;
using Zenrovio.Hia.Audiology.Instrument.TortoisePlus;
using Zenrovio.Hia.Audiology.Instrument.TurkeyPlus;
using Zenrovio.Hia.Audiology.Instrument.TurtlePlus;
using Zenrovio.Hia.Audiology.Instrument.Urial;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class Plus2FamiliesTests
{
    // Family, its builder, its own taper lookup, and the parent family's lookup it must extend.
    static readonly (ProductFamily Family, Type Builder, Type Lookup, Type Parent)[] Families =
    {
        (ProductFamily.QuokkaPlusEntryLevel, typeof(QuokkaPlusEntryLevelInstrumentBuilder), typeof(QuokkaPlusEntryLevelTaperLookup), typeof(PythonEntryLevelTaperLookup)),
        (ProductFamily.RaccoonPlusEntryLevel, typeof(RaccoonPlusEntryLevelInstrumentBuilder), typeof(RaccoonPlusEntryLevelTaperLookup), typeof(QuokkaPlusEntryLevelTaperLookup)),
        (ProductFamily.RabbitPlusMidLevel, typeof(RabbitPlusMidLevelInstrumentBuilder), typeof(RabbitPlusMidLevelTaperLookup), typeof(QuailPlusMidLevelTaperLookup)),
        (ProductFamily.SlothPlusFlagship, typeof(SlothPlusFlagshipInstrumentBuilder), typeof(SlothPlusFlagshipTaperLookup), typeof(RabbitPlusFlagshipTaperLookup)),
        (ProductFamily.TortoisePlusLowEnd, typeof(TortoisePlusLowEndInstrumentBuilder), typeof(TortoisePlusLowEndTaperLookup), typeof(RabbitPlusLowEndTaperLookup)),
        (ProductFamily.TurkeyPlusFlagship, typeof(TurkeyPlusFlagshipInstrumentBuilder), typeof(TurkeyPlusFlagshipTaperLookup), typeof(SlothPlusFlagshipTaperLookup)),
        (ProductFamily.SquirrelPlusFlagship, typeof(SquirrelPlusFlagshipInstrumentBuilder), typeof(SquirrelPlusFlagshipTaperLookup), typeof(RaccoonPlusFlagshipTaperLookup)),
        (ProductFamily.TurtlePlusFlagship, typeof(TurtlePlusFlagshipInstrumentBuilder), typeof(TurtlePlusFlagshipTaperLookup), typeof(SquirrelPlusFlagshipTaperLookup)),
        (ProductFamily.TamarinPlusHighEnd, typeof(TamarinPlusHighEndInstrumentBuilder), typeof(TamarinPlusHighEndTaperLookup), typeof(RaccoonPlusHighEndTaperLookup)),
        (ProductFamily.UrialFlagship, typeof(UrialFlagshipInstrumentBuilder), typeof(UrialFlagshipTaperLookup), typeof(TurtlePlusFlagshipTaperLookup)),
        (ProductFamily.UrialHighEnd, typeof(UrialHighEndInstrumentBuilder), typeof(UrialHighEndTaperLookup), typeof(RaccoonPlusHighEndTaperLookup)),
    };

    static Plus2FamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void EachFamilyFromTheConfigGivesItsOwnTaperLookupOverItsParents()
    {
        foreach (var f in Families)
        {
            var builder = Builder(f.Family);
            Assert.IsType(f.Builder, builder);
            var lookup = ((HIAInstrumentBuilder)builder).GetTaperLookup();
            Assert.IsType(f.Lookup, lookup);
            Assert.IsAssignableFrom(f.Parent, lookup);
        }
    }

    [Fact]
    public void FamilyLookupsServeTheReadyToAssistTapersFromTheTeslaAndHiaBases()
    {
        var lookup = ((HIAInstrumentBuilder)Builder(ProductFamily.UrialFlagship)).GetTaperLookup();

        foreach (var name in new[] { "PersonalAssistantReadyToAssistIndicator", "TuningAssistantReadyToAssistIndicator" })
        {
            var level = lookup.GetAdjustmentTaper(name + "LevelDynamic_InputReferred");
            Assert.Equal(19, level.Count);
            Assert.Equal(135.0, level[0]);
            Assert.Equal(45.0, level[18]);
            Assert.Equal(2, lookup.GetAdjustmentTaper(name + "Enabled").Count);
            // One frequency position only: the tone cannot be chosen.
            Assert.Equal(1, lookup.GetAdjustmentTaper(name + "Frequency").Count);
        }
    }
}
