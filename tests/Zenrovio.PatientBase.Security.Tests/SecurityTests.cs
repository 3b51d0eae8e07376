/*
 * Tests the AES helpers that protect stored data and setting values, and the password hash. The
 * first test round-trips text through AesCrypto with a random 32-byte key, a random vector and a
 * salt. The second encrypts with the platform's Aes and decrypts through SecurityUtil, with key
 * and vector packed into one buffer.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Zenrovio.PatientBase.Security;
using Xunit;

namespace Zenrovio.PatientBase.Security.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void StoredDataRoundTripsOnlyWithItsOwnSalt()
        {
            var crypto = new AesCrypto();
            byte[] key = SecurityUtil.GenerateAesEncryptionKey(32);
            byte[] iv = SecurityUtil.GenerateAesInitVector();
            // The salt is 16 bytes, and the wrong salt below has the same length, so only its
            // content differs.
            byte[] salt = Encoding.UTF8.GetBytes("0123456789abcdef");

            byte[] stored = crypto.Encrypt("Jane Doe", key, iv, salt);
            Assert.NotEqual(Encoding.UTF8.GetBytes("Jane Doe"), stored);
            Assert.Equal("Jane Doe", crypto.Decrypt(stored, key, iv, salt));
            // A wrong salt gives back other text instead of throwing.
            Assert.NotEqual("Jane Doe", crypto.Decrypt(stored, key, iv, Encoding.UTF8.GetBytes("fedcba9876543210")));
        }

        [Fact]
        public void SettingValuesDecryptWithKeyFollowedByVector()
        {
            byte[] key = SecurityUtil.GenerateAesEncryptionKey(32);
            byte[] iv = SecurityUtil.GenerateAesInitVector();
            string encrypted;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            {
                byte[] data = Encoding.UTF8.GetBytes("s3cret");
                encrypted = Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
            // 48 bytes hold the 32-byte key at offset 0 and the 16-byte vector at offset 32, the
            // layout this decrypt method takes.
            byte[] keyAndVector = new byte[48];
            key.CopyTo(keyAndVector, 0);
            iv.CopyTo(keyAndVector, 32);

            Assert.Equal("s3cret", SecurityUtil.DecryptFromBase64String(encrypted, keyAndVector));
            // Empty input and input that is not Base64 both give null instead of an exception.
            Assert.Null(SecurityUtil.DecryptFromBase64String("", keyAndVector));
            Assert.Null(SecurityUtil.DecryptFromBase64String("not base64!", keyAndVector));
            // The hash is the same on every call for the same password and changes with the case
            // of a single letter.
            Assert.Equal(SecurityUtil.HashPassword("pw"), SecurityUtil.HashPassword("pw"));
            Assert.NotEqual(SecurityUtil.HashPassword("pw"), SecurityUtil.HashPassword("pW"));
        }
    }
}
