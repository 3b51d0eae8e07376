/*
 * Checks how AudiologyDataFactory turns a HiaDataAccess.config into provider objects, and how
 * AudiologyDataConfigLoader picks one interface row. WriteConfig writes the config into the SDK
 * config folder and recreates the ProductCatalogDatabaseAccess singleton so the new file is read.
 * Each factory test deletes that file and recreates the singleton again in finally, so later tests
 * see no config. The loader test works on its own temp file.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Xml.Schema;
using Xunit;
using Zenrovio.Framework.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Data.SQLite;

public class AudiologyDataTests
{
    /// <summary>
    /// Both factory tests write and delete this same file; xUnit runs the tests of one class one
    /// after another, so they do not collide.
    /// </summary>
    static readonly string ConfigFile;

    static AudiologyDataTests()
    {
        // The SDK strips "file:///" from the CodeBase (a Windows form), which leaves the path
        // relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        ConfigFile = Path.Combine(SDKAppSettings.ConfigPath, "HiaDataAccess.config");
    }

    static void WriteConfig(string provider)
    {
        // databaseType Test pairs with the TestAudiology keys. The {0} in the connection text is
        // where the SDK folder goes.
        File.WriteAllText(ConfigFile,
            "<configuration><appSettings><add key=\"databaseType\" value=\"Test\" />" +
            "<add key=\"TestAudiologyProvider\" value=\"" + provider + "\" />" +
            "<add key=\"TestAudiologyAdditionalData\" value=\"Data Source={0}catalog.db;Version=3\" /></appSettings></configuration>");
        // Recreated after every write, so the provider just written is the one the factory uses.
        ProductCatalogDatabaseAccess.RecreateSingletonInstance();
    }

    [Fact]
    public void FactoryBuildsTheConfiguredProviderObjectAndInitializesIt()
    {
        string catalog = Path.Combine(SDKAppSettings.ConfigPath, "catalog.db");
        try
        {
            // The provider value is a "type, assembly" pair naming the SQLite class resolver.
            WriteConfig("Zenrovio.Hia.Audiology.Data.SQLite.SQLiteClassNameResolver,Zenrovio.Hia.Audiology.Data.SQLite");
            var data = Assert.IsType<SQLiteProductSelectionData>(new AudiologyDataFactory().Create("IProductSelectionData"));
            // Each Create call returns a new object, not a shared one.
            Assert.NotSame(data, new AudiologyDataFactory().Create("IProductSelectionData"));

            // The configured connection data, with the SDK folder in its place, is what the provider opens.
            data.ReleaseConnection(data.EstablishConnection());
            // Opening and releasing one connection is enough to create catalog.db in the config
            // folder, which shows {0} was replaced by that folder.
            Assert.True(File.Exists(catalog));
        }
        finally
        {
            File.Delete(ConfigFile);
            File.Delete(catalog);
            // Restores the singleton without a config file, so no state leaks into the next test.
            ProductCatalogDatabaseAccess.RecreateSingletonInstance();
        }
    }

    [Fact]
    public void ProviderErrorsComeBackAsFactoryExceptions()
    {
        try
        {
            WriteConfig("Zenrovio.Hia.Audiology.Data.SQLite.SQLiteClassNameResolver,Zenrovio.Hia.Audiology.Data.SQLite");
            // The resolver knows no class for this interface.
            Assert.Throws<AudiologyDataFactoryException>(() => new AudiologyDataFactory().Create("INoSuchData"));

            WriteConfig("OnlyAClassName");
            // A provider value with no assembly part fails inside the factory. The factory wraps
            // the resulting ArgumentException instead of letting it through.
            var ex = Assert.Throws<AudiologyDataFactoryException>(() => new AudiologyDataFactory().Create("IProductSelectionData"));
            Assert.IsType<ArgumentException>(ex.InnerException);
        }
        finally
        {
            File.Delete(ConfigFile);
            ProductCatalogDatabaseAccess.RecreateSingletonInstance();
        }
    }

    [Fact]
    public void ConfigLoaderKeepsTheAdditionalDataOfTheSelectedEntryOnly()
    {
        // A unique name per run keeps parallel or leftover runs from sharing the file.
        string file = Path.Combine(Path.GetTempPath(), "AudiologyData_" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file,
            "<AudiologyInterfaces>" +
            "<InterfaceRow Name=\"IProductSelectionData\" OSName=\"Linux\" Assembly=\"Catalog.dll\" Class=\"Catalog.Data\" AdditionalData=\"Data Source=a.db\" />" +
            "<InterfaceRow Name=\"IRecommendData\" OSName=\"Linux\" Assembly=\"Recommend.dll\" Class=\"Recommend.Data\" />" +
            "</AudiologyInterfaces>");
        try
        {
            var loader = new AudiologyDataConfigLoader(file, new XmlSchema());
            var keys = new NameValueCollection { { AudiologyDataConfigLoader.CONFIG_INTERFACENAME, "IProductSelectionData" } };
            // Picks the row whose Name attribute equals the key value.
            loader.SelectConfigEntry(AudiologyDataConfigLoader.CONFIG_ROOT_NAME, AudiologyDataConfigLoader.CONFIG_INTERFACE_ROW, keys);
            Assert.Equal("Data Source=a.db", loader.SelectedAdditionalData);
            Assert.Equal("Catalog.Data", loader.SelectedClassName);

            keys[AudiologyDataConfigLoader.CONFIG_INTERFACENAME] = "IRecommendData";
            loader.SelectConfigEntry(AudiologyDataConfigLoader.CONFIG_ROOT_NAME, AudiologyDataConfigLoader.CONFIG_INTERFACE_ROW, keys);
            // The second row has no AdditionalData attribute, and the loader reports an empty
            // string rather than keeping the previous row's "Data Source=a.db".
            Assert.Equal(string.Empty, loader.SelectedAdditionalData);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
