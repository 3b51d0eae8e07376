using System;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Null implementation of the office system's clientless audiogram.  Used when the Gaes module has not been installed.
    /// </summary>
    internal class NullOfficeSystemClientlessAudiogramProvider : IOfficeSystemClientlessAudiogramProvider
    {
        #region IOfficeSystemClientlessAudiogramProvider Members

        /// <summary>
        /// Raised after every update, including updates with null or identical data.
        /// </summary>
        public event EventHandler ClientlessAudiogramChanged;

        /// <summary>
        /// Gets the clientless audiogram.
        /// </summary>
        /// <value>
        /// The clientless audiogram.
        /// </value>
        public byte[] LastUpdatedClientlessAudiogramRawNOAHData { get; private set; }

        /// <summary>
        /// Updates the clientless audiogram via noah compliant data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void UpdateClientlessAudiogramViaNOAHCompliantData(int audiogramBlobGaesVersion, byte[] data)
        {
            // The raw bytes are stored before the reset, so subscribers notified below can read
            // them.
            LastUpdatedClientlessAudiogramRawNOAHData = data;
            // The shared audiogram singleton is overwritten. Every provider instance sees the same
            // audiogram.
            NullOfficeSystemClientlessAudiogram.Instance.ResetAudiogramFromPublicData( audiogramBlobGaesVersion, data);
            OnClientlessAudiogramChanged();
        }

        public IOfficeSystemAudiogram ClientlessAudiogram
        {
            // Always the shared singleton, never a per-provider copy.
            get { return NullOfficeSystemClientlessAudiogram.Instance;  }
        }

        #endregion

        private void OnClientlessAudiogramChanged()
        {
            // The null check keeps the raise safe when nobody is subscribed.
            if (ClientlessAudiogramChanged != null)
            {
                ClientlessAudiogramChanged(this, EventArgs.Empty);
            }
        }
    }
}
