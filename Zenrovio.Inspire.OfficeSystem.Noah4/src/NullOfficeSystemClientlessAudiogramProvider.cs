using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Represents an IOfficeSystemClientlessAudiogramProvider that is used when Noah 4
    /// is used in AUD standalone mode.
    /// </summary>
    internal class NullOfficeSystemClientlessAudiogramProvider
        : IOfficeSystemClientlessAudiogramProvider
    {
        #region Properties

        /// <summary>
        /// Holds the last blob given to UpdateClientlessAudiogramViaNOAHCompliantData; it is null
        /// until the first update. It is passed to the standalone editor as its starting data.
        /// </summary>
        public byte[] LastUpdatedClientlessAudiogramRawNOAHData { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Method to be called when the AUD file where we are saving this information
        /// has been updated.
        /// </summary>
        /// <param name="audiogramBlobNoahVersion">The version number being used to
        /// indicate which version of data is getting serialized.</param>
        /// <param name="data">The data to be passed in.</param>
        public void UpdateClientlessAudiogramViaNOAHCompliantData(
            int audiogramBlobNoahVersion, byte[] data)
        {
            // The raw data is stored before the shared audiogram is rebuilt and listeners are
            // told, so any handler reading this property gets the new data.
            LastUpdatedClientlessAudiogramRawNOAHData = data;

            NullOfficeSystemClientlessAudiogram.Instance.ResetAudiogramFromPublicData(
                audiogramBlobNoahVersion, data);

            OnClientlessAudiogramChanged();
        }

        /// <summary>
        /// All providers return the same process-wide singleton, so an update through one provider
        /// is seen by all of them.
        /// </summary>
        public IOfficeSystemAudiogram ClientlessAudiogram
        {
            get { return NullOfficeSystemClientlessAudiogram.Instance;}            
        }

        /// <summary>
        /// Event raised when the audiogram has been updated.
        /// </summary>
        public event EventHandler ClientlessAudiogramChanged;

        /// <summary>
        /// Raises the event when there is an update to the clientless audiogram to update the view.
        /// </summary>
        private void OnClientlessAudiogramChanged()
        {
            // The null check keeps this from throwing when no handler is subscribed. The event is
            // read twice, so a handler removed on another thread between the two reads could still
            // cause a throw.
            if (ClientlessAudiogramChanged != null)
            {
                ClientlessAudiogramChanged(this, EventArgs.Empty);
            }
        }

        #endregion Methods
    }
}
