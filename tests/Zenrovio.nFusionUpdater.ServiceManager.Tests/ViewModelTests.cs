using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.nFusionUpdater.ServiceManager;
using Zenrovio.nFusionUpdater.WindowsService;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager.Tests
{
    // WPF cannot run under Mono: the view models beneath the updater's views are tested.
    // DownloadProgressViewModel keeps its owner Window in a field, so its type cannot even be loaded
    // here (no PresentationFramework under Mono) and its progress rules stay untested.
    public class ViewModelTests
    {
        public ViewModelTests()
        {
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // ConfigurationBasePath (App.config) is UpdaterData, relative to the test's folder.
            System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        private static Update NewUpdate(string title)
        {
            return new Update { Title = title, Description = title + " notes", VersionAsString = "2.1.0.0" };
        }

        [Fact]
        public void DetailsShowBothErrorsOfTheOneSelectedUpdate()
        {
            Update failed = NewUpdate("Firmware");
            failed.DownloadError = DownloadError.ValidationError;
            failed.InstallationError = InstallationError.MissingManifest;
            failed.InstallationErrorData = "setup.zip";
            var details = new UpdateDetailsViewModel(o => { }, new List<Update> { failed, NewUpdate("Software") });

            Assert.Equal("", details.SelectedUpdateDescription);

            details.Updates[0].Selected = true;
            // No updater translations ship, so each text is its key's own name.
            Assert.Equal("DownloadError: DownloadErrorFileSizeMismatch" + Environment.NewLine + Environment.NewLine
                + "InstallationError: InstallationErrorMissingManifest", details.SelectedUpdateDescription);

            details.Updates[1].Selected = true;
            Assert.Equal("", details.SelectedUpdateDescription);

            details.Updates[0].Selected = false;
            Assert.Equal("Software notes", details.SelectedUpdateDescription);
        }

        [Fact]
        public void DetailsNameTheInaccessibleBackupDirectory()
        {
            Update failed = NewUpdate("Firmware");
            failed.DownloadError = DownloadError.InaccessibleBackupDirectory;
            failed.DownloadErrorData = "Backup";
            var details = new UpdateDetailsViewModel(o => { }, new List<Update> { failed });

            details.Updates[0].Selected = true;
            Assert.Equal("DownloadError: DownloadErrorInaccessibleBackupDirectory", details.SelectedUpdateDescription);
        }

        [Fact]
        public void PreferencesAreDirtyWhileATabIsAndCancelOnlyCloses()
        {
            // The updater service's own controller, as its Windows service hands it to the manager. It is not
            // disposed: its Dispose saves the session file, which sets a Windows-only file ACL.
            var service = new ServiceInterface();
            bool closed = false;
            var preferences = new PreferencesViewModel(service, null, () => closed = true, null);
            var raised = new List<string>();
            preferences.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            Assert.False(preferences.IsDirty);

            preferences.BasicTabViewModel.IsDirty = true;
            Assert.True(preferences.IsDirty);
            Assert.Contains("IsDirty", raised);

            // Apply and OK commit through a method that names a WPF message box, which Mono cannot load.
            preferences.ClearDirtyFlag();
            Assert.False(preferences.IsDirty);

            preferences.CancelCommand.Execute(null);
            Assert.True(closed);
        }

        [Fact]
        public void StatusPutsTheDownloadErrorFirst()
        {
            Update update = NewUpdate("Firmware");
            update.State = UpdateState.Installed;
            update.InstallationError = InstallationError.ExitCodeError;
            Assert.Equal("InstallationError", new UpdateViewModel(update).StatusText);

            update.DownloadError = DownloadError.WebException;
            Assert.Equal("DownloadError", new UpdateViewModel(update).StatusText);
        }
    }
}
