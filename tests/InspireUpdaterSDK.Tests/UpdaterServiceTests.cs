using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
        readonly FileStream dataUnitsLock = Group01.Tests.DataUnitsLock.Take();

        public void Dispose()
        {
            dataUnitsLock.Dispose();
        }

        [Fact]
        public void ServiceStartsRunsTheUpdateCheckOnItsTimerAndStops()
        {
            bool madeUpdaterFolder = !Directory.Exists(UpdaterFolder);
            bool madeDataUnits = !Directory.Exists(DataUnits);
            // The client ids file (Common.config) as the updater's first run makes it, through its Configuration; that
            // first run then sets the file's Windows permissions, which stops it under Mono (advapi32).
            Assert.NotNull(Zenrovio.Updater2.Common.Configuration.ClientId);
            long logStart = File.Exists(UpdatesLog) ? new FileInfo(UpdatesLog).Length : 0;
            string lockFile = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N") + ".lock");
            string exe = typeof(InspireUpdaterService).Assembly.Location;
            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " \"" + exe + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var service = Process.Start(info);
            try
            {
                // The first check runs once InspireRunningTimerInterval has passed. With no Settings.xml the updater may
                // not run, and after a clean first attempt the next one is set five minutes after the start.
                string log = string.Empty;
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
                Assert.True(service.WaitForExit(30000));
                Assert.Equal(0, service.ExitCode);
            }
            finally
            {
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

        private static string ReadFrom(string file, long offset)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    stream.Seek(offset, SeekOrigin.Begin);
                    return new StreamReader(stream).ReadToEnd();
                }
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
