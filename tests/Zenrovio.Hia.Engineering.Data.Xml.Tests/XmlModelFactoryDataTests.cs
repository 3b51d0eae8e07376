/*
 * Checks the XML-backed model factory data against ModelRev9.xml, which the static constructor
 * builds as a DataSet and writes, with its schema, into the SDK configuration folder. The tests
 * read the response modifiers of one set through an IDataReader. They tell an unknown set, which
 * gives an empty reader, from an absent table, which gives null. They also check the default
 * device assignment lookup. Two tests never call Initialize, yet their queries return data, and
 * after Disconnect the next query reconnects by itself.
 */
using System;
using System.Data;
using System.IO;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data.Xml;

public class XmlModelFactoryDataTests
{
    static XmlModelFactoryDataTests()
    {
        // The SDK strips "file:///" from the CodeBase (a Windows form), which leaves the path
        // relative to the root on Linux.
        Directory.SetCurrentDirectory("/");

        // The store as a DataSet writes it: sets keyed on ID, their modifiers nested.
        var ds = new DataSet("ModelRev9");
        DataTable sets = ds.Tables.Add("RESPONSEMODIFIERSET");
        sets.Columns.Add("ID", typeof(int));
        sets.Columns.Add("NAME", typeof(string));
        sets.PrimaryKey = new[] { sets.Columns["ID"] };
        DataTable mods = ds.Tables.Add("RESPONSEMODIFIER");
        mods.Columns.Add("ID", typeof(int));
        mods.Columns.Add("RESPONSEMODIFIERSET", typeof(int));
        mods.Columns.Add("FREQUENCY", typeof(double));
        mods.Columns.Add("VALUE", typeof(double));
        // Nested makes WriteXml put each modifier element inside its set's element; the relation
        // joins the set ID to the modifier's RESPONSEMODIFIERSET column.
        ds.Relations.Add("RESPONSEMODIFIERSET_RESPONSEMODIFIER", sets.Columns["ID"], mods.Columns["RESPONSEMODIFIERSET"]).Nested = true;
        DataTable mda = ds.Tables.Add("MODELGROUPDEVICEASSIGNMENT");
        mda.Columns.Add("DEVICECONFIGURATIONID", typeof(int));
        mda.Columns.Add("MODELGROUPID", typeof(int));

        // Set 10 gets modifiers 1 and 2, and set 20 gets only modifier 3; the single-row read of
        // set 20 depends on this split.
        sets.Rows.Add(10, "Receiver");
        sets.Rows.Add(20, "Microphone");
        mods.Rows.Add(1, 10, 500.0, 3.5);
        mods.Rows.Add(2, 10, 1000.0, 4.5);
        mods.Rows.Add(3, 20, 2000.0, -1.25);
        // Device configuration 7 maps to model group 42 and configuration 8 to group 43.
        mda.Rows.Add(7, 42);
        mda.Rows.Add(8, 43);
        // WriteSchema keeps the column types in the file, and the GetInt32 and GetDouble reads
        // below rely on them.
        ds.WriteXml(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "ModelRev9.xml"), XmlWriteMode.WriteSchema);
    }

    [Fact]
    public void ReadsTheResponseModifiersOfOneSetFromTheXmlFile()
    {
        var data = new XMLModelFactoryData();
        data.Initialize("ignored");

        IDataReader r = data.GetModelMeasurementSet(20);
        Assert.True(r.Read());
        Assert.Equal(3, r.GetInt32(r.GetOrdinal("ID")));
        Assert.Equal(2000.0, r.GetDouble(r.GetOrdinal("FREQUENCY")));
        Assert.Equal(-1.25, r.GetDouble(r.GetOrdinal("VALUE")));
        Assert.False(r.Read());
    }

    [Fact]
    public void UnknownSetGivesAnEmptyReaderAndMissingTableGivesNull()
    {
        var data = new XMLModelFactoryData();

        IDataReader r = data.GetModelMeasurementSet(99);
        Assert.NotNull(r);
        Assert.False(r.Read());

        // The count of 2 matches the two set rows, 10 and 20, not the three modifier rows.
        IDataReader all = data.GetModelMeasurementSets(5);
        int n = 0;
        while (all.Read()) n++;
        Assert.Equal(2, n);
        Assert.Null(data.GetScalars(5));
    }

    [Fact]
    public void DeviceAssignmentRules()
    {
        var data = new XMLModelFactoryData();
        Assert.Equal(43, data.GetDefaultModelDeviceAssignmentForDeviceConfiguration(8));
        // Configuration 9 has no assignment row, so the lookup answers -1 instead of throwing.
        Assert.Equal(-1, data.GetDefaultModelDeviceAssignmentForDeviceConfiguration(9));
        // Two assignment rows are ambiguous.
        Assert.Equal(-1, data.GetDefaultModelDeviceAssignment(1, 1));

        // After Disconnect the next lookup reconnects on its own and still finds group 42 for
        // configuration 7.
        data.Disconnect();
        Assert.False(data.IsConnected);
        Assert.Equal(42, data.GetDefaultModelDeviceAssignmentForDeviceConfiguration(7));
        Assert.True(data.IsConnected);
    }
}
