/*
 * Checks how the engineering data factory picks its provider from HiaDataAccess.config in the SDK
 * configuration folder, and that each failure to build a service reaches the caller as an
 * EngineeringDataFactoryException with the cause as its inner exception. Both tests use the same
 * config file path, so each one deletes or rewrites the file before use, and the writing test
 * removes it in a finally block.
 */
using System;
using System.Data;
using System.IO;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;

public class EngineeringDataFactoryTests
{
    static readonly string ConfigFile;

    static EngineeringDataFactoryTests()
    {
        // The SDK strips "file:///" from the CodeBase (a Windows form), which leaves the path
        // relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        ConfigFile = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "HiaDataAccess.config");
    }

    static void WriteConfig(string provider)
    {
        // The provider value is concatenated into the XML without escaping; databaseType "Test"
        // pairs with the TestEngineering-prefixed keys written beside it.
        File.WriteAllText(ConfigFile,
            "<configuration><appSettings><add key=\"databaseType\" value=\"Test\" />" +
            "<add key=\"TestEngineeringProvider\" value=\"" + provider + "\" />" +
            "<add key=\"TestEngineeringAdditionalData\" value=\"x\" /></appSettings></configuration>");
    }

    [Fact]
    public void WithoutConfigTheDefaultSqliteProviderIsLookedForInTheSdkFolder()
    {
        // File.Delete does not throw when the file is absent, so this step also works on a clean
        // run.
        File.Delete(ConfigFile);
        var ex = Assert.Throws<EngineeringDataFactoryException>(() => new EngineeringDataFactory().Create("IEngineeringDataServices"));
        var missing = Assert.IsType<FileNotFoundException>(ex.InnerException);
        // Only the end of the path is checked, since the folder part depends on where the SDK
        // folder is found.
        Assert.EndsWith("Zenrovio.Hia.Engineering.Data.SQLite.dll", missing.FileName);
    }

    [Fact]
    public void ConfiguredProviderMustBeClassCommaAssembly()
    {
        try
        {
            WriteConfig("OnlyAClassName");
            var ex = Assert.Throws<EngineeringDataFactoryException>(() => new EngineeringDataFactory().Create("IModelFactoryData"));
            // A value with no comma is rejected as an ArgumentException rather than as a missing
            // file.
            Assert.IsType<ArgumentException>(ex.InnerException);

            // A failed build is not cached: the next call reads the config again.
            WriteConfig("Some.Resolver,Not.There");
            ex = Assert.Throws<EngineeringDataFactoryException>(() => new EngineeringDataFactory().Create("IModelFactoryData"));
            Assert.IsType<FileNotFoundException>(ex.InnerException);
        }
        finally
        {
            File.Delete(ConfigFile);
        }
    }
}
