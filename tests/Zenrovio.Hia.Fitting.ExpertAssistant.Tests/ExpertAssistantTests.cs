using System;
using System.Data;
using System.IO;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Framework.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ExpertAssistant;

// The provider the test's HiaDataAccess.config names: this test assembly, found in the SDK folder.
public class ExpertResolver : IClassNameResolver
{
    public string Resolve(string interfaceName) => typeof(ExpertData).FullName;
}

/// <summary>
/// The expert knowledge of one complaint, in the tables the SQL provider fills: "own voice too
/// loud" (7) in category 3. Action instance 700 lowers LowGain by two steps and falls to 701 when
/// it cannot; 701 lowers Compression by one step and falls to 799, which has no function. Response
/// 2 ("still") repeats the action, response 3 ("worse") undoes it and moves on.
/// </summary>
[Serializable]
public class ExpertData : IGenericData, IExpertAssistantData
{
    public void Initialize(string additionalData) { }
    public IDbConnection GetConnection() => null;
    public IDbConnection GetConnection(string connectionString) => null;
    public IDbCommand DbCommand => null;
    public IDbDataAdapter GetDataAdapter(IDbCommand command) => null;

    static DataTable Table(DataSet set, string name, string columns, params object[][] rows)
    {
        var table = set.Tables.Add(name);
        foreach (string column in columns.Split(','))
            table.Columns.Add(column);
        foreach (object[] row in rows)
            table.Rows.Add(row);
        return table;
    }

    public DataSet GetCategoriesAndComplaints(int productFamilyID, int styleID, int circuitFeaturePkgID)
    {
        var set = new DataSet();
        Table(set, "Categories", "ID,NAME", new object[] { 3, "Loudness" });
        Table(set, "Complaints", "ID,NAME,EXPERTCATEGORY,FIRSTEXPERTACTIONINSTANCE,COMPLAINTSTARTID,EXPERTAUDIOFILE",
            new object[] { 7, "OwnVoiceTooLoud", 3, 700, 70, "NoChange" });
        return set;
    }

    public DataSet GetComplaintActions(int complaintStartID)
    {
        var set = new DataSet();
        Table(set, "ActionInstances", "ID,ExpertComplaintStart,ExpertAction,ActionInstanceNumber,NextActionInstanceOnFailure,Name",
            new object[] { 700, 70, 101, 1, 701, "LowerLowGain" },
            new object[] { 701, 70, 102, 2, 799, "LowerCompression" },
            new object[] { 799, 70, 120, 3, DBNull.Value, "SeeAudiologist" });
        Table(set, "ActionInstanceFunctions", "ID,ExpertFunction,ExpertActionInstance,CallOrder",
            new object[] { 7000, (int)Functions.AdjustmentOffset, 700, 1 },
            new object[] { 7010, (int)Functions.AdjustmentOffset, 701, 1 });
        Table(set, "FunctionParameterValues", "ID,ExpertActionInstanceFunction,ExpertFunctionParameter,ParameterValue",
            new object[] { 1, 7000, 1, "LowGain" }, new object[] { 2, 7000, 2, "2" },
            new object[] { 3, 7010, 1, "Compression" }, new object[] { 4, 7010, 2, "1" });
        Table(set, "ActionInstanceResponses", "ID,ExpertActionInstance,ExpertResponse,NextExpertActionInstance,UndoLastAction,SortOrder,Name",
            new object[] { 1, 700, 2, 700, "N", 1, "Still" }, new object[] { 2, 700, 3, 701, "Y", 2, "Worse" },
            new object[] { 3, 701, 2, 701, "N", 1, "Still" }, new object[] { 4, 701, 3, 799, "Y", 2, "Worse" });
        return set;
    }

    public DataSet GetProductComplaintMap(int productFamilyID, int styleID, int circuitFeaturePkgID) => new DataSet();
}

namespace Zenrovio.Hia.Fitting.ExpertAssistant.Tests
{
    public class ExpertAssistantTests : IDisposable
    {
        // A memory adjustment of the instrument layer: position 0 is its loudest.
        private class Step : AdjustmentBase, IMemoryAdjustment
        {
            public Step(string name, int positions, int start)
            {
                m_name = name;
                SetTaper(new Taper(Enumerable.Range(0, positions).Select(i => (double)-i)));
                Position = start;
            }

            public override AdjustmentType AdjustmentType => AdjustmentType.Relative;
            public IMemory ParentMemory => null;
        }

        private readonly string m_configFile;
        private readonly Step m_lowGain = new Step("LowGain", 4, 1);
        private readonly Step m_compression = new Step("Compression", 4, 0);
        private readonly Mock<IAudiologyInstrument> m_aid = new Mock<IAudiologyInstrument> { DefaultValue = DefaultValue.Mock };

        public ExpertAssistantTests()
        {
            // The SDK strips "file:///" from the CodeBase, which leaves the path relative to the root.
            Directory.SetCurrentDirectory("/");
            m_configFile = Path.Combine(SDKAppSettings.ConfigPath, "HiaDataAccess.config");
            File.WriteAllText(m_configFile,
                "<configuration><appSettings><add key=\"databaseType\" value=\"Test\" />" +
                "<add key=\"TestAudiologyProvider\" value=\"ExpertResolver,Zenrovio.Hia.Fitting.ExpertAssistant.Tests\" />" +
                "<add key=\"TestAudiologyAdditionalData\" value=\"\" /></appSettings></configuration>");
            ProductCatalogDatabaseAccess.RecreateSingletonInstance();

            var memory = new Mock<IMemory> { DefaultValue = DefaultValue.Mock };
            var adjustments = new MemoryAdjustments();
            adjustments.Add(m_lowGain.Name, m_lowGain);
            adjustments.Add(m_compression.Name, m_compression);
            memory.Setup(m => m.Adjustments).Returns(adjustments);

            var mda = new Mock<IFittingMdaV1> { DefaultValue = DefaultValue.Mock };
            mda.Setup(m => m.GetAudiogramCopy(true)).Returns(new Audiogram());

            var config = new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0);
            var definition = new AudiologyInstrumentDefinition(config, new Mock<IFirmwareConfiguration>().Object,
                new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);

            m_aid.Setup(a => a.Side).Returns(Side.Right);
            m_aid.Setup(a => a.Definition).Returns(definition);
            m_aid.Setup(a => a.FittingMDA).Returns(mda.Object);
            m_aid.Setup(a => a.Adjustments).Returns(new InstrumentAdjustments());
            m_aid.Setup(a => a.GetMemory(0)).Returns(memory.Object);
            // The undo image is the two positions; restoring it puts them back.
            m_aid.Setup(a => a.SerializeForUndo()).Returns(() => new[] { (byte)m_lowGain.Position, (byte)m_compression.Position });
            m_aid.Setup(a => a.DeserializeIntoForUndo(It.IsAny<byte[]>())).Callback<byte[]>(b =>
            {
                m_lowGain.Position = b[0];
                m_compression.Position = b[1];
            });
        }

        public void Dispose()
        {
            File.Delete(m_configFile);
            ProductCatalogDatabaseAccess.RecreateSingletonInstance();
        }

        private ExpertAssistantManager Start(ExpertAssistantMode mode)
        {
            var manager = new ExpertAssistantManager();
            manager.Reset(m_aid.Object, null, 0, 0, mode);
            manager.SelectedComplaint = manager.SelectedCategory.Complaints.Cast<Complaint>().Single();
            return manager;
        }

        private static Response Offered(ExpertAssistantManager manager, int id) => manager.Responses.Cast<Response>().Single(r => r.ID == id);

        [Fact]
        public void AComplaintIsAnsweredByItsActionsFallingToTheNextWhenOneCannotHelp()
        {
            ExpertAssistantManager manager = Start(ExpertAssistantMode.Standard);
            // The complaint lists its actions along the failure path, up to the closing instance.
            Assert.Equal(new[] { 101, 102 }, manager.SelectedComplaint.Actions.Cast<ExpertAssistant.Action>().Select(a => a.ID));

            manager.BeginComplaint();
            Assert.Equal(3, m_lowGain.Position);
            Assert.Equal(new[] { 2, 3 }, manager.Responses.Cast<Response>().Select(r => r.ID));
            Assert.Equal(Side.Right, manager.HistoryList.Cast<HistoryListItem>().Single().SidesAppliedTo);

            // Still too loud: LowGain is at its softest, so the next action lowers Compression.
            manager.ExecuteResponse(Offered(manager, 2));
            Assert.Equal(new[] { 3, 1 }, new[] { m_lowGain.Position, m_compression.Position });
            Assert.Equal(new[] { 101, 102 }, manager.HistoryList.Cast<HistoryListItem>().Select(h => h.ActionID));

            // Worse: the last action is undone and struck through, and the tree ends with no response.
            manager.ExecuteResponse(Offered(manager, 3));
            Assert.Equal(0, m_compression.Position);
            Assert.True(manager.HistoryList.Cast<HistoryListItem>().Single(h => h.ActionID == 102).StrikeThrough);
            Assert.Empty(manager.Responses.Cast<Response>());
        }

        [Fact]
        public void StepsOutOfOrderAreRefused()
        {
            ExpertAssistantManager manager = Start(ExpertAssistantMode.Standard);
            var stale = new Response(3, 2);
            Assert.Throws<AudiologyException>(() => manager.ExecuteResponse(stale));
            Assert.Throws<AudiologyException>(() => manager.Reset(null, null, 0, 0, ExpertAssistantMode.Standard));
            Assert.Throws<AudiologyException>(() => Start(ExpertAssistantMode.Advanced).BeginComplaint());
        }

        [Fact]
        public void AdvancedModeAppliesOnlyTheSelectedAction()
        {
            ExpertAssistantManager manager = Start(ExpertAssistantMode.Advanced);
            manager.SelectedAction = manager.SelectedComplaint.Actions.Cast<ExpertAssistant.Action>().Single(a => a.ID == 102);
            manager.ApplyAction();
            Assert.Equal(new[] { 1, 1 }, new[] { m_lowGain.Position, m_compression.Position });
            Assert.Throws<AudiologyException>(() => Start(ExpertAssistantMode.Standard).ApplyAction());
        }
    }
}
