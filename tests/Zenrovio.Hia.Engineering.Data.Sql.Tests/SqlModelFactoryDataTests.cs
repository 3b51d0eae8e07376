using System;
using Xunit;
using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data.Sql;

// No SQL Server is reachable here: only what the SQL classes answer without a database is tested.
public class SqlModelFactoryDataTests
{
    class NoServerModelFactoryData : SqlModelFactoryData
    {
        public override IDatabaseFactory GetDatabaseFactory(string connectionData)
        {
            throw new InvalidOperationException("no database server");
        }
    }

    [Fact]
    public void PresetAcousticOptionsAreServedWithoutTheDatabase()
    {
        AcousticPlumbingItem[] items = new NoServerModelFactoryData().GetAvailableAcousticPlumbingItems(1526, "5.01.11.04.00");

        Assert.Equal(new[] { 178, 179 }, Array.ConvertAll(items, i => i.Id));
        Assert.Equal(AcousticPlumbingIconType.RIC, items[0].Icon);
        Assert.True(items[0].IsFittingDefault);
        Assert.Equal(AcousticPlumbingIconType.RICWithOcclusionPlug, items[1].Icon);
        Assert.True(items[1].IsOccluded);
        Assert.Equal(AcousticPlumbingConnector.Adapter, items[1].Connector);
    }

    [Fact]
    public void OtherKeysGoToTheDatabase()
    {
        var data = new NoServerModelFactoryData();
        Assert.Throws<DataReaderException>(() => data.GetAvailableAcousticPlumbingItems(1526, "5.01.11.05.00"));
        Assert.Throws<DataReaderException>(() => data.GetAvailableAcousticPlumbingItems(1527, "5.01.11.04.00"));
    }
}
