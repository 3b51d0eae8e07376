using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// This class should in general never be used to create a NullOfficeSystemClientless, unless it follows rolling an OfficeSystem back to null,
    /// which is likely to occur when CloudOfficeSystem supports both NullCloudOfficeSystemClientless and NullOfficeSystemClientless, so there
    /// is an expected round trip back and forth to NoahClientless.
    /// </summary>
    class NullOfficeSystemClientlessAudiogram : OfficeSystemAudiogram
    {

        #region Singleton Management

        static NullOfficeSystemClientlessAudiogram _instance;

        ///<summary>
        /// Common static instance property used in conjunction
        /// with the private constructor to create a Singleton.
        ///</summary>
        ///<returns>Common static instance property used in conjunction
        /// with the private constructor to create a Singleton.</returns>
        public static NullOfficeSystemClientlessAudiogram Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new NullOfficeSystemClientlessAudiogram();
                }
                return _instance;
            }
        }

        ///<summary>
        /// CloudOfficeSystemClientlessAudiogram private constructor. Used in conjunction
        /// with the Singleton method property.
        ///</summary>
        private NullOfficeSystemClientlessAudiogram()
        {
        }

        #endregion Singleton Management

        public void ResetAudiogramFromPublicData(int audiogramBlobNoahVersion, byte[] data)
        {
            // Resets the singleton instance held in the static field rather than this.
            Noah4Library.Instance.ResetOfficeSystemAudiogramFromNOAHPublicData(audiogramBlobNoahVersion, data, _instance);
        }
    }
}
