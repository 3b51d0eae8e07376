/*
 * Starts the built InspireUpdaterSDK service as a separate mono-service process and watches it
 * from outside. One test reads the Updates.log the service writes until the first timed update
 * check has run, then stops it with a signal. The other test plays the update server on the
 * address from the service's config and checks the request sent for a test data unit. Both tests
 * set up folders and files under the common application data folder and note which ones existed
 * before. In finally, they kill the process if needed and remove or restore only what they made or
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace InspireUpdaterSDK.Tests
{
    /// <summary>
    /// Runs the built updater service under mono-service with its own InspireUpdaterSDK.exe.config, as the README starts it.
    /// </summary>
    public class UpdaterServiceTests : IDisposable
    {
        static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        static readonly string UpdaterFolder = Path.Combine(CommonData, "Inspire Updater");
        static readonly string DataUnits = Path.Combine(CommonData, "Zenrovio Laboratories", "DataUnits");
        static readonly string UpdatesLog = Path.Combine(DataUnits, "Updates.log");
        /// <summary>
        /// The lock is taken when the instance is built and released in Dispose, so it covers the
        /// whole test.
        /// </summary>
        readonly FileStream dataUnitsLock = global::DataUnits.Logging.Xml.Tests.DataUnitsLock.Take();

        public void Dispose()
        {
            dataUnitsLock.Dispose();
        }

        [Fact]
        public void ServiceStartsRunsTheUpdateCheckOnItsTimerAndStops()
        {
            // These are noted before anything can create the folders, so cleanup deletes only
            // folders this test brought into being.
            bool madeUpdaterFolder = !Directory.Exists(UpdaterFolder);
            bool madeDataUnits = !Directory.Exists(DataUnits);
            // The client ids file (Common.config) as the updater's first run makes it, through its Configuration; that
            // first run then sets the file's Windows permissions, which stops it under Mono (advapi32).
            Assert.NotNull(Zenrovio.Updater2.Common.Configuration.ClientId);
            // The log may already hold earlier runs, so reading starts at its current length, or
            // at 0 when it does not exist yet.
            long logStart = File.Exists(UpdatesLog) ? new FileInfo(UpdatesLog).Length : 0;
            string lockFile = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N") + ".lock");
            string exe = typeof(InspireUpdaterService).Assembly.Location;
            // --no-daemon keeps mono-service in the foreground, so this Process is the service
            // itself and its exit and exit code can be watched. The lock file is unique per run.
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " \"" + exe + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var service = Process.Start(info);
            try
            {
                // The first check runs once InspireRunningTimerInterval has passed. With no Settings.xml the updater may
                // not run, and after a clean first attempt the next one is set five minutes after the start.
                string log = string.Empty;
                // 600 rounds of 100 ms give the service up to 60 seconds, ending early once the
                // retry line is logged or the process exits.
                for (int i = 0; i < 600 && !log.Contains("Trying again") && !service.HasExited; i++)
                {
                    Thread.Sleep(100);
                    log = ReadFrom(UpdatesLog, logStart);
                }
                Assert.False(service.HasExited, "the service did not start");
                Assert.Contains("Checking Updater can run=False", log);
                Assert.Contains("First attempt no exception.  Trying again 5 min after startup.", log);

                // Ending the service (its OnStop stops the timer) ends the process.
                Process.Start("kill", service.Id.ToString()).WaitForExit();
                // kill sends the default termination signal; an exit code of 0 within 30 seconds
                // means the service stopped cleanly.
                Assert.True(service.WaitForExit(30000));
                Assert.Equal(0, service.ExitCode);
            }
            finally
            {
                // This branch is reached with the process still running when an assertion failed
                // before the kill.
                if (!service.HasExited)
                {
                    service.Kill();
                }
                service.Dispose();
                File.Delete(lockFile);
                if (madeUpdaterFolder && Directory.Exists(UpdaterFolder))
                {
                    Directory.Delete(UpdaterFolder, true);
                }
                if (madeDataUnits && Directory.Exists(DataUnits))
                {
                    Directory.Delete(DataUnits, true);
                }
            }
        }

        [Fact]
        public void TheUpdateCheckAsksTheUpdateServerAboutADataUnitWithItsCurrentVersion()
        {
            string exe = typeof(InspireUpdaterService).Assembly.Location;
            // The listener below must use the same URL that the service's own config names, or no
            // request reaches it.
            string serverUrl = ConfigurationManager.OpenExeConfiguration(exe).AppSettings.Settings["CheckForUpdatesRestApiUrl"].Value;
            string commonFile = Path.Combine(UpdaterFolder, "Common.config");
            string settingsFile = Path.Combine(DataUnits, "Settings.xml");
            string downloads = Path.Combine(DataUnits, "Downloads");
            string unit = Path.Combine(DataUnits, "UpdaterTestUnit");
            bool madeUpdaterFolder = !Directory.Exists(UpdaterFolder);
            bool madeDataUnits = !Directory.Exists(DataUnits);
            bool madeDownloads = !Directory.Exists(downloads);
            // The saved contents are for Restore; null means the file did not exist and is deleted
            // afterwards.
            string oldCommon = File.Exists(commonFile) ? File.ReadAllText(commonFile) : null;
            string oldSettings = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : null;
            string lockFile = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N") + ".lock");
            var requests = new List<JObject>();

            // The client ids (Common.config), the updater's settings asking for updates from the internet, and one data
            // unit whose Current folder holds its version file.
            Directory.CreateDirectory(UpdaterFolder);
            File.WriteAllText(commonFile, "<Configuration><ClientId>" + Guid.NewGuid() + "</ClientId><ClientId2>test-client</ClientId2></Configuration>");
            Directory.CreateDirectory(Path.Combine(unit, "Current"));
            File.WriteAllText(settingsFile, "<PersistedSettings><CheckForUpdatesFromInternet>true</CheckForUpdatesFromInternet></PersistedSettings>");
            File.WriteAllText(Path.Combine(unit, "Current", "UpdaterTestUnit.ver"),
                "<Version><Major>2</Major><Minor>3</Minor><Build>4</Build><Revision>5</Revision></Version>");

            // The update server at the address the service's config names, on this machine: no update for anything.
            var listener = new HttpListener();
            listener.Prefixes.Add(serverUrl);
            listener.Start();
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " \"" + exe + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var service = Process.Start(info);
            try
            {
                // One 60-second deadline covers all requests together, not each one.
                DateTime end = DateTime.Now.AddSeconds(60);
                // The service may ask about other data units on this machine first, so each
                // request is answered until one names UpdaterTestUnit.
                while (!requests.Any(r => (string)r["Application"] == "UpdaterTestUnit"))
                {
                    var context = listener.GetContextAsync();
                    Assert.True(context.Wait(end - DateTime.Now), "no update check reached the server");
                    using (var reader = new StreamReader(context.Result.Request.InputStream))
                    {
                        requests.Add(JObject.Parse(reader.ReadToEnd()));
                    }
                    // Every request gets the empty JSON object {} as its answer.
                    byte[] answer = Encoding.UTF8.GetBytes("{}");
                    context.Result.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Result.Response.Close();
                }

                JObject request = requests.Single(r => (string)r["Application"] == "UpdaterTestUnit");
                Assert.Equal("2.3.4.5", (string)request["Properties"].Single(p => (string)p["Name"] == "Version")["Value"]);
                Assert.Equal("test-client", (string)request["ClientId2"]);
            }
            finally
            {
                if (!service.HasExited)
                {
                    service.Kill();
                }
                service.Dispose();
                listener.Close();
                File.Delete(lockFile);
                // This test always makes the unit folder, so it always deletes it.
                Directory.Delete(unit, true);
                Restore(settingsFile, oldSettings);
                Restore(commonFile, oldCommon);
                if (madeDownloads && Directory.Exists(downloads))
                {
                    Directory.Delete(downloads, true);
                }
                if (madeUpdaterFolder)
                {
                    Directory.Delete(UpdaterFolder, true);
                }
                if (madeDataUnits)
                {
                    Directory.Delete(DataUnits, true);
                }
            }
        }

        /// <summary>
        /// Puts a file back as it was; content of null means the file did not exist and is deleted.
        /// </summary>
        private static void Restore(string file, string content)
        {
            if (content == null)
            {
                File.Delete(file);
            }
            else
            {
                File.WriteAllText(file, content);
            }
        }

        /// <summary>
        /// Returns whatever was appended to the file after offset, or an empty string when the file
        /// cannot be opened.
        /// </summary>
        private static string ReadFrom(string file, long offset)
        {
            try
            {
                // Sharing ReadWrite and Delete lets the running service keep writing to the log
                // while it is being read.
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    stream.Seek(offset, SeekOrigin.Begin);
                    return new StreamReader(stream).ReadToEnd();
                }
            }
            catch (IOException)
            {
                // FileNotFoundException is an IOException, so a log not yet written reads as empty
                // and polling goes on.
                return string.Empty;
            }
        }
    }
}
