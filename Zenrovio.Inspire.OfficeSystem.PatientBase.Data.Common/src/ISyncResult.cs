using Zenrovio.PatientBase.Sync.Contract;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    /// <summary>
    /// Applied and failed counts are kept separately for download and upload. StartTime and EndTime
    /// are not nullable.
    /// </summary>
    public interface ISyncResult
    {
        SyncStatus Status { get; set; }

        /// <summary>
        /// Time that the sync was started.
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// Time that the sync was completed.
        /// </summary>
        DateTime EndTime { get; set; }

        int DownloadChangesApplied { get; set; }

        int DownloadChangesFailed { get; set; }

        int UploadChangesApplied { get; set; }

        int UploadChangesFailed { get; set; }

        string Message { get; set; }
    }
}
