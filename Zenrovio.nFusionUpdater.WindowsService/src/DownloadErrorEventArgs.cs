using System;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.DownloadErrorEventArgs
    /// </summary>
    [Serializable()]
    public class DownloadErrorEventArgs : EventArgs
    {
        private Guid updateId;
        private DownloadError downloadError;
        /// <summary>
        /// Data of any type may be put here, but it must itself be serializable for the arguments
        /// to cross remoting.
        /// </summary>
        private object downloadErrorData;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="updateId">The ID of the update.</param>
        /// <param name="downloadError">The download error.</param>
        /// <param name="downloadErrorData">The download error data.</param>
        public DownloadErrorEventArgs(Guid updateId, DownloadError downloadError, object downloadErrorData)
        {
            UpdateId = updateId;
            DownloadError = downloadError;
            // The meaning of this object depends on downloadError; it may be null.
            DownloadErrorData = downloadErrorData;
        }

        /// <summary>
        /// Gets or sets the update.
        /// </summary>
        /// <value>The update.</value>
        public Guid UpdateId
        {
            get { return updateId; }
            set { updateId = value; }
        }

        /// <summary>
        /// Gets or sets the download error.
        /// </summary>
        /// <value>The download error.</value>
        public DownloadError DownloadError
        {
            get { return downloadError; }
            set { downloadError = value; }
        }

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>The error description.</value>
        public object DownloadErrorData
        {
            get { return downloadErrorData; }
            set { downloadErrorData = value; }
        }
    }
}
