/*
 * Checks the framework's encryption helpers. DataEncryptor round-trips data for both DES types and
 * reports the type it finds in the data. It passes header-less input through as plain text and
 * rejects a short password for the compressed type. QuickCipher round-trips a string.
 */
using System;
using System.Text;
using Xunit;
using Zenrovio.Framework.Encryption;

namespace Zenrovio.Framework.Tests
{
    public class EncryptionTests
    {
        private static readonly byte[] Plain = Encoding.UTF8.GetBytes("<fitting side=\"left\">gain 12 dB</fitting>");

        [Theory]
        [InlineData(EncryptionType.DES)]
        [InlineData(EncryptionType.CompressedDES)]
        public void EncryptedBytesDecryptBackAndReportTheirType(EncryptionType type)
        {
            var encryptor = new DataEncryptor();
            byte[] cipher = encryptor.Encrypt(Plain, "secret-pass", type);
            Assert.NotEqual(Plain, cipher);

            // Starts as Unknown, so the assertion shows that Decrypt set the type from the data.
            EncryptionType found = EncryptionType.Unknown;
            Assert.Equal(Plain, encryptor.Decrypt(cipher, "secret-pass", ref found));
            Assert.Equal(type, found);
        }

        [Fact]
        public void DataWithoutTypeHeaderPassesThroughAsPlainText()
        {
            EncryptionType found = EncryptionType.Unknown;
            Assert.Equal(Plain, new DataEncryptor().Decrypt(Plain, "secret-pass", ref found));
            Assert.Equal(EncryptionType.PlainText, found);
        }

        [Fact]
        public void CompressedDesRefusesShortPassword()
        {
            // A 5-character password is too short for the compressed type.
            Assert.Throws<ArgumentOutOfRangeException>(() => new DataEncryptor().Encrypt(Plain, "short", EncryptionType.CompressedDES));
        }

        [Fact]
        public void QuickCipherRoundTrips()
        {
            var cipher = new QuickCipher();
            byte[] encrypted = cipher.Encrypt("Zenrovio");
            Assert.NotEqual(Encoding.UTF8.GetBytes("Zenrovio"), encrypted);
            Assert.Equal("Zenrovio", cipher.Decrypt(encrypted));
        }
    }
}
