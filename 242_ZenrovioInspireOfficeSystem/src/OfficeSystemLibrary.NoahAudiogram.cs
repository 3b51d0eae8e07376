using System;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract partial class OfficeSystemLibrary
    {
        /// <summary>
        /// Reads an audiogram record kept in NOAH's public audiogram format (the format number the
        /// office system stores with the record) into the given audiogram. The record layout belongs
        /// to the NOAH audiological SDK, which is not available here, so a record cannot be read:
        /// a missing audiogram or record is an ArgumentNullException, any record a NotSupportedException.
        /// </summary>
        protected void GetLatestAudiogram(int audiogramBlobNoahVersion, byte[] publicData, OfficeSystemAudiogram audiogram)
        {
            if (audiogram == null)
            {
                throw new ArgumentNullException(nameof(audiogram));
            }
            if (publicData == null)
            {
                throw new ArgumentNullException(nameof(publicData));
            }

            throw new NotSupportedException($"No reader for NOAH audiogram records (format {audiogramBlobNoahVersion}) is available.");
        }
    }
}
