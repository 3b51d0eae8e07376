using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.Standalone;

public class StandaloneTests
{
    /// <summary>
    /// A fresh folder for each run, so .saos files from earlier runs are never found.
    /// </summary>
    private static readonly string Folder = Path.Combine(Path.GetTempPath(), "saos-" + Guid.NewGuid().ToString("N"));

    static StandaloneTests()
    {
        // Runs once for the class. Every test shares this root and its folder.
        SARoot.Instance.Initialize(new object[] { Folder, null });
    }

    private static OfficeSystemFitting SaveFitting(string productName)
    {
        var fitting = OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting) { Description = "Left fitting" });
        fitting.ProductName = productName;
        fitting.Save();
        // Dropped from the root's cache so that reading it again goes to the file.
        SARoot.Instance.DeregisterItem(fitting);
        return fitting;
    }

    private static string FileOf(IOfficeSystemToken token)
    {
        // Single fails if no file, or more than one file, carries the token in its name.
        return Directory.GetFiles(Folder, "*.saos").Single(f => f.Contains(token.ToString()));
    }

    [Fact]
    public void SavedFittingIsWrittenToItsSaosFileAndReadBackByToken()
    {
        var saved = SaveFitting("Model 7");

        // The file name ends with the token in brackets, as "(token).saos".
        Assert.EndsWith("(" + saved.Token + ").saos", FileOf(saved.Token));
        var read = (OfficeSystemFitting)SARoot.Instance.CreateItem(saved.Token);
        // A new object read from the file, not the saved instance.
        Assert.NotSame(saved, read);
        Assert.Equal("Model 7", read.ProductName);
    }

    [Fact]
    public void LegacyActionInfoFileMadeByTheDumpRecipeIsReadToo()
    {
        var saved = SaveFitting("Model 9");
        string file = FileOf(saved.Token);

        // The recipe written into every file: move PrivateData\Item into PrivateData\Info\ActionInfo
        // and make ActionInfo the root element.
        var modern = new XmlDocument();
        // The existing file is rewritten in the legacy shape, with Item moved under ActionInfo and
        // ActionInfo as the root element.
        modern.Load(file);
        var privateData = modern.SelectSingleNode("/StandaloneAction/DecodedPublicAndPrivateData/PrivateData");
        var actionInfo = privateData.SelectSingleNode("Info/ActionInfo");
        actionInfo.AppendChild(privateData.SelectSingleNode("Item"));
        var legacy = new XmlDocument();
        legacy.AppendChild(legacy.ImportNode(actionInfo, true));
        File.Delete(file);
        legacy.Save(file);

        var read = (OfficeSystemFitting)SARoot.Instance.CreateItem(saved.Token);
        Assert.Equal("Model 9", read.ProductName);
    }

    [Fact]
    public void UnreadableActionGivesNoTokenAndIsThenSkippedThroughTheCache()
    {
        var action = SALibrary.Instance.CreateAction(OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting)));
        // Private data that is not a stored record.
        action.PrivateData = Encoding.UTF8.GetBytes("not a record");
        using (var cache = new SerializationCacheContext())
        {
            // Inside a cache, the failed token read is remembered. The item read that follows then
            // gives length -1 without parsing.
            Assert.Null(new NoahSerializer(null, cache).DeserializeToken(action));

            string info = string.Empty, item = string.Empty;
            int length = 0;
            new NoahSerializer(null, cache).DeserializeItem(action, ref info, ref item, ref length);
            Assert.Equal(-1, length);
        }

        string info2 = string.Empty, item2 = string.Empty;
        int uncachedLength = 0;
        // Without a cache the item read goes ahead and reports the full private data length.
        new NoahSerializer(null).DeserializeItem(action, ref info2, ref item2, ref uncachedLength);
        Assert.Equal(action.PrivateData.Length, uncachedLength);
    }

    [Fact]
    public void TokensKnownToBeMissingAndOtherTokensWithoutAFileGiveNoAction()
    {
        // A token the library knows to be missing, and a random token with no file, both give
        // null.
        Assert.Null(SALibrary.Instance.FindAction(new OfficeSystemToken(new Guid("87f245c2-bc46-4b57-8b4a-1d5b9f8108ba"))));
        Assert.Null(SALibrary.Instance.FindAction(new OfficeSystemToken(Guid.NewGuid())));
    }

    [Fact]
    public void SortingPutsAnUnknownSideBeforeARightSide()
    {
        var date = new DateTime(2020, 1, 2);
        // Both items have the same date, so only the side decides the order. An unset side sorts
        // before Right.
        var unknown = OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting) { CreateDate = date });
        var right = OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting) { CreateDate = date, Side = OfficeSystemSide.Right });
        var items = new OfficeSystemItems();
        items.AddRange(new IOfficeSystemBaseItem[] { unknown, right });

        items.Sort();

        Assert.Same(unknown, items[0]);
    }

    [Fact]
    public void AHearingAidGivenAnotherSiblingIsPairedWithItAndFreesTheOldOne()
    {
        IOfficeSystemHearingAid left = SARoot.Instance.CreateHearingAid(), right = SARoot.Instance.CreateHearingAid(), other = SARoot.Instance.CreateHearingAid();
        left.Side = OfficeSystemSide.Left;
        right.Side = other.Side = OfficeSystemSide.Right;
        left.Sibling = right;

        // Re-pairing links the new sibling back to the left aid and clears the old sibling's link.
        left.Sibling = other;

        Assert.Same(other, left.Sibling);
        Assert.Same(left, other.Sibling);
        Assert.Null(right.Sibling);
    }

    [Fact]
    public void DefaultAudiogramComesFromItsCsvRowAndStopsAtTheFirstBlankLine()
    {
        // The loader reads the CSV from the application base directory. Columns are the header's
        // frequencies, and one row fills both ears: Right 1000 = 20.5, Left 4000 = 60.
        File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "152Audiograms.csv"), new[]
        {
            "Key,500,1000,1500,2000,3000,4000",
            "A1,10,20.5,30,40,50,60",
            "",
            "A2,1,2,3,4,5,6",
        });

        var audiogram = SALibrary.LoadAudiogramFrom152AudiogramsCSV("A1");
        Assert.Equal(20.5, audiogram.GetATLCurve(Side.Right)[1000].Value);
        Assert.Equal(60, audiogram.GetATLCurve(Side.Left)[4000].Value);
        // Reading stops at the blank line, so A2 is never reached.
        Assert.Throws<KeyNotFoundException>(() => SALibrary.LoadAudiogramFrom152AudiogramsCSV("A2"));
    }
}
