/*
 * Declares the contract through which a UI drives an updater service. The UI calls the methods to
 * check, download, save, install, cancel, delete or hide updates and to read and write
 * preferences. The implementer raises the events to report progress, state changes and exit, and
 * to ask for proxy credentials. Update checks and file hashes are also requested through events,
 * so the subscriber does that work and returns the result.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Contract between the updater service and its UI, covering checking, downloading, installing,
    /// preferences and hidden updates.
    /// </summary>
    public interface IUpdaterServiceUIController
    {
        event ProxyCredentialsRequiredHandler ProxyCredentialsRequired;
        /// <summary>
        /// The handler returns the server's answer, so a subscriber performs the check.
        /// </summary>
        event EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> CheckForUpdatesRequested;
        /// <summary>
        /// Uses the same two-type handler form as CheckForUpdatesRequested, with FileHash as the
        /// second type, so the subscriber supplies the computed hash.
        /// </summary>
        event EventHandler<CalculateFileHashEventArgs,
            FileHash> CalculateFileHashRequested;

        event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        event EventHandler<InstallUpdateEventArgs> InstallUpdateRequired;

        event EventHandler<InstallProgressEventArgs> InstallProgress;
        
        event EventHandler<StateChangedEventArgs> StateChanged;
      
        event EventHandler<EventArgs> Exited;

        event EventHandler<EventArgs> IsServiceManagerAttached;

        event EventHandler<EventArgs> ClientsTimeNotInSyncWithServer;

        void ShowState();

        void SendMissedEvents();

        string GetInspireVersion();

        void CheckForUpdates();

        void DownloadUpdates(List<Update> updates);

        void SaveUpdates(List<Update> updates, string destination);

        void ProcessUncheckedUpdates(List<Guid> uncheckedUpdates);

        void InstallUpdates();
        
        void ReDownloadUpdates();

        void ProcessInstalledUpdate(Update update);

        void CancelUpdates(bool deleteFiles);

        void DeleteUpdates();

        /// <summary>
        /// Links an update, named by its Guid, to a process id.
        /// </summary>
        void SetUpdateActivationProcessId(Guid updateId, int activationProcessId);

        /// <summary>
        /// Bounds for the download bit rate setting.
        /// </summary>
        uint GetMinimumBitRate();

        uint GetMaximumBitRate();

        void SetPreferences(Preferences preferences);

        Preferences GetPreferences();

        /// <summary>
        /// HideUpdates and RestoreHiddenUpdates are a pair. Updates are named by Guid here, while
        /// DownloadUpdates and SaveUpdates take full Update objects.
        /// </summary>
        void HideUpdates(List<Guid> updateIds);

        void RestoreHiddenUpdates();

        void Exit();
                
        void SaveUserChoice(UpdateInstallChoice choice);
    }
}
