/*
 * Builds a small product catalog in a SQLite file in the temp folder once, in the static
 * constructor, then opens the program's SQLite data classes over that file and checks their
 * lookups: product line by instrument and slope, catalog items by life cycle and order type,
 * cached catalog editions, database version, part numbers, repair modifications and design group
 * checks. Exec and Insert run parameterized statements, each on its own connection, and Open<T>
 * creates a data class and initializes it with the shared connection string.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Data.Sql;
using Zenrovio.Hia.Audiology.Data.SQLite;
using Zenrovio.Hia.Audiology.Definition;

// The SQL classes read a product catalog the test builds in a SQLite file, through the program's
// SQLite data classes, which hand them their SQLite factory.
public class SqlAudiologyDataTests
{
    /// <summary>
    /// The same file serves every test; the static constructor deletes it first, so each run starts
    /// from an empty database rather than rows left by an earlier run.
    /// </summary>
    static readonly string Catalog = "Data Source=" + Path.Combine(Path.GetTempPath(), "AudiologyDataSqlTests.db3") + ";Version=3";

    static SqlAudiologyDataTests()
    {
        // The SQLite factory reads the config path, which SDKAppSettings takes from the code base ("file:///" cut off,
        // relative to "/" under Mono).
        Directory.SetCurrentDirectory("/");
        File.Delete(Path.Combine(Path.GetTempPath(), "AudiologyDataSqlTests.db3"));
        // With no values, Exec runs the whole multi-statement script as one command.
        Exec(@"CREATE TABLE HEARINGINSTRUMENT (ID INT, PRODUCTFAMILY INT, STYLE INT, PEAKOUTPUT INT, GAIN INT, SLOPE TEXT);
CREATE TABLE DESIGN (ID INT, DESIGNGROUP INT, HEARINGINSTRUMENT INT);
CREATE TABLE DESIGNGROUP (ID INT, NAME TEXT);
CREATE TABLE AUDIOLOGYINSTRUMENT (ID INT, DESIGN INT, CIRCUITFEATUREPACKAGE INT);
CREATE TABLE ENGINEERINGINSTRUMENT (ID INT);
CREATE TABLE AUDIOLOGYENGINEERINGMAP (AUDIOLOGYINSTRUMENT INT, ENGINEERINGINSTRUMENT INT);
CREATE TABLE AUDIOLOGYINSTRUMENTCATALOGMAP (AUDIOLOGYINSTRUMENT INT, CATALOGEDITION INT);
CREATE TABLE CATALOGITEM (ID INT, HEARINGINSTRUMENT INT, PRODUCTLINE INT, LIFECYCLE INT);
CREATE TABLE PRODUCTLINEINCLUDE (ID INT, CATALOGEDITION INT);
CREATE TABLE LIFECYCLE (ID INT);
CREATE TABLE LIFECYCLESTART (LIFECYCLE INT, LIFECYCLECATEGORY INT, STARTDATE TEXT);
CREATE TABLE LIFECYCLECATEGORYORDERTYPEMAP (LIFECYCLECATEGORY INT, ORDERTYPE INT);
CREATE TABLE DBVERSION (ID INT, MAJORVERSION INT, MINORVERSION INT);
CREATE TABLE PARTNUMBERMAP (CATALOGITEM INT, PRODUCTOPTION INT, DESIGNGROUP INT, PARTNUMBER TEXT);");
        // Three instruments of one family, style and matrix that differ only in their slope.
        Insert("HEARINGINSTRUMENT", 1, 40, 3, 110, 50, DBNull.Value);
        // The slope column is the only difference between instruments 1 to 3: NULL, "H" and a
        // value holding a double quote.
        Insert("HEARINGINSTRUMENT", 2, 40, 3, 110, 50, "H");
        Insert("HEARINGINSTRUMENT", 3, 40, 3, 110, 50, "5\"x");
        Insert("DESIGNGROUP", 5, "Group 5");
        Insert("ENGINEERINGINSTRUMENT", 31);
        for (int i = 1; i <= 3; i++)
        {
            Insert("DESIGN", 10 + i, 5, i);
            Insert("AUDIOLOGYINSTRUMENT", 20 + i, 10 + i, 9);
            Insert("AUDIOLOGYENGINEERINGMAP", 20 + i, 31);
            Insert("AUDIOLOGYINSTRUMENTCATALOGMAP", 20 + i, 2);
            Insert("CATALOGITEM", 40 + i, i, 6 + i, 61);
            Insert("PRODUCTLINEINCLUDE", 6 + i, 2);
        }
        Insert("LIFECYCLE", 61);
        // Life cycle 61, shared by items 41 to 43, starts category 1 on 2020-01-01, and category 1
        // serves order type 1 only.
        Insert("LIFECYCLESTART", 61, 1, "2020-01-01T00:00:00.0000000");
        Insert("LIFECYCLECATEGORYORDERTYPEMAP", 1, 1);
        for (int i = 101; i <= 105; i++) Insert("PRODUCTLINEINCLUDE", i, 3);
        Insert("DBVERSION", 1, 1, 0);
        // Two version rows, so the version test can tell that the newest row (2.4) is returned.
        Insert("DBVERSION", 2, 2, 4);
        // Design group 6 holds a design but no instrument of package 9; case color 70 of item 42 has a part number.
        Insert("DESIGN", 14, 6, 1);
        Insert("PARTNUMBERMAP", 42, 70, 5, "PN-42");
    }

    static void Exec(string sql, params object[] values)
    {
        using (var c = new SQLiteConnection(Catalog))
        using (var cmd = new SQLiteCommand(sql, c))
        {
            c.Open();
            // Each value becomes @v0, @v1 and so on, the names Insert writes into its statement.
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@v" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }

    static void Insert(string table, params object[] values)
    {
        // Only the table name is spliced in; values travel as parameters, so the quote in "5\"x"
        // is stored as it is. For example, Insert("DBVERSION", 1, 1, 0) runs "INSERT INTO
        // DBVERSION VALUES (@v0,@v1,@v2)".
        Exec("INSERT INTO " + table + " VALUES (" + string.Join(",", values.Select((v, i) => "@v" + i)) + ")", values);
    }

    static T Open<T>() where T : SqlGenericDataBase, new()
    {
        var data = new T();
        data.Initialize(Catalog);
        return data;
    }

    static LookupDataForProductLineID Lookup(int catalog, string slope)
    {
        // Only the catalog edition and slope vary; the other numbers match the seeded family 40,
        // package 9, group 5, style 3 and matrix 110/50.
        return new LookupDataForProductLineID(catalog, 40, 9, 5, 3, 110, 50, slope);
    }

    [Fact]
    public void FindsTheProductLineOfTheInstrumentTheCallerDescribes()
    {
        IProductSelectionData data = Open<SQLiteProductSelectionData>();

        Assert.Equal(8, data.GetProductLineID(Lookup(2, "H")));
        // Another catalog edition holds no such instrument.
        Assert.Equal(-1, data.GetProductLineID(Lookup(4, "H")));
    }

    [Fact]
    public void SlopeMatchesExactlyAndNoSlopeMatchesAnInstrumentStoredWithout()
    {
        IProductSelectionData data = Open<SQLiteProductSelectionData>();

        Assert.Equal(7, data.GetProductLineID(Lookup(2, null)));
        Assert.Equal(7, data.GetProductLineID(Lookup(2, "")));
        // A quote in the slope stays part of the value compared.
        Assert.Equal(9, data.GetProductLineID(Lookup(2, "5\"x")));
        // No instrument is stored with slope "L".
        Assert.Equal(-1, data.GetProductLineID(Lookup(2, "L")));
    }

    [Fact]
    public void CatalogItemIsOfferedByTheLifeCycleInForceOnTheDate()
    {
        IAudiologyCatalogItemData data = Open<SQLiteAudiologyCatalogItemData>();
        Func<string, DateTime, int, int[]> items = (slope, date, orderType) =>
            data.GetCatalogItem(8, 40, 3, 110, 50, slope, date, orderType).Tables["CatalogItem"].Rows
                .Cast<DataRow>().Select(r => Convert.ToInt32(r["CatalogItemID"])).ToArray();

        Assert.Equal(new[] { 42 }, items("H", new DateTime(2021, 1, 1), 1));
        // The category started in 2020 serves order type 1 only.
        Assert.Empty(items("H", new DateTime(2021, 1, 1), 2));
        // Before any category starts, the item is offered to every order type.
        Assert.Equal(new[] { 42 }, items("H", new DateTime(2019, 1, 1), 2));
        Assert.Empty(items(null, new DateTime(2021, 1, 1), 1));
    }

    [Fact]
    public void CatalogEditionsOfTheFourMostRecentlyUsedProductLinesAreKept()
    {
        IAudiologyGeneralData data = Open<SQLiteAudiologyGeneralData>();
        // These four reads fill the cache with edition 3; the update below then changes only the
        // database.
        for (int i = 101; i <= 104; i++) Assert.Equal(3, data.GetCatalogEditionFromProductLineInclude(i));
        Exec("UPDATE PRODUCTLINEINCLUDE SET CATALOGEDITION = @v0 WHERE ID IN (101, 102)", 6);

        // Reading 101 again makes 102 the least recently used, so the fifth line pushes out 102.
        Assert.Equal(3, data.GetCatalogEditionFromProductLineInclude(101));
        Assert.Equal(3, data.GetCatalogEditionFromProductLineInclude(105));
        // 101 is still cached, so it keeps the old edition 3 although the database now says 6.
        Assert.Equal(3, data.GetCatalogEditionFromProductLineInclude(101));
        // 102 was pushed out, so it is read again from the database and gives the updated 6.
        Assert.Equal(6, data.GetCatalogEditionFromProductLineInclude(102));
        // An unknown product line has edition 0.
        Assert.Equal(0, data.GetCatalogEditionFromProductLineInclude(999));
    }

    [Fact]
    public void VersionIsTheNewestRowAndAFailedQueryIsADataReaderException()
    {
        DBVersion version = Open<SQLiteAudiologyGeneralData>().GetDatabaseVersion();
        Assert.Equal(2, version.Major);
        Assert.Equal(4, version.Minor);

        // Opening a missing file gives a new, empty database with no DBVERSION table, so the
        // version query fails.
        string empty = Path.Combine(Path.GetTempPath(), "AudiologyDataSqlTests.empty.db3");
        File.Delete(empty);
        var data = new SQLiteAudiologyGeneralData();
        data.Initialize("Data Source=" + empty + ";Version=3");
        Assert.Throws<DataReaderException>(() => data.GetDatabaseVersion());
    }

    [Fact]
    public void PartNumberIsEmptyWhenNoRowMatchesTheCaseColor()
    {
        var data = Open<SQLiteAudiologyOptionSelectionData>();
        // This config matches design group 5, package 9 and instrument 2's slope "H", whose
        // catalog item is 42.
        var config = new AudiologyInstrumentConfig((ProductFamily)40, (Style)3, new Matrix(110, 50, "H"), 5, 9, FitDepth.Aperture, 8);

        Assert.Equal("PN-42", data.GetPartNumber(config, 70));
        Assert.Equal(string.Empty, data.GetPartNumber(config, 71));
    }

    [Fact]
    public void StyleRepairModificationsAreTheProductsMappedToFamiliesOfTheCatalogEdition()
    {
        // These tables are created here because only this test reads them.
        Exec(@"CREATE TABLE CATALOGEDITION (ID INT); CREATE TABLE PRODUCTFAMILY (ID INT);
CREATE TABLE RECOMMENDPRODUCTFAMILYMAP (PRODUCTFAMILY INT, RECOMMENDPRODUCT INT); CREATE TABLE RECOMMENDPRODUCT (ID INT, NAME TEXT, VALUE INT);");
        Insert("CATALOGEDITION", 2);
        Insert("PRODUCTFAMILY", 40);
        Insert("RECOMMENDPRODUCTFAMILYMAP", 40, 90);
        Insert("RECOMMENDPRODUCT", 90, "Mapped", 1);
        // Product 91 is mapped to no family, so the reader must return only product 90.
        Insert("RECOMMENDPRODUCT", 91, "Unmapped", 2);
        IRepairSelectionData data = Open<SQLiteRepairSelectionData>();

        using (IDataReader reader = data.GetStyleRepairModifications(2))
        {
            Assert.True(reader.Read());
            Assert.Equal(90, Convert.ToInt32(reader["ID"]));
            Assert.False(reader.Read());
        }
    }

    [Fact]
    public void PackageMustBelongToTheDesignGroupItIsBuiltIn()
    {
        var data = Open<SQLiteLassen1InstrumentBuilderData>();

        // Group 5 holds designs 11 to 13, whose audiology instruments use package 9, so the empty
        // string means no error.
        Assert.Equal(string.Empty, data.GetInstrumentConfigError(new AudiologyInstrumentConfig { DesignGroupID = 5, CircuitFeaturePackageID = 9 }));
        // Package 9 exists only in design group 5.
        Assert.Equal("The CircuitFeatureID was not part of this design group: 9",
            data.GetInstrumentConfigError(new AudiologyInstrumentConfig { DesignGroupID = 6, CircuitFeaturePackageID = 9 }));
    }
}
