/*
 * Runs host start-up steps on configuration files copied to the output folder. The programmer and
 * audiology instrument configs are first validated against schemas embedded in their loaders'
 * assemblies, then their factories are exercised. The catalogue test opens the product database
 * through its data-access class, and the BLE test discovers transceiver plug-in assemblies. Each
 * test first sets the current directory to the root, since the SDK's configuration paths resolve
 * from there under Mono.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BLEInterfaces;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using EngineeringSettings = Zenrovio.Hia.Engineering.SDKAppSettings;

namespace Zenrovio.Inspire.Host.Common.Tests
{
    // The start's steps that read the class maps, the product catalogue and the plug-ins that every host gets through
    // Zenrovio.Inspire.Host.Common, run on the files the build puts beside the host (this output folder gets the same ones).
    public partial class StartFilesTests
    {
        /// <summary>
        /// No ValidationEventHandler is set, so a schema error throws out of Read and fails the
        /// calling test.
        /// </summary>
        private static void ValidAgainst(string file, XmlSchema schema)
        {
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(schema);
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                // The loop body is empty: reading to the end is what makes the reader validate
                // every node.
                while (reader.Read())
                {
                }
            }
        }

        [Fact]
        public void ProgrammerConfigCreatesEachDriverAndItsDetectorAndTheStandInsFindNoProgrammer()
        {
            // Under Mono the SDK's configuration folder is the code base without "file:///", relative to the root.
            Directory.SetCurrentDirectory("/");
            ValidAgainst(Path.Combine(EngineeringSettings.EngineeringSDKConfigPath(), ProgrammerConfigLoader.ConfigFile),
                LateBoundConfigLoader.LocateEmbeddedSchema(typeof(ProgrammerConfigLoader).Assembly, ProgrammerConfigLoader.ConfigXsd));

            ProgrammerType[] types = ProgrammerFactory.GetSupportedProgrammerTypes();
            // Exactly nine types are expected, so a type added or removed in the factory fails
            // here before the per-type checks.
            Assert.Equal(9, types.Length);
            foreach (ProgrammerType type in types)
            {
                // Under Mono the HI-PRO driver stops at Windows' GetPrivateProfileString (kernel32) when it is made.
                if (type != ProgrammerType.HIPRO)
                {
                    // A newly made driver has no handle yet, and a handle built from "Type=" plus
                    // the type's name reports that same type back.
                    Assert.Null(ProgrammerFactory.Create(type).Handle);
                    Assert.Equal(type, ProgrammerHandleFactory.Create("Type=" + type).ProgrammerType);
                }

                if (type != ProgrammerType.Sharc2Programmer)
                {
                    Assert.NotNull(ProgrammerDetectorFactory.Create(type));
                }
            }

            // No driver the config names has a detector class for the Sharc2 programmer; detection skips that type.
            Assert.Throws<Zenrovio.Hia.Engineering.EngineeringException>(() => ProgrammerDetectorFactory.Create(ProgrammerType.Sharc2Programmer));
            // With no hardware attached, detection across the types returns nothing.
            Assert.Empty(ProgrammerDetector.Detect());
        }

        [Fact]
        public void AudiologyInstrumentConfigNamesABuilderForEachBuiltFamily()
        {
            Directory.SetCurrentDirectory("/");
            var loader = new AudiologyInstrumentConfigLoader();
            ValidAgainst(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
                LateBoundConfigLoader.LocateEmbeddedSchema(typeof(AudiologyInstrumentConfigLoader).Assembly, AudiologyInstrumentConfigLoader.CONFIG_XSD));

            XmlNodeList entries = loader.SelectConfigEntries(AudiologyInstrumentConfigLoader.CONFIG_GROUP, AudiologyInstrumentConfigLoader.CONFIG_ITEM, null);
            Assert.NotEmpty(entries);
            foreach (XmlElement entry in entries)
            {
                // The entry's key attribute is parsed as the integer passed to the builder
                // factory, and the builder it returns must be exactly the class the entry names.
                IInstrumentBuilder builder = AudiologyInstrumentBuilder.CreateInstrumentBuilder(int.Parse(entry.GetAttribute(AudiologyInstrumentConfigLoader.CONFIG_KEY)));
                Assert.Equal(entry.GetAttribute("Class"), builder.GetType().FullName);
            }

            Assert.True(AudiologyInstrumentBuilder.BuilderSupportsConfigForInstrumentCreation(new AudiologyInstrumentConfig { ProductFamilyID = (int)ProductFamily.LionFlagship }));
            Assert.False(AudiologyInstrumentBuilder.BuilderSupportsConfigForInstrumentCreation(new AudiologyInstrumentConfig { ProductFamilyID = (int)ProductFamily.Unknown }));
        }

        [Fact]
        public void TheAudiologyCatalogueOpensThroughItsDataAccessAndListsNoProducts()
        {
            Directory.SetCurrentDirectory("/");
            var products = (IProductSelectionData)ProductCatalogDatabaseAccess.Instance.CreateClass("IProductSelectionData");

            Assert.Equal("Zenrovio.Hia.Audiology.Data.SQLite", ProductCatalogDatabaseAccess.Instance.DataAccessAssembly.GetName().Name);
            // The open-market catalogue query succeeds, but the database shipped beside the host
            // holds no instruments.
            Assert.Empty(products.GetAllInstruments((int)Catalog.ZenrovioOpenMarket).Rows);
        }

        [Fact]
        public void TheBLETransceiverPlugInsAreFoundBesideTheHost()
        {
            Directory.SetCurrentDirectory("/");
            List<BLETransceiverFactory> factories = new BLETransceiverDiscovery().AvailableFactories(null);
            // Names are de-duplicated and sorted ordinally, so several factories from one assembly
            // count once and the compared order is fixed.
            Assert.Equal(new[] { "Zenrovio.BLE.NoahLinkWireless", "Zenrovio.BLE.NoahLinkWireless2", "Zenrovio.BLE.ZenvaTec" },
                factories.Select(f => f.GetType().Assembly.GetName().Name).Distinct().OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
