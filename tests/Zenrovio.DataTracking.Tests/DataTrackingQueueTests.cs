/*
 * Tests the data-tracking queue against a fresh temporary folder for each test. The constructor
 * points the static TrackData settings at that folder and turns on plain output so file contents
 * can be read. Items added with true are written at once, while the others wait until
 * StartProcessing runs. The tests then check the files, the header of encrypted output and
 * age-based clean-up. Because TrackData is static, each test instance resets it before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Zenrovio.DataTracking;
using Xunit;

namespace Zenrovio.DataTracking.Tests
{
    public class DataTrackingQueueTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "dt" + Guid.NewGuid().ToString("N"));

        public DataTrackingQueueTests()
        {
            TrackData.DataTrackingDirectory = dir;
            TrackData.DecryptOutput = true;
        }

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns no files before anything has created the folder.
        /// </summary>
        string[] Files(string pattern) => Directory.Exists(dir) ? Directory.GetFiles(dir, pattern) : new string[0];

        static List<string> Record(string name) => new List<string> { "<F>", "<N>" + name + "</N>", "</F>" };

        [Fact]
        public void QueuedRecordsAreWrittenOnceProcessingRuns()
        {
            using (var queue = new DataTrackingQueue())
            {
                queue.AddDataTrackingItem(Record("Application Opened"), true);
                // Written at once: one log file exists before processing starts.
                Assert.Single(Files("DataTracking_*.log"));

                queue.AddDataTrackingItem(Record("Screen Visited"), false);
                queue.AddInstrument("<Instrument/>", true, true);
                // Items added with false are held, so there is still only one file of any kind.
                Assert.Single(Files("*"));

                queue.StartProcessing();
                // Waits up to 5 s, in 100 ms steps, for a third file.
                for (int i = 0; i < 50 && Files("*").Length < 3; i++) Thread.Sleep(100);
                // Added while processing runs, just before StopProcessing; the assertions show it
                // is written too.
                queue.AddDataTrackingItem(Record("Application Closed"), false);
                queue.StopProcessing();
            }

            string records = string.Concat(Files("DataTracking_*.log").Select(File.ReadAllText));
            Assert.Contains("<F><N>Application Opened</N></F>", records);
            Assert.Contains("<N>Screen Visited</N>", records);
            Assert.Contains("<N>Application Closed</N>", records);
            // The instrument XML is written unchanged, in a single file whose name carries Start
            // and Left.
            Assert.Equal("<Instrument/>", File.ReadAllText(Assert.Single(Files("Instrument_Start_Left_*.xml"))));
        }

        [Fact]
        public void OutputIsEncryptedUnlessDecryptOutputIsSet()
        {
            // Turned off for this test only; the next test's constructor turns it back on.
            TrackData.DecryptOutput = false;
            using (var queue = new DataTrackingQueue())
            {
                queue.AddDataTrackingItem(Record("Secret Feature"), true);
            }
            // Only one file exists, written at once because of the true flag.
            byte[] data = File.ReadAllBytes(Assert.Single(Files("*")));
            Assert.StartsWith("{{DES}}", Encoding.UTF8.GetString(data, 0, 7));
            Assert.DoesNotContain("Secret Feature", Encoding.UTF8.GetString(data));
        }

        [Fact]
        public void CleanUpDeletesOnlyOldFiles()
        {
            using (var queue = new DataTrackingQueue())
            {
                queue.AddDataTrackingItem(Record("Old"), true);
                queue.AddDataTrackingItem(Record("New"), true);
            }
            string old = Files("*")[0];
            // 61 days is past the 60-day limit given below, while the other file stays recent.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-61));
            DataTrackingFileOperations.CleanUpLogFiles(TimeSpan.FromDays(60));
            Assert.False(File.Exists(old));
            Assert.Single(Files("*"));
        }
    }
}
