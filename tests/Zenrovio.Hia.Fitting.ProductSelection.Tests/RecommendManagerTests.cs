using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Framework.Data;
using Zenrovio.Hia.Fitting.ProductSelection.Recommend;

// The provider HiaDataAccess.config names: the product catalog's recommendation tables, made here.
public class RecommendResolver : IClassNameResolver
{
    public string Resolve(string interfaceName) => nameof(RecommendCatalog);
}

public class RecommendCatalog : IGenericData, Zenrovio.Hia.Audiology.Data.IRecommendData
{
    // Questions "listening to music" (7) and "parties" (10), each answered "no difficulty" (value 1,
    // the default) or "very difficult" (value 4); three wired products (type 2) in load order 5, 6, 7.
    public static readonly DataTable ProductAnswers = Table("ID,ANSWERWEIGHT:double,RECOMMENDANSWER,RECOMMENDPRODUCT",
        1, 2.0, 71, 5, 2, 0.0, 74, 5, 3, 2.0, 101, 5, 4, 0.0, 104, 5,
        5, 1.0, 71, 6, 6, 1.0, 74, 6, 7, 1.0, 101, 6, 8, 1.0, 104, 6,
        9, 0.0, 71, 7, 10, 2.0, 74, 7, 11, 0.0, 101, 7, 12, 2.0, 104, 7);

    static readonly byte[] Png = MakePng();

    static byte[] MakePng()
    {
        using (var bmp = new Bitmap(1, 1))
        using (var ms = new MemoryStream())
        {
            bmp.Save(ms, ImageFormat.Png);
            return ms.ToArray();
        }
    }

    static DataTable Table(string columns, params object[] cells)
    {
        var t = new DataTable();
        foreach (string c in columns.Split(','))
        {
            string[] nt = c.Split(':');
            t.Columns.Add(nt[0], nt.Length == 1 ? typeof(int) : nt[1] == "double" ? typeof(double) : nt[1] == "bytes" ? typeof(byte[]) : typeof(string));
        }
        for (int i = 0; i < cells.Length; i += t.Columns.Count)
            t.Rows.Add(cells.Skip(i).Take(t.Columns.Count).ToArray());
        return t;
    }

    public IDataReader GetQuestions() => Table("ID,IMAGE:bytes", 7, Png, 10, Png).CreateDataReader();
    public IDataReader GetAnswers() => Table("ID,VALUE,DEFAULT:string,RECOMMENDQUESTION",
        71, 1, "Y", 7, 74, 4, "N", 7, 101, 1, "y", 10, 104, 4, "N", 10).CreateDataReader();
    public IDataReader GetProductTypes() => Table("ID", 2).CreateDataReader();
    public IDataReader GetProducts(int catalogID, int productType) => Table("ID,RECOMMENDPRODUCTTYPE,INSTRUMENTIMAGE:bytes,VALUE",
        5, productType, Png, 10, 6, productType, Png, 20, 7, productType, Png, 30).CreateDataReader();
    public IDataReader GetProductAnswers() => ProductAnswers.CreateDataReader();
    public IDataReader GetStyles(int catalogID, int productType) => Table("ID,DEFAULTIMAGE:bytes,INTHEEARIMAGE:bytes", 1, Png, Png).CreateDataReader();
    public IDataReader GetStyleColorSwatchImages() => Table("ID").CreateDataReader();
    public IDataReader GetProductAccessories(int productType) => Table("ID,THUMBNAILIMAGE:bytes,FULLIMAGE:bytes,SORTORDER", 2, Png, Png, 1).CreateDataReader();

    public void Initialize(string additionalData) { }
    public IDbConnection GetConnection() => null;
    public IDbConnection GetConnection(string connectionString) => null;
    public IDbCommand DbCommand => null;
    public IDbDataAdapter GetDataAdapter(IDbCommand command) => null;
}

public class RecommendManagerTests
{
    static RecommendManagerTests()
    {
        // The data factory finds HiaDataAccess.config from a code base cut of "file:///".
        Directory.SetCurrentDirectory("/");
    }

    static int[] Selected(RecommendManager m) => m.Products[2].Where(p => p.Selected).Select(p => p.ID).ToArray();

    static void AnswerAll(RecommendManager m, int value)
    {
        foreach (RecommendQuestion q in m.Questions)
            q.SelectedAnswerValue = value;
    }

    [Fact]
    public void RecommendsTheProductsThatBestSuitTheAnswersAndRestoresTheSession()
    {
        var m = new RecommendManager(712);
        Assert.Equal(new[] { 5, 6, 7 }, m.Products[2].Select(p => p.ID));
        Assert.Equal(new[] { "Music program" }, m.Products[2][2].Features);

        // Great difficulty with music and at parties: product 7 scores best; it and the product
        // before it are offered, each with four memories.
        AnswerAll(m, 4);
        m.SetRecommended();
        Assert.Equal(new[] { 6, 7 }, Selected(m));
        Assert.Equal(new[] { 0, 4, 4 }, m.Products[2].Select(p => p.MemoryDevicesRecommended));
        Assert.True(m.RecommendedLastSelected);

        var saved = new MemoryStream();
        m.SerializeState(saved);
        saved.Position = 0;
        var back = RecommendManager.DeserializeState(saved);
        Assert.Equal(new[] { 6, 7 }, Selected(back));
        Assert.All(back.Questions, q => Assert.Equal(4, q.SelectedAnswerValue));
    }

    [Fact]
    public void ResetBringsBackTheDefaultAnswersAndTheFirstProductsInLoadOrder()
    {
        var m = new RecommendManager(712);
        AnswerAll(m, 4);
        m.SetRecommended();
        m.Reset();
        Assert.Empty(Selected(m));
        Assert.All(m.Questions, q => Assert.Equal(1, q.SelectedAnswerValue));

        // No difficulty: product 5 scores best and is the first loaded, so the first two are
        // selected, with two memories.
        m.SetRecommended();
        Assert.Equal(new[] { 5, 6 }, Selected(m));
        Assert.Equal(new[] { 2, 2, 0 }, m.Products[2].Select(p => p.MemoryDevicesRecommended));
    }

    [Fact]
    public void AnAnswerWithoutAWeightForAProductStopsTheRecommendation()
    {
        DataRow row = RecommendCatalog.ProductAnswers.Rows[9]; // answer 74 (music, value 4) for product 7
        var values = row.ItemArray;
        RecommendCatalog.ProductAnswers.Rows.Remove(row);
        try
        {
            var m = new RecommendManager(712);
            AnswerAll(m, 4);
            var ex = Assert.Throws<Exception>(() => m.SetRecommended());
            Assert.Contains("product ID = 7", ex.Message);
            Assert.Contains("question ID = 7", ex.InnerException.Message);
        }
        finally
        {
            RecommendCatalog.ProductAnswers.Rows.InsertAt(RecommendCatalog.ProductAnswers.NewRow(), 9);
            RecommendCatalog.ProductAnswers.Rows[9].ItemArray = values;
        }
    }
}
