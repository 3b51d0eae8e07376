using System;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.DownloadCanceledEventArgs
    /// </summary>
    [Serializable()]
    public class DownloadCanceledEventArgs : EventArgs
    {
        private Guid updateId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="updateId">The ID of the update.</param>
        public DownloadCanceledEventArgs(Guid updateId)
        {
            UpdateId = updateId;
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
    }
}
