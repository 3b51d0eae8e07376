namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    /// <summary>
    /// An enum relaying the state of the sync button
    /// and sync helptext in the tv.
    /// Requirements: US13551
    ///               US13552
    ///               US13554
    ///               E13554
    ///               US13555
    ///               US13557
    ///               US13558
    /// </summary>
    public enum SyncButtonState
    {
        /// <summary>
        /// This state exists when there are changes that have
        /// not been synced yet.
        /// </summary>
        SyncNeeded = 0,

        /// <summary>
        /// This state exists when the patient (or provider) is not connected
        /// to the camera.
        /// </summary>
        Disconnected = 1,

        /// <summary>
        /// This state exists when there are no pending changes waiting to be synced.
        /// </summary>
        UpToDate = 2,

        /// <summary>
        /// This state exists when there is a sync in progress.
        /// </summary>
        Syncing = 3
    }
}
