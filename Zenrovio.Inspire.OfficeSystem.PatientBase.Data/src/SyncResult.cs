#region

using System;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Sync.Contract;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// Class containing sync summary
    /// </summary>
    public class SyncResult : ISyncResult
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public SyncStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the download changes applied.
        /// </summary>
        /// <value>The download changes applied.</value>
        public int DownloadChangesApplied { get; set; }

        /// <summary>
        /// Gets or sets the download changes failed.
        /// </summary>
        /// <value>The download changes failed.</value>
        public int DownloadChangesFailed { get; set; }

        /// <summary>
        /// Gets or sets the upload changes applied.
        /// </summary>
        /// <value>The upload changes applied.</value>
        public int UploadChangesApplied { get; set; }

        /// <summary>
        /// Gets or sets the upload changes failed.
        /// </summary>
        /// <value>The upload changes failed.</value>
        public int UploadChangesFailed { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        #endregion
    }
}
