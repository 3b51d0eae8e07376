using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Progress of the downloads of a session, or the notice that a downloaded file is being
    /// validated.
    /// </summary>
    [Serializable]
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(ulong sessionBytesDownloaded, ulong sessionBytesTotal, TimeSpan sessionDownloadTime, bool isInternetAvailable, string updateTitle)
        {
            SessionBytesDownloaded = sessionBytesDownloaded;
            SessionBytesTotal = sessionBytesTotal;
            SessionDownloadTime = sessionDownloadTime;
            IsInternetAvailable = isInternetAvailable;
            UpdateTitle = updateTitle;
        }

        /// <summary>
        /// The downloaded file is being validated; the download itself is over, so the
        /// connection is not in question.
        /// </summary>
        public DownloadProgressEventArgs(bool validating)
        {
            Validating = validating;
            IsInternetAvailable = true;
            UpdateTitle = string.Empty;
        }

        public ulong SessionBytesDownloaded { get; }

        public ulong SessionBytesTotal { get; }

        public TimeSpan SessionDownloadTime { get; }

        public bool Validating { get; }

        public bool IsInternetAvailable { get; }

        public string UpdateTitle { get; }
    }
}
