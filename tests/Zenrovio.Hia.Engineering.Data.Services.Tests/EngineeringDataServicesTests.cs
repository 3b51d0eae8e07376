/*
 * Builds a catalog file like the SQLite tests' one, with a third platform-firmware link and a
 * second package. It then drives EngineeringDataServices the way a user picks items: platform,
 * platform revision, firmware, firmware revision, model revision, shell and part packages. Each
 * choice is set on the services before the next list is asked for. Each list and config call
 * throws EngineeringException until the selections it reads are set. With part packages selected,
 * GetEngineeringConfig gives an acoustic model config, which needs a shell; with none it gives an
 * electrical one.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data.Services;
using Zenrovio.Hia.Engineering.Instrument;

public class EngineeringDataServicesTests
{
    static EngineeringDataServicesTests()
    {
        // The SDK strips "file:///" from the CodeBase, which leaves the path relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        // The product catalog cache that the factory's default SQLite provider opens.
        string file = Path.GetFullPath(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "ProductCatalogCache_Engineering.db"));
        // Removed first so the CREATE TABLE statements, which have no IF NOT EXISTS, run on an
        // empty file.
        File.Delete(file);
        using (var c = new SQLiteConnection("Data Source=" + file + ";Version=3"))
        {
            c.Open();
            // The whole script runs as one command. Link 102 puts firmware 1's revision on
            // platform revision 12 as well, and package 301 shares main part 200 with 300 but has
            // no items and no measurement mapping.
            using (var cmd = new SQLiteCommand(@"
CREATE TABLE DSPPLATFORM (ID INTEGER, NAME TEXT, VERSION INTEGER);
CREATE TABLE PLATFORMREVISION (ID INTEGER, PLATFORM INTEGER, NAME TEXT, VERSION TEXT);
CREATE TABLE FIRMWARE (ID INTEGER, NAME TEXT, VERSION INTEGER, PLATFORM INTEGER);
CREATE TABLE FIRMWAREREVISION (ID INTEGER, FIRMWARE INTEGER, NAME TEXT, VERSION TEXT);
CREATE TABLE PLATFORMFIRMWAREREVISION (ID INTEGER, PLATFORMREVISION INTEGER, FIRMWAREREVISION INTEGER);
CREATE TABLE MODELREVISION (ID INTEGER, NAME TEXT);
CREATE TABLE FIRMWARECONFIGURATION (ID INTEGER, FIRMWAREREVISION INTEGER, MODELREVISION INTEGER);
CREATE TABLE MODELPARTTYPE (ID INTEGER, NAME TEXT);
CREATE TABLE MODELPART (ID INTEGER, NAME TEXT, MODELPARTTYPE INTEGER);
CREATE TABLE MODELPARTPACKAGE (ID INTEGER, NAME TEXT, DESCRIPTION TEXT, PRIMARYMODELPART INTEGER);
CREATE TABLE MODELPARTPACKAGEITEM (MODELPARTPACKAGE INTEGER, PART INTEGER);
CREATE TABLE MODELMEASUREMENTTYPE (ID INTEGER, NAME TEXT);
CREATE TABLE MEASUREMENTUNIT (ID INTEGER, NAME TEXT);
CREATE TABLE MODELMEASUREMENTSET (ID INTEGER, NAME TEXT, MODELMEASUREMENTTYPE INTEGER, MEASUREMENTUNIT INTEGER, VERSION INTEGER);
CREATE TABLE MODELPARTPACKAGEMEASURESETMAP (ID INTEGER, MODELPARTPACKAGE INTEGER, MODELMEASUREMENTSET INTEGER, MODELREVISION INTEGER);
CREATE TABLE MODELMEASUREMENT (ID INTEGER, MODELMEASUREMENTSET INTEGER, KEY REAL, VALUE REAL);
INSERT INTO DSPPLATFORM VALUES (1, 'Platform A', 3);
INSERT INTO PLATFORMREVISION VALUES (11, 1, 'Rev 1', '1'), (12, 1, 'Rev 2', '2');
INSERT INTO FIRMWARE VALUES (5, 'Firmware 2', 2, 1), (6, 'Firmware 1', 1, 1);
INSERT INTO FIRMWAREREVISION VALUES (51, 5, 'FW2 r7', '7'), (61, 6, 'FW1 r1', '1');
-- Firmware 1 also runs on platform revision 2, whose version it does not carry.
INSERT INTO PLATFORMFIRMWAREREVISION VALUES (100, 12, 51), (101, 11, 61), (102, 12, 61);
INSERT INTO MODELREVISION VALUES (9, 'Model 9'), (8, 'Model 8');
INSERT INTO FIRMWARECONFIGURATION VALUES (70, 51, 9);
INSERT INTO MODELPARTTYPE VALUES (1, 'Receiver'), (4, 'Shell');
INSERT INTO MODELPART VALUES (200, 'RIC', 4), (201, 'Receiver M', 1);
INSERT INTO MODELPARTPACKAGE VALUES (300, 'RIC M', 'RIC with M receiver', 200), (301, 'RIC P', 'RIC with P receiver', 200);
INSERT INTO MODELPARTPACKAGEITEM VALUES (300, 200), (300, 201);
INSERT INTO MODELMEASUREMENTTYPE VALUES (2, 'Frequency response');
INSERT INTO MEASUREMENTUNIT VALUES (3, 'dB');
INSERT INTO MODELMEASUREMENTSET VALUES (400, 'RIC M response', 2, 3, 1);
INSERT INTO MODELPARTPACKAGEMEASURESETMAP VALUES (1, 300, 400, 9);
INSERT INTO MODELMEASUREMENT VALUES (1, 400, 2000.0, 12.5), (2, 400, 500.0, 3.0);", c))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>Selects platform A, its revision 2, firmware 2 and its revision 7, as a user picks them.</summary>
    private static EngineeringDataServices SelectFirmware()
    {
        var services = new EngineeringDataServices();
        // GetByKey picks by database ID: platform 1 and its revision 12, whose version is 2.
        services.Platform = services.GetPlatforms().GetByKey(1);
        services.PlatformRevision = services.GetPlatformRevisions().GetByKey(12);
        // Both firmwares run on revision 12, so Single relies on the version filter keeping only
        // firmware 5.
        services.Firmware = services.GetFirmwares().Single();
        services.FirmwareRevision = services.GetFirmwareRevisions().Single();
        return services;
    }

    [Fact]
    public void SelectionChainLeadsToAnAcousticInstrumentConfigWithItsPartPackageMeasurements()
    {
        EngineeringDataServices services = SelectFirmware();
        // Firmware revision 51's one configuration makes model 9 the only model revision.
        ModelRevision model = services.GetModelRevisions().Single();
        services.ModelRevision = model;
        // Part 200 is the only part of the shell type.
        services.Shell = services.GetShells().Single();
        DSPart ric = services.GetParts().GetByKey(200);
        // Packages 300 and 301 both have part 200 as main part; First is expected to be 300, the
        // one with items and measurements.
        PartPackage package = services.GetPartPackages(ric).First();
        services.PartPackages.Add(package);

        Assert.Equal("Model 9", model.Name);
        Assert.Equal("Shell", ric.PartType.Name);
        // Here the associated parts leave out the main part RIC, though the item table lists it
        // for package 300.
        Assert.Equal(new[] { "Receiver M" }, package.AssociatedParts.Select(p => p.Name));
        MeasurementSet response = package.MeasurementSets.Single();
        Assert.Equal(new[] { "Frequency response", "dB" }, new[] { response.Type.Name, response.Unit.Name });
        // Measurements come ordered by key, 500 before 2000, though 2000 was inserted first.
        Assert.Equal(new[] { 500, 2000 }, response.Measurements.Values.Select(m => m.Key));
        Assert.Equal(new[] { 3.0, 12.5 }, response.Measurements.Values.Select(m => m.Value));

        // Traced: platform version 3, platform revision 12's version 2, firmware 5's version 2 and
        // firmware revision 51's version 7.
        var config = Assert.IsType<EngineeringInstrumentConfigAcousticModel>(services.GetEngineeringConfig());
        // The config carries the platform's and firmware's versions, not their database IDs.
        Assert.Equal(new[] { 3, 2, 2, 7 }, new[] { config.FirmwareConfig.PlatformID, config.FirmwareConfig.PlatformVersion,
            config.FirmwareConfig.FirmwareID, config.FirmwareConfig.FirmwareDatabaseVersion });
        // The model revision, by contrast, is given by its database ID.
        Assert.Equal(9, config.ModelRevisionId);
        Assert.Equal(new[] { 300 }, config.ModelPartPackageIds.Cast<int>());
    }

    [Fact]
    public void ListsThrowUntilTheSelectionsTheyDependOnAreSet()
    {
        var services = new EngineeringDataServices();
        // Platform revisions need a platform.
        Assert.Throws<EngineeringException>(() => services.GetPlatformRevisions());
        services.Platform = services.GetPlatforms().Single();
        // With only a platform set, firmwares and the firmware config still throw.
        Assert.Throws<EngineeringException>(() => services.GetFirmwares());
        Assert.Throws<EngineeringException>(() => services.GetFirmwareConfig());

        services = SelectFirmware();
        // With firmware chosen but no model revision, no config can be built.
        Assert.Throws<EngineeringException>(() => services.GetEngineeringConfig());
        services.ModelRevision = services.GetModelRevisions().Single();
        // Part packages make it an acoustic model, which needs a shell.
        services.PartPackages.Add(new PartPackage(300, "RIC M"));
        Assert.Throws<EngineeringException>(() => services.GetEngineeringConfig());
        services.PartPackages.Clear();
        // With no packages the config is electrical and needs no shell.
        Assert.IsType<EngineeringInstrumentConfigElectricalModel>(services.GetEngineeringConfig());
    }

    [Fact]
    public void FirmwareListKeepsOnlyFirmwareOfThePlatformRevisionsVersion()
    {
        var services = new EngineeringDataServices();
        services.Platform = services.GetPlatforms().Single();
        services.PlatformRevision = services.GetPlatformRevisions().GetByKey(12);

        // Both firmwares run on revision 2, but only firmware version 2 matches its version "2".
        Assert.Equal(new[] { "Firmware 2" }, services.GetFirmwares().Select(f => f.Name));
    }

    [Fact]
    public void PartPackagesOfAllPartsAreListedOnceEachWithTheSelectedModelRevision()
    {
        EngineeringDataServices services = SelectFirmware();
        ModelRevision model = services.GetModelRevisions().Single();
        services.ModelRevision = model;

        // With no part given, packages of every part are listed; 300 reaches part 200 as main part
        // and as item, yet appears once.
        PartPackages packages = services.GetPartPackages();

        Assert.Equal(new[] { 300, 301 }, packages.Select(p => p.ID));
        // Each package holds the same model revision instance that was selected.
        Assert.All(packages, p => Assert.Same(model, p.ModelRevision));
        // A package without measurements for the revision has none; one without a revision cannot say.
        Assert.Empty(packages.GetByKey(301).MeasurementSets);
        // A package made outside the services has no model revision, and reading its measurement
        // sets throws.
        Assert.Throws<EngineeringException>(() => new PartPackage(300, "RIC M").MeasurementSets);
    }
}
