using System;
using System.Collections.Generic;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// State data of UpdaterState.Ready: when updates were last looked for.
    /// </summary>
    [Serializable]
    public class ReadyStateEventArgs : EventArgs
    {
        public ReadyStateEventArgs(DateTime lastCheckForUpdatesTime)
        {
            LastCheckForUpdatesTime = lastCheckForUpdatesTime;
        }

        public DateTime LastCheckForUpdatesTime { get; }
    }

    /// <summary>
    /// State data of UpdaterState.UpdatesDownloaded: the updates, and whether the user may open
    /// the download folder (the updates were saved to disk) and view the details.
    /// </summary>
    [Serializable]
    public class DownloadedStateEventArgs : EventArgs
    {
        public DownloadedStateEventArgs(List<Update> updates, bool allowOpenFolder, string downloadFolder, bool allowViewDetails)
        {
            Updates = updates;
            AllowOpenFolder = allowOpenFolder;
            DownloadFolder = downloadFolder;
            AllowViewDetails = allowViewDetails;
        }

        public List<Update> Updates { get; }

        public bool AllowOpenFolder { get; }

        public string DownloadFolder { get; }

        public bool AllowViewDetails { get; }
    }

    /// <summary>
    /// State data of UpdaterState.UpdatesInstalled: the updates of the session.
    /// </summary>
    [Serializable]
    public class UpdatesInstalledEventArgs : EventArgs
    {
        public UpdatesInstalledEventArgs(List<Update> updates)
        {
            Updates = updates;
        }

        public List<Update> Updates { get; }
    }
}
