/*
 * Runs the data-unit installer as its own Mono process against folders the tests build in the
 * shared data-unit folder, then checks its exit code and the log it leaves. Each instance takes
 * the cross-process lock from its field initializer and empties the shared folder before and after
 * the test. Dispose releases the lock last. Run points the child's temp folder at a per-instance
 * folder so the log can be read from there.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DataUnits.Logging.Xml.Tests
{
    /// <summary>
    /// Runs DataUnitsInstalled.exe under Mono on data-unit folders that the test makes in the folder the program
    /// reads (CommonApplicationData\Zenrovio Laboratories\DataUnits), with its log in a private temp folder.
    /// </summary>
    public class DataUnitsInstalledTests : IDisposable
    {
        static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories");
        static readonly string Units = Path.Combine(Root, "DataUnits");
        readonly string temp = Path.Combine(Path.GetTempPath(), "du" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        /// <summary>
        /// Field initializers run before the constructor body, so the lock is already held when the
        /// constructor deletes the shared folder.
        /// </summary>
        readonly FileStream dataUnitsLock = DataUnitsLock.Take();

        public DataUnitsInstalledTests()
        {
            Directory.CreateDirectory(temp);
            if (Directory.Exists(Units)) Directory.Delete(Units, true);
        }

        public void Dispose()
        {
            if (Directory.Exists(Units)) Directory.Delete(Units, true);
            Directory.Delete(temp, true);
            // Released only after both deletions, so another project can't start using the folder
            // while it is still being removed.
            dataUnitsLock.Dispose();
        }

        int Run(out string log)
        {
            string exe = typeof(DataUnitsInstalled.SidTranslator).Assembly.Location;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The child takes its temp path from TMPDIR, so its log lands in this instance's
            // folder; if no log is written, ReadAllText throws and the test fails.
            info.EnvironmentVariables["TMPDIR"] = temp;
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                log = File.ReadAllText(Path.Combine(temp, "II_DataUnits.log"));
                return p.ExitCode;
            }
        }

        [Fact]
        public void NoDataUnitFolderEndsWithLoggedError()
        {
            Assert.Equal(1, Run(out string log));
            Assert.Contains("An error occurred in Data Unit Installer", log);
            Assert.Contains("Data Units Installer ending.", log);

            // With the folder present but empty, the program still exits with 1, this time
            // reporting that it found no unit subfolders.
            Directory.CreateDirectory(Units);
            Assert.Equal(1, Run(out log));
            Assert.Contains("No Data Unit sub folders found", log);
        }

        [Fact]
        public void UnitWithoutPendingUpdateIsLeftAlone()
        {
            Directory.CreateDirectory(Path.Combine(Units, "Unit1", "Current"));
            Assert.Equal(0, Run(out _));
            Assert.True(Directory.Exists(Path.Combine(Units, "Unit1", "Current")));
        }

        [Fact]
        public void PendingUpdateStopsAtPermissionStepWithoutWindowsSecurityApi()
        {
            string pending = Path.Combine(Units, "Unit1", "Pending");
            Directory.CreateDirectory(pending);
            Directory.CreateDirectory(Path.Combine(Units, "Unit1", "Current"));
            File.WriteAllText(Path.Combine(pending, "data.bin"), "new");

            Assert.Equal(1, Run(out string log));
            Assert.Contains("Error setting file permissions", log);
            Assert.Contains("advapi32", log);
            // Nothing is moved when the permission step fails.
            Assert.True(File.Exists(Path.Combine(pending, "data.bin")));
            Assert.True(Directory.Exists(Path.Combine(Units, "Unit1", "Current")));
        }
    }
}
