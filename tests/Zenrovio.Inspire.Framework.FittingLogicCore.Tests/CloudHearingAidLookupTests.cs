/*
 * Tests how the cloud lookup matches a serial against each aid's AidID, either hashed or as given,
 * and how a serial is encoded.
 */
using Xunit;
using Zenrovio.Hia.Cloud.Data.Firebase;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Tests
{
    // The cloud keeps hearing aids under the SHA-1 (lowercase hex) of their serial numbers; the
    // fitting program finds an aid's cloud data by the hashed serial of the connected instrument.
    public class CloudHearingAidLookupTests
    {
        /// <summary>
        /// This is the expected digest for serial "12345". It must equal
        /// EncodeHearingAidSerialNumber's output exactly, including case, or both the lookup and
        /// the encoding tests fail.
        /// </summary>
        private const string HashOfSerial12345 = "8cb2237d0679ca88db6464eac60da96345513964";

        private static readonly FirebaseHearingAidData Hashed = new FirebaseHearingAidData { AidID = HashOfSerial12345 };
        private static readonly FirebaseHearingAidData Plain = new FirebaseHearingAidData { AidID = "12345" };
        /// <summary>
        /// Plain comes first, so a lookup that matched the raw serial when encoding was requested
        /// would return Plain and fail Assert.Same.
        /// </summary>
        private static readonly FirebaseHearingAidData[] Aids = { Plain, Hashed };

        [Fact]
        public void Aid_data_is_found_by_the_hashed_serial_number()
        {
            Assert.Same(Hashed, CloudFittingFunctions.GetCloudDataForSerialNumber(Aids, "12345", true));
        }

        [Fact]
        public void Serial_is_compared_as_given_when_not_encoded_and_unknown_serial_finds_nothing()
        {
            Assert.Same(Plain, CloudFittingFunctions.GetCloudDataForSerialNumber(Aids, "12345", false));
            // A serial with no matching AidID yields null rather than throwing.
            Assert.Null(CloudFittingFunctions.GetCloudDataForSerialNumber(Aids, "99999", true));
        }

        [Fact]
        public void Missing_serial_encodes_to_empty_string_and_hash_is_lowercase_hex()
        {
            Assert.Equal(string.Empty, CloudFittingFunctions.EncodeHearingAidSerialNumber(null));
            Assert.Equal(HashOfSerial12345, CloudFittingFunctions.EncodeHearingAidSerialNumber("12345"));
        }
    }
}
