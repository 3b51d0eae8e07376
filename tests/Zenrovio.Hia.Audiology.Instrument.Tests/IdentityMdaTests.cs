/*
 * Checks the audiology identity record in two ways: one converted from an instrument config takes
 * its ids and matrix values from that config and then refuses writes. Bare V1 and V2 records, made
 * without a buffer, store a blank serial number as an empty string.
 */
using Xunit;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class IdentityMdaTests
    {
        [Fact]
        public void AnInstrumentsIdentityIsWrittenFromItsConfigAndThenLockedAgainstWrites()
        {
            // Worked example: the matrix "118/52" is expected to give MatrixPeakOutput 118 and
            // MatrixGain 52, and 102 and 7 to land in CircuitFeaturePackageId and ProductLineId.
            var config = new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 3, 102, FitDepth.Aperture, 7);

            var identity = (IAudiologyIdentityMdaV1)AudiologyInstrumentBuilder.ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(config);

            Assert.Equal((int)ProductFamily.Opal16Instrument, identity.ProductFamilyId);
            Assert.Equal((int)Style.RIC312, identity.StyleId);
            Assert.Equal(102, identity.CircuitFeaturePackageId);
            Assert.Equal(7, identity.ProductLineId);
            Assert.Equal(118, identity.MatrixPeakOutput);
            Assert.Equal(52, identity.MatrixGain);
            // After conversion the record is locked, so any write throws
            // MdaAccessViolationException.
            Assert.Throws<MdaAccessViolationException>(() => identity.ProductLineId = 8);
        }

        [Fact]
        public void AWhitespaceOnlySerialNumberIsStoredAsAnEmptyOne()
        {
            var identityV1 = new AudiologyIdentityMdaV1((IByteBuffer)null);
            var identityV2 = new AudiologyIdentityMdaV2((IByteBuffer)null);

            identityV1.SerialNumber = "     ";
            identityV2.SerialNumber = "     ";

            Assert.Equal(string.Empty, identityV1.SerialNumber);
            Assert.Equal(string.Empty, identityV2.SerialNumber);
        }
    }
}
