/*
 * Writes a small product catalog to the SQLite file that the engineering data factory's default
 * connection opens. It then checks each query of the SQLite data services and model factory data
 * against rows chosen so that some match and some do not. The static constructor runs once before
 * any test, so every test reads the same file and none writes to it. Insert binds values in the
 * tables' column order. Rows turns a reader into pipe-joined strings of chosen columns, so whole
 * result sets compare as string arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Data.SQLite;

public class SQLiteEngineeringDataTests
{
    static SQLiteEngineeringDataTests()
    {
        // The SDK strips "file:///" from the CodeBase (a Windows form), which leaves the path
        // relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        // The file name the factory's default connection string reads.
        string file = Path.GetFullPath(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "ProductCatalogCache_Engineering.db"));
        // A file left by an earlier run is removed first, because the CREATE TABLE statements
        // below have no IF NOT EXISTS and would fail on existing tables; deleting a missing file
        // does not throw.
        File.Delete(file);
        using (var c = new SQLiteConnection("Data Source=" + file + ";Version=3"))
        {
            c.Open();
            // No table has keys or constraints, so each query's joins and filters alone decide
            // what matches.
            Exec(c, @"CREATE TABLE DSPPLATFORM (ID INTEGER, NAME TEXT, VERSION INTEGER);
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
CREATE TABLE DBVERSION (ID INTEGER, MAJORVERSION INTEGER, MINORVERSION INTEGER);");
            Insert(c, "DSPPLATFORM", 1, "Platform A", 3);
            Insert(c, "PLATFORMREVISION", 11, 1, "Rev 1", "1");
            Insert(c, "PLATFORMREVISION", 12, 1, "Rev 2", "2");
            // Firmware ID 5 carries version 2 and ID 6 version 1, so results show whether a query
            // matched on ID or on version.
            Insert(c, "FIRMWARE", 5, "Firmware 2", 2, 1);
            Insert(c, "FIRMWARE", 6, "Firmware 1", 1, 1);
            Insert(c, "FIRMWAREREVISION", 51, 5, "FW2 r7", "7");
            Insert(c, "FIRMWAREREVISION", 61, 6, "FW1 r1", "1");
            // Platform revision 12, version 2, runs firmware revision 51, and revision 11 runs 61,
            // so each platform revision version leads to one firmware.
            Insert(c, "PLATFORMFIRMWAREREVISION", 100, 12, 51);
            Insert(c, "PLATFORMFIRMWAREREVISION", 101, 11, 61);
            Insert(c, "MODELREVISION", 9, "Model 9");
            Insert(c, "MODELREVISION", 8, "Model 8");
            // Only firmware revision 51 has a configuration, pointing at model 9; model 8 has
            // none.
            Insert(c, "FIRMWARECONFIGURATION", 70, 51, 9);
            Insert(c, "MODELPARTTYPE", 1, "Receiver");
            Insert(c, "MODELPARTTYPE", 4, "Shell");
            // Part 200 is of type 4, Shell, and 201 of type 1, Receiver; package 300 has 200 as
            // its main part and lists both parts as items.
            Insert(c, "MODELPART", 200, "RIC", 4);
            Insert(c, "MODELPART", 201, "Receiver M", 1);
            Insert(c, "MODELPARTPACKAGE", 300, "RIC M", "RIC with M receiver", 200);
            Insert(c, "MODELPARTPACKAGEITEM", 300, 200);
            Insert(c, "MODELPARTPACKAGEITEM", 300, 201);
            Insert(c, "MODELMEASUREMENTTYPE", 2, "Frequency response");
            Insert(c, "MEASUREMENTUNIT", 3, "dB");
            Insert(c, "MODELMEASUREMENTSET", 400, "RIC M response", 2, 3, 1);
            Insert(c, "MODELPARTPACKAGEMEASURESETMAP", 1, 300, 400, 9);
            // Package 301 is mapped to revision 8 only, below the newest revision of the table.
            Insert(c, "MODELPARTPACKAGEMEASURESETMAP", 2, 301, 400, 8);
            // Key 2000 is inserted before 500, so the ascending order expected later is not
            // insertion order.
            Insert(c, "MODELMEASUREMENT", 1, 400, 2000.0, 12.5);
            Insert(c, "MODELMEASUREMENT", 2, 400, 500.0, 3.0);
            // Versions 1.0 and 2.4, so the version test can see which row is taken.
            Insert(c, "DBVERSION", 1, 1, 0);
            Insert(c, "DBVERSION", 2, 2, 4);
        }
    }

    static void Exec(SQLiteConnection c, string sql)
    {
        using (var cmd = new SQLiteCommand(sql, c)) cmd.ExecuteNonQuery();
    }

    static void Insert(SQLiteConnection c, string table, params object[] values)
    {
        var names = new List<string>();
        using (var cmd = new SQLiteCommand(c))
        {
            for (int i = 0; i < values.Length; i++)
            {
                names.Add("@v" + i);
                cmd.Parameters.AddWithValue("@v" + i, values[i]);
            }
            cmd.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(",", names) + ")";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Disposes the reader when done; invariant culture keeps 12.5 from being written with a comma,
    /// and a double such as 2000.0 prints as 2000.
    /// </summary>
    static List<string> Rows(IDataReader r, params int[] columns)
    {
        var rows = new List<string>();
        using (r)
        {
            while (r.Read())
            {
                var cells = new List<string>();
                foreach (int i in columns) cells.Add(Convert.ToString(r[i], System.Globalization.CultureInfo.InvariantCulture));
                rows.Add(string.Join("|", cells));
            }
        }
        return rows;
    }

    static IEngineeringDataServices Services()
    {
        return (IEngineeringDataServices)new EngineeringDataFactory().Create("IEngineeringDataServices");
    }

    [Fact]
    public void BrowsesPlatformFirmwareAndModelRevisionsThroughTheFactory()
    {
        IEngineeringDataServices data = Services();
        Assert.IsType<SQLiteEngineeringDataServicesData>(data);

        Assert.Equal(new[] { "1|Platform A|3" }, Rows(data.GetAllPlatforms(), 0, 1, 2));
        Assert.Equal(new[] { "11|Rev 1|1", "12|Rev 2|2" }, Rows(data.GetPlatformRevisions(1), 0, 1, 2));
        // Platform 1 with revision version 2 leads through link 100 and revision 51 to firmware 5;
        // firmware 6 runs only on revision 11.
        Assert.Equal(new[] { "5|Firmware 2|2" }, Rows(data.GetFirmwareByPlatform(1, "2"), 0, 1, 2));
        Assert.Equal(new[] { "51|FW2 r7|7" }, Rows(data.GetFirmwareRevisionsByPlatformFirmware(1, "2", 5), 0, 1, 2));
        // Firmware 5 at revision version 7 is revision 51, whose one configuration names model 9.
        Assert.Equal(new[] { "9|Model 9" }, Rows(data.GetModelRevisionsByFirmware(5, "7"), 0, 1));
        // Model 8 comes first although 9 was inserted first.
        Assert.Equal(new[] { "8|Model 8", "9|Model 9" }, Rows(data.GetAllModelRevisions(), 0, 1));
    }

    [Fact]
    public void ReadsPartPackagesAndTheirMeasurements()
    {
        IEngineeringDataServices data = Services();

        Assert.Equal(new[] { "300|RIC M|RIC with M receiver" }, Rows(data.GetPartPackagesByPart(200), 0, 1, 2));
        Assert.Equal(new[] { "200|RIC|4|Shell" }, Rows(data.GetMainPartForPartPackage(300), 0, 1, 2, 3));
        // Associated parts include main part 200 as well as 201, as the item table lists both.
        Assert.Equal(new[] { "200|RIC|4|Shell", "201|Receiver M|1|Receiver" }, Rows(data.GetAssociatedPartsForPartPackage(300), 0, 1, 2, 3));
        Assert.Equal(new[] { "400|RIC M response|2|3" }, Rows(data.GetMeasurementSetsForPartPackage(300, 9), 0, 1, 2, 3));
        // The only mapping row for package 300 names revision 9, so revision 8 finds nothing.
        Assert.Empty(Rows(data.GetMeasurementSetsForPartPackage(300, 8), 0));
        Assert.Equal(new[] { "500|2|3", "2000|1|12.5" }, Rows(data.GetMeasurementsForMeasurementSet(400), 0, 1, 2));
        // Only parts of the shell type are shell codes.
        Assert.Equal(new[] { "200|RIC" }, Rows(data.GetAllShellCodes(), 0, 1));
    }

    [Fact]
    public void VersionIsTheNewestRowAndValuesAreBoundNotSpliced()
    {
        IEngineeringDataServices data = Services();

        // Row 2 holds 2.4, which is taken over 1.0.
        DBVersion v = data.GetDatabaseVersion();
        Assert.Equal(2, v.Major);
        Assert.Equal(4, v.Minor);
        // Spliced into the query text, the quotes in this version would make the condition true
        // for every row; no rows back shows the value is compared as one literal string.
        Assert.Empty(Rows(data.GetFirmwareByPlatform(1, "2' OR '1'='1"), 0));
    }

    [Fact]
    public void ModelFactoryReadsAMeasurementSetAndUnknownInterfacesFail()
    {
        var model = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
        Assert.Equal(new[] { "500|3", "2000|12.5" }, Rows(model.GetModelMeasurementSet(400), 1, 2));

        // The resolver answers an unknown name with an empty string, and the factory throws
        // EngineeringDataFactoryException for the same name.
        Assert.Equal(string.Empty, new SQLiteClassNameResolver().Resolve("IUnknownData"));
        Assert.Throws<EngineeringDataFactoryException>(() => new EngineeringDataFactory().Create("IUnknownData"));
    }

    [Fact]
    public void AcousticSetsWithoutAModelRevisionComeFromTheNewestRevisionOfTheirPackages()
    {
        var model = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
        // Package 301 exists only in the mapping table, with one row to revision 8, so set 400
        // comes back with 8 in column 4.
        Assert.Equal(new[] { "400|8" }, Rows(model.GetModelMeasurementSets_AcousticUseCase(2, "7", 3, "2", 0, new[] { 301 }), 0, 4));
    }

    [Fact]
    public void PresetAcousticOptionsAreServedWithoutTheDatabase()
    {
        var model = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
        // No catalog table holds acoustic plumbing items, so these two come from data outside the
        // file.
        AcousticPlumbingItem[] items = model.GetAvailableAcousticPlumbingItems(1526, "5.01.11.04.00");

        Assert.Equal(new[] { 178, 179 }, Array.ConvertAll(items, i => i.Id));
        Assert.True(items[0].IsFittingDefault);
        Assert.Equal(AcousticPlumbingIconType.RICWithOcclusionPlug, items[1].Icon);
        Assert.Equal(AcousticPlumbingConnector.Adapter, items[1].Connector);
    }
}
