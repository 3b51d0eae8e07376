/*
 * Builds a small SQLite product catalog cache in the SDK config folder once per test class and
 * checks what the general-data and Xano option classes read from it. The static constructor
 * creates the file through Exec, and Rows flattens the returned tables so they can be compared as
 * string arrays. The general-data test reads the version and edition rows. The Xano tests read
 * option templates, relationships and sorted option lists. The last test uses a separate
 * older-schema file and a missing one. Every test reads the same cache file, so its assertions
 * rely on the exact rows seeded here.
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
using Zenrovio.Hia.Audiology.Data.SQLite;

// With no HiaDataAccess.config the data factories load this part from the config folder and read
// the product catalog cache file there; the test builds that file.
public class SQLiteAudiologyDataTests
{
    /// <summary>
    /// Absolute path of the cache file, fixed when the class loads so every test points at the same
    /// file.
    /// </summary>
    static readonly string CacheFile;

    /// <summary>
    /// Runs once, before any test in the class, after the current folder is set to "/" so the
    /// config path resolves.
    /// </summary>
    static SQLiteAudiologyDataTests()
    {
        // The SDK strips "file:///" from the CodeBase (a Windows form), which leaves the path
        // relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        // GetFullPath turns the config path into an absolute one under "/", which puts the file in
        // the folder the factories read.
        CacheFile = Path.GetFullPath(Path.Combine(SDKAppSettings.ConfigPath, "ProductCatalogCache_Audiology.db"));
        // Deleting first matters: the CREATE TABLE statements below would fail on a file that
        // already holds these tables from an earlier run.
        File.Delete(CacheFile);
        // DBVERSION gets two rows, and the test expects major 3 and minor 7, the values of the
        // second row. Option 102's code 'O''X' uses SQL's doubled quote, so it is stored as O'X.
        // Relationship 1 has a NULL ear side on purpose, for the both-sides case.
        Exec(CacheFile, @"CREATE TABLE DBVERSION (ID INT, MAJORVERSION INT, MINORVERSION INT);
CREATE TABLE PRODUCTLINEINCLUDE (ID INT, CATALOGEDITION INT);
CREATE TABLE OPTION_GROUP_CATEGORY (ID INT, SORT_ORDER INT, STRING_TRANSLATION_KEY TEXT);
CREATE TABLE OPTION_GROUP (ID INT, OPTION_GROUP_CATEGORY_ID INT, NAME TEXT, STRING_TRANSLATION_KEY TEXT, SORT_ORDER INT,
  ALLOW_MULTIPLE_OPTION_SELECTION INT, REQUIRE_OPTION_SELECTION INT, LABEL_OPTION_LOCATION_ENUM_FLAGS INT);
CREATE TABLE OPTION (ID INT, OPTION_GROUP_ID INT, CODE TEXT, NAME TEXT, STRING_TRANSLATION_KEY TEXT);
CREATE TABLE OPTION_TEMPLATE (ID INT, EAR_SIDE_ID INT, MIN_OPTION_SELECTIONS INT, MAX_OPTION_SELECTIONS INT);
CREATE TABLE OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT (OPTION_TEMPLATE_ID INT, AID_STORAGE_HEARING_AID_CONFIGURATION_ID INT);
CREATE TABLE OPTION_TEMPLATE_CATALOG_ASSIGNMENT (OPTION_TEMPLATE_ID INT, AID_STORAGE_CATALOG_ID INT);
CREATE TABLE OPTION_TEMPLATE_ASSIGNED_OPTION (OPTION_TEMPLATE_ID INT, OPTION_ID INT, DEFAULT_VALUE INT);
CREATE TABLE OPTION_RELATIONSHIP_TYPE (ID INT, PERMANENT_ID INT);
CREATE TABLE OPTION_RELATIONSHIP (ID INT, OPTION_RELATIONSHIP_TYPE_ID INT, SOURCE_OPTION_ID INT, TARGET_OPTION_ID INT, EAR_SIDE_ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE (ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE_ASSIGNMENT (OPTION_RELATIONSHIP_ID INT, OPTION_RELATIONSHIP_TEMPLATE_ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT (OPTION_RELATIONSHIP_TEMPLATE_ID INT, AID_STORAGE_HEARING_AID_CONFIGURATION_ID INT);
INSERT INTO DBVERSION VALUES (1, 1, 0), (2, 3, 7);
INSERT INTO PRODUCTLINEINCLUDE VALUES (7, 2), (8, 5);
INSERT INTO OPTION_GROUP_CATEGORY VALUES (1, 2, 'cat');
INSERT INTO OPTION_GROUP VALUES (10, 1, 'Color', 'color', 1, 0, 1, 4), (11, 1, 'Extras', 'extras', 2, 1, 0, 8);
INSERT INTO OPTION VALUES (100, 10, 'BLK', 'Black', 'k'), (101, 10, 'BEI', 'Beige', 'b'), (102, 11, 'O''X', 'Extra', 'x');
-- Template 50 is for the left ear (1) of configuration 7 in catalog 3.
INSERT INTO OPTION_TEMPLATE VALUES (50, 1, 1, 1);
INSERT INTO OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT VALUES (50, 7);
INSERT INTO OPTION_TEMPLATE_CATALOG_ASSIGNMENT VALUES (50, 3);
INSERT INTO OPTION_TEMPLATE_ASSIGNED_OPTION VALUES (50, 100, 1), (50, 101, 0), (50, 102, 0);
INSERT INTO OPTION_RELATIONSHIP_TYPE VALUES (1, 4);
INSERT INTO OPTION_RELATIONSHIP VALUES (1, 1, 100, 102, NULL);
INSERT INTO OPTION_RELATIONSHIP_TEMPLATE VALUES (60);
INSERT INTO OPTION_RELATIONSHIP_TEMPLATE_ASSIGNMENT VALUES (1, 60);
INSERT INTO OPTION_RELATIONSHIP_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT VALUES (60, 7);");
    }

    /// <summary>
    /// Each call opens its own connection and disposes it together with the command, so the file is
    /// closed again before the data classes open it. The whole script runs through a single
    /// ExecuteNonQuery.
    /// </summary>
    static void Exec(string file, string sql)
    {
        using (var c = new SQLiteConnection("Data Source=" + file + ";Version=3"))
        using (var cmd = new SQLiteCommand(sql, c))
        {
            // Without FailIfMissing in the connection string, opening creates the file when it
            // does not exist yet.
            c.Open();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Joins the named columns of each row with '|', in table order. For example, OptionID 100 and
    /// SideDefaultAppliesTo 2 become "100|2". Convert.ToString turns a DBNull cell into an empty
    /// string.
    /// </summary>
    static string[] Rows(DataTable table, params string[] columns)
    {
        return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c])))).ToArray();
    }

    [Fact]
    public void FactoryReadsTheProductCatalogCacheInTheConfigFolder()
    {
        // The factory resolves the object by interface name, and the type-name check shows that
        // the SQLite general-data class stands behind it.
        var data = (IAudiologyGeneralData)new AudiologyDataFactory().Create("IAudiologyGeneralData");
        Assert.Equal("SQLiteAudiologyGeneralData", data.GetType().Name);

        DBVersion version = data.GetDatabaseVersion();
        Assert.Equal(3, version.Major);
        Assert.Equal(7, version.Minor);
        Assert.Equal(5, data.GetCatalogEditionFromProductLineInclude(8));
    }

    [Fact]
    public void XanoOptionsOfAConfigurationSwapTheEarSideAndKeepTheTableOrder()
    {
        // Created through the Xano factory by interface name, reading the same cache file.
        var data = (IXanoOptionSelectionData)new XanoDataFactory().Create("IXanoOptionSelectionData");
        // Catalog 3 and configuration 7 reach template 50 through its two assignment tables.
        DataSet ds = data.GetOptionSelectionData(3, 7);

        // The table names are compared as a sequence, so their order is part of the contract.
        Assert.Equal(new[] { "Defaults", "OptionsAvailable", "Relationships", "SelectionLimits" }, ds.Tables.Cast<DataTable>().Select(t => t.TableName));
        // A template for ear side 1 applies to side 2 of the program, and the reverse.
        Assert.Equal(new[] { "100|2" }, Rows(ds.Tables["Defaults"], "OptionID", "SideDefaultAppliesTo"));
        // The rows come back in code order (BEI, BLK, O'X), not in insert order (BLK first). The
        // 0/1 ALLOW_MULTIPLE_OPTION_SELECTION column becomes N or Y, so only O'X, in group 11,
        // shows Y.
        Assert.Equal(new[] { "BEI|2|N", "BLK|2|N", "O'X|2|Y" }, Rows(ds.Tables["OptionsAvailable"], "OptionAbbreviation", "OptionSide", "GroupAllowMultipleSelection"));
        // A relationship without an ear side applies to both (3).
        Assert.Equal(new[] { "4|100|102|N|Y|3" }, Rows(ds.Tables["Relationships"], "OptionRelationshipType", "OptionID1", "OptionID2", "GroupMultiSelect1", "GroupMultiSelect2", "SideRelationshipAppliesTo"));
        // Distinct lets the check pass whether a group shows up once or once per option. Both
        // groups get 1 and 1 from template 50's MIN and MAX columns.
        Assert.Equal(new[] { "10|1|1", "11|1|1" }, Rows(ds.Tables["SelectionLimits"], "OptionGroupID", "GroupMinSelectable", "GroupMaxSelectable").Distinct());

        // Another catalog holds no template for the configuration.
        ds = data.GetOptionSelectionData(4, 7);
        // Both tables are still present, only empty; indexing a missing table would return null
        // and fail here.
        Assert.Empty(ds.Tables["Defaults"].Rows);
        Assert.Empty(ds.Tables["OptionsAvailable"].Rows);
    }

    [Fact]
    public void SortedOptionListComesInStorageOrderAndTakesQuotedCodes()
    {
        var data = (IXanoOptionSelectionData)new XanoDataFactory().Create("IXanoOptionSelectionData");

        // A doubled quote inside quotes is one quote of the code; unknown codes are dropped.
        Assert.Equal(new[] { "BEI", "BLK", "O'X" }, Rows(data.SortListOfOptions("'O''X', BLK,BEI,NONE"), "OptionAbbreviation"));
        // The codes are bound as values, never spliced into the query.
        Assert.Empty(data.SortListOfOptions("'BLK'') OR (''1''=''1'").Rows);
        // An empty list gives an empty table, not an error.
        Assert.Empty(data.SortListOfOptions("").Rows);
    }

    [Fact]
    public void SelectionLimitsAreLeftOutOfADatabaseWithoutThemAndAMissingFileFails()
    {
        // This second file lives in the temp folder. Its OPTION_TEMPLATE has no MIN/MAX selection
        // columns, and deleting it first keeps a rerun's CREATE TABLE from failing.
        string older = Path.Combine(Path.GetTempPath(), "XanoWithoutLimits.db");
        File.Delete(older);
        Exec(older, @"CREATE TABLE OPTION_TEMPLATE (ID INT, EAR_SIDE_ID INT);
CREATE TABLE OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT (OPTION_TEMPLATE_ID INT, AID_STORAGE_HEARING_AID_CONFIGURATION_ID INT);
CREATE TABLE OPTION_TEMPLATE_CATALOG_ASSIGNMENT (OPTION_TEMPLATE_ID INT, AID_STORAGE_CATALOG_ID INT);
CREATE TABLE OPTION_TEMPLATE_ASSIGNED_OPTION (OPTION_TEMPLATE_ID INT, OPTION_ID INT, DEFAULT_VALUE INT);
CREATE TABLE OPTION (ID INT, OPTION_GROUP_ID INT, CODE TEXT, NAME TEXT, STRING_TRANSLATION_KEY TEXT);
CREATE TABLE OPTION_GROUP (ID INT, OPTION_GROUP_CATEGORY_ID INT, NAME TEXT, STRING_TRANSLATION_KEY TEXT, SORT_ORDER INT,
  ALLOW_MULTIPLE_OPTION_SELECTION INT, REQUIRE_OPTION_SELECTION INT, LABEL_OPTION_LOCATION_ENUM_FLAGS INT);
CREATE TABLE OPTION_GROUP_CATEGORY (ID INT, SORT_ORDER INT, STRING_TRANSLATION_KEY TEXT);
CREATE TABLE OPTION_RELATIONSHIP_TYPE (ID INT, PERMANENT_ID INT);
CREATE TABLE OPTION_RELATIONSHIP (ID INT, OPTION_RELATIONSHIP_TYPE_ID INT, SOURCE_OPTION_ID INT, TARGET_OPTION_ID INT, EAR_SIDE_ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE (ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE_ASSIGNMENT (OPTION_RELATIONSHIP_ID INT, OPTION_RELATIONSHIP_TEMPLATE_ID INT);
CREATE TABLE OPTION_RELATIONSHIP_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT (OPTION_RELATIONSHIP_TEMPLATE_ID INT, AID_STORAGE_HEARING_AID_CONFIGURATION_ID INT);");
        // Built directly rather than through the factory, so it reads the file named in
        // Initialize.
        var data = new SQLiteXanoOptionSelectionData();
        data.Initialize("Data Source=" + older + ";Version=3");
        // Three tables instead of four: the selection limits table is the one left out when the
        // columns are absent.
        Assert.Equal(3, data.GetOptionSelectionData(3, 7).Tables.Count);

        // The factory's own connection text puts the file in the config folder, and a missing one is not created.
        var missing = new SQLiteAudiologyGeneralData();
        // {0} is the slot the data class fills with the config folder, as in the factory's own
        // connection text. FailIfMissing makes opening a missing file an error instead of creating
        // it.
        missing.Initialize("Data Source={0}NoSuchCatalog.db;Version=3;FailIfMissing=True;");
        // The failure shows up at the first query as a DataReaderException, not at Initialize.
        Assert.Throws<DataReaderException>(() => missing.GetDatabaseVersion());
        // Confirms the failed open left no empty file behind in the config folder.
        Assert.False(File.Exists(Path.Combine(SDKAppSettings.ConfigPath, "NoSuchCatalog.db")));
    }
}
