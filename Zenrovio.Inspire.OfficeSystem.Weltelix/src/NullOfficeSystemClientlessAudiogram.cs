using System.Linq;

using Zenrovio.Framework;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// This is only used for Backout. It knows how to take in the old audiogram format
    /// and populate data from the old WELTELIX system into this wrapper object via OfficeSystemAudiogram.
    /// 
    /// It has hacked reset provisions (which we are keeping only for backout)
    /// </summary>
    class NullOfficeSystemClientlessAudiogram : OfficeSystemAudiogram
    {
        /// <summary>
        /// The lazy singleton is not thread-safe; concurrent first access can create two instances.
        /// </summary>
        private static NullOfficeSystemClientlessAudiogram _instance;

        private NullOfficeSystemClientlessAudiogram()
        {
        }

        public static NullOfficeSystemClientlessAudiogram Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new NullOfficeSystemClientlessAudiogram();
                return _instance;
            }
        }

        /// <summary>
        /// The reset always targets the shared instance, whichever reference the call is made
        /// through.
        /// </summary>
        public void ResetAudiogramFromPublicData(int audiogramBlobWeltelixVersion, byte[] data)
        {
            WeltelixLibrary.Instance.ResetOfficeSystemAudiogramFromWeltelixPublicData(audiogramBlobWeltelixVersion, data, _instance);
        }

    }
}
