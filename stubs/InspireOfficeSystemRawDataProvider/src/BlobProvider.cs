// Stand-in for the native half of InspireOfficeSystemRawDataProvider (C++/CLI over the NOAH host's audiological data SDK), which no registry serves: the NOAH fitting-record layout lives in that SDK, so no fitting blob can be opened here.
using System;

namespace InspireOfficeSystemRawDataProvider
{
    /// <summary>
    /// Reads the NOAH fitting records of the host's database.
    /// </summary>
    public static class BlobProvider
    {
        /// <summary>
        /// The manufacturer's private bytes held inside a NOAH fitting record. Without the NOAH
        /// SDK the record cannot be parsed: a missing record is an ArgumentNullException, any other
        /// a NotSupportedException.
        /// </summary>
        public static byte[] CrackOpenFittingBlobToGetPrivateData(byte[] fittingBlob)
        {
            if (fittingBlob == null)
            {
                throw new ArgumentNullException(nameof(fittingBlob));
            }

            throw new NotSupportedException("The NOAH audiological SDK that reads fitting records is not available.");
        }

        /// <summary>
        /// The public part (serial number and type name) of a NOAH device record. Without the NOAH
        /// SDK the record cannot be parsed: a missing record is an ArgumentNullException, any other
        /// a NotSupportedException.
        /// </summary>
        public static DevicePublicData GetPublicDataFromDeviceBlob(byte[] deviceBlob)
        {
            if (deviceBlob == null)
            {
                throw new ArgumentNullException(nameof(deviceBlob));
            }

            throw new NotSupportedException("The NOAH audiological SDK that reads device records is not available.");
        }
    }
}
