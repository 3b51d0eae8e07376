/*
 * Drives single install steps, each built from a Feature element, through SoftwareInstall. It
 * checks the item's final InstallState and the step's effects on disk or in the registry: zip
 * extraction, prompting for a missing disk, a damaged archive, silent-mode error reporting, and
 * registry writes and removals. Every test gets its own temp folder and its own registry key under
 * the current user. Dispose removes both and resets the process-wide run arguments. Run executes a
 * step and blocks until it reports completion.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Inspire.InstallProcess;
using Ionic.Zip;
using Microsoft.Win32;
using Xunit;

namespace Inspire.InstallProcess.Tests
{
    // One class: the run mode (ProgramArgumentMode) is shared by the whole process.
    public class SoftwareInstallTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "InstallProcessTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A GUID per instance keeps the key apart from other runs, and DeleteSubKeyTree can drop
        /// the whole tree at the end.
        /// </summary>
        private readonly string _regKey = @"Software\ZenrovioInstallProcessTests\" + Guid.NewGuid().ToString("N");

        public SoftwareInstallTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Reset because the silent-mode test sets arguments on a singleton that outlives the
            // test.
            ProgramArgumentMode.Instance.Args = new string[0];
            Directory.Delete(_dir, true);
            // Passing false means no exception when a test never created the key.
            Registry.CurrentUser.DeleteSubKeyTree(_regKey, false);
        }

        private static SoftwareInstall Run(InstallItem item, Action<SoftwareInstall> subscribe = null)
        {
            item.Cached = true;
            var install = new SoftwareInstall(item);
            var done = new ManualResetEventSlim();
            // Subscribed before Execute, and the event stays set once signalled, so completion is
            // caught even if the step finishes before the wait starts.
            install.CompleteEvent += (s, e) => done.Set();
            // Lets a test attach its own handlers before the step starts.
            subscribe?.Invoke(install);
            install.Execute();
            // Fails after 30 seconds rather than hanging the run.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "install step did not complete");
            return install;
        }

        [Fact]
        public void ZipStepExtractsPackageIntoInstallLocationReplacingOldFiles()
        {
            var package = Path.Combine(_dir, "core.zip");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("bin/app.config", "new");
                zip.Save(package);
            }
            var target = Path.Combine(_dir, "Inspire OS");
            Directory.CreateDirectory(Path.Combine(target, "bin"));
            File.WriteAllText(Path.Combine(target, "bin", "app.config"), "old");
            // One existing file the package also holds and one it doesn't: extraction must replace
            // the first and keep the second.
            File.WriteAllText(Path.Combine(target, "user.txt"), "keep");

            var item = new InstallItem(new XElement("Feature", new XAttribute("Name", "Core"), new XAttribute("ExecType", "Zip"), new XAttribute("Exec", package)));
            item.InstallLocation = target;
            Run(item);

            Assert.Equal(InstallItem.State.Complete, item.InstallState);
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "bin", "app.config")));
            Assert.Equal("keep", File.ReadAllText(Path.Combine(target, "user.txt")));
        }

        private static void MakePackage(string path)
        {
            using (var zip = new ZipFile())
            {
                zip.AddEntry("readme.txt", "disk 2");
                zip.Save(path);
            }
        }

        [Fact]
        public void MissingPackagePromptsForItsDiskBeforeInstalling()
        {
            // Neither the package nor its folder exists yet, so the step has to ask for disk 2.
            var package = Path.Combine(_dir, "disk2", "core.zip");
            var item = new InstallItem(new XElement("Feature", new XAttribute("ExecType", "Zip"), new XAttribute("Exec", package), new XAttribute("Disk", "2")));
            item.InstallLocation = Path.Combine(_dir, "target");
            DiskPromptEventArgs prompt = null;
            // The handler stands for the user inserting disk 2.
            Run(item, i => i.DiskPromptEvent += (s, e) =>
            {
                prompt = e;
                Directory.CreateDirectory(Path.GetDirectoryName(e.Exec));
                MakePackage(e.Exec);
            });

            Assert.Equal(2, prompt.Disk);
            Assert.Equal(package, prompt.Exec);
            Assert.Equal(InstallItem.State.Complete, item.InstallState);
            Assert.True(File.Exists(Path.Combine(_dir, "target", "readme.txt")));
        }

        [Fact]
        public void DamagedPackageEndsTheStepInException()
        {
            var package = Path.Combine(_dir, "core.zip");
            File.WriteAllText(package, "not a zip archive");
            var item = new InstallItem(new XElement("Feature", new XAttribute("ExecType", "Zip"), new XAttribute("Exec", package)));
            item.InstallLocation = _dir;
            Run(item);

            // An unreadable archive ends in State.Exception, unlike the unknown-root registry
            // case, which ends in State.Fail.
            Assert.Equal(InstallItem.State.Exception, item.InstallState);
        }

        [Fact]
        public void SilentModeReportsTheItemsErrorCodeInsteadOfPrompting()
        {
            ProgramArgumentMode.Instance.Args = new[] { "/silent" };
            // The package is missing, so with /silent the step reports the item's
            // ReportThisErrorCode through SilentExceptionEvent instead of raising DiskPromptEvent.
            var item = new InstallItem(new XElement("Feature", new XAttribute("ExecType", "Zip"), new XAttribute("Exec", Path.Combine(_dir, "none.zip")), new XAttribute("ReportThisErrorCode", "1603")));
            item.InstallLocation = _dir;
            bool prompted = false;
            // Starts at 0 so the assertion shows the event actually fired.
            int code = 0;
            Run(item, i =>
            {
                i.DiskPromptEvent += (s, e) => prompted = true;
                i.SilentExceptionEvent += (s, e) => code = e.ErrorCode;
            });

            Assert.False(prompted);
            Assert.Equal(1603, code);
        }

        /// <summary>
        /// Builds one empty subkey and three values of string, DWORD and multi-string type under
        /// the test's key; uninstall is passed as True or False text.
        /// </summary>
        private XElement RegItem(string root, bool uninstall)
        {
            return new XElement("Feature", new XAttribute("ExecType", "Reg"), new XAttribute("UninstallMode", uninstall.ToString()),
                new XElement("RegistryEntries",
                    new XElement("RegistryKey", new XAttribute("Root", root), new XAttribute("Key", _regKey + @"\Empty")),
                    new XElement("RegistryValue", new XAttribute("Root", root), new XAttribute("Key", _regKey), new XAttribute("Name", "InstallDir"), new XAttribute("Value", @"C:\Inspire"), new XAttribute("Type", "String")),
                    new XElement("RegistryValue", new XAttribute("Root", root), new XAttribute("Key", _regKey), new XAttribute("Name", "Flags"), new XAttribute("Value", "0x10"), new XAttribute("Type", "dword")),
                    new XElement("RegistryValue", new XAttribute("Root", root), new XAttribute("Key", _regKey), new XAttribute("Name", "Langs"), new XAttribute("Value", "en;de"), new XAttribute("Type", "MultiString"))));
        }

        [Fact]
        public void RegistryStepWritesTheItemsEntriesAndUninstallRemovesThem()
        {
            var item = new InstallItem(RegItem("HKCU", false));
            Run(item);

            Assert.Equal(InstallItem.State.Complete, item.InstallState);
            using (var key = Registry.CurrentUser.OpenSubKey(_regKey))
            {
                Assert.Equal(@"C:\Inspire", key.GetValue("InstallDir"));
                // The DWORD text 0x10 is read as hex and stored as 16.
                Assert.Equal(16, key.GetValue("Flags"));
                // The multi-string text is split at semicolons.
                Assert.Equal(new[] { "en", "de" }, (string[])key.GetValue("Langs"));
                // Compared ignoring case, since registry key names are case-insensitive.
                Assert.Contains(key.GetSubKeyNames(), n => string.Equals(n, "Empty", StringComparison.OrdinalIgnoreCase));
            }

            // The same entries with UninstallMode True remove every value and the empty subkey,
            // while the test's key itself still opens.
            var removal = new InstallItem(RegItem("HKCU", true));
            Run(removal);

            Assert.Equal(InstallItem.State.Complete, removal.InstallState);
            using (var key = Registry.CurrentUser.OpenSubKey(_regKey))
            {
                Assert.Empty(key.GetValueNames());
                Assert.Empty(key.GetSubKeyNames());
            }
        }

        [Fact]
        public void RegistryStepWithUnknownRootFails()
        {
            var item = new InstallItem(RegItem("HKXX", false));
            Run(item);

            Assert.Equal(InstallItem.State.Fail, item.InstallState);
        }
    }
}
