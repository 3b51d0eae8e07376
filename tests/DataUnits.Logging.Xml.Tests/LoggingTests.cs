/*
 * Exercises three logging singletons in the test process. Two are SDK file loggers, whose output
 * is found afterwards as the newest matching file in the Personal folder. The third is a trace
 * source, read through a StringWriter listener that is attached and then removed. Each test turns
 * the level it raised back down and deletes the log file it read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Zenrovio.PatientBase.Sync.Diagnostics;
using Xunit;

namespace DataUnits.Logging.Xml.Tests
{
    /// <summary>
    /// The SDK loggers write to Personal\&lt;SDK&gt;_&lt;time&gt;.log; the backslash paths need MONO_IOMAP=all under Mono.
    /// </summary>
    public class LoggingTests
    {
        /// <summary>
        /// Keeps files written no earlier than two seconds before the test began, allowing for
        /// coarse file timestamps, and returns the newest one, or null when none match.
        /// </summary>
        static string NewestLog(string pattern, DateTime since) =>
            Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), pattern)
                .Where(f => File.GetLastWriteTimeUtc(f) >= since.AddSeconds(-2))
                .OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();

        [Fact]
        public void Sharc2LoggerWritesEventsAndArraysToItsFile()
        {
            DateTime start = DateTime.UtcNow;
            var logger = Zenrovio.Sharc2SDK.Logging.Logger.Instance;
            logger.SetMessageEventLevel(true);
            logger.Log("Tests", "Open", "first\rsecond");
            // Length 2 with three bytes: only the first two are expected in the log, as 0x0A,FF.
            logger.LogArray("Tests", "Send", 2, new byte[] { 0x0A, 0xFF, 0x01 });
            logger.SetMessageEventLevel(false);
            logger.Log("Tests", "Hidden", "not written");

            string file = NewestLog("Sharc2SDK_*.log", start);
            Assert.NotNull(file);
            string text = File.ReadAllText(file);
            Assert.Contains("Tests.Open: first", text);
            Assert.Contains("+++second", text);
            Assert.Contains("Length -> 2 Data -> 0x0A,FF", text);
            Assert.DoesNotContain("not written", text);
            File.Delete(file);
        }

        [Fact]
        public void SpeedPortLoggerWritesExceptionsAtTheSwitchLevel()
        {
            DateTime start = DateTime.UtcNow;
            var logger = Zenrovio.SpeedPortProgrammerSDK.Logging.Logger.Instance;
            logger.SetExceptionLoggingLevel(TraceLevel.Warning);
            logger.Log("Tests", "Fail", new InvalidOperationException("outer", new Exception("inner")));
            logger.SetExceptionLoggingLevel(TraceLevel.Off);

            string file = NewestLog("SpeedPortProgrammerSDK.log", start);
            Assert.NotNull(file);
            string text = File.ReadAllText(file);
            // Both messages are expected, so inner exceptions are written as well as the outer
            // one.
            Assert.Contains("Message = outer", text);
            Assert.Contains("Message = inner", text);
            File.Delete(file);
        }

        [Fact]
        public void SyncServiceTraceRecordsEventsToItsListeners()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            var trace = SyncServiceTrace.Instance;
            trace.Switch.Level = SourceLevels.Warning;
            trace.TraceListeners.Add(listener);
            // Error passes the Warning switch and is formatted as source, type, id and the
            // filled-in message; the information line below falls under the switch and is dropped.
            trace.TraceEvent(TraceEventType.Error, 7, "sync of {0} failed", "patient 42");
            trace.TraceInformation("below the switch level");
            // Flushed before the listener is removed so any buffered text reaches the writer.
            trace.Flush();
            trace.TraceListeners.Remove(listener);

            Assert.Contains("SyncServiceTrace Error: 7 : sync of patient 42 failed", writer.ToString());
            Assert.DoesNotContain("below the switch level", writer.ToString());
            Assert.Throws<Exception>(() => new CustomEventLogListener(""));
        }
    }
}
