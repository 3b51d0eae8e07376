/*
 * Checks the patient base's storage helpers. DataEncryptionService encrypts text under a generated
 * key and an Id, so only the same pair reads it back. DataUtilities compresses base64 action data
 * and picks database names that existing files do not take.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.Tests
{
    public class DataCommonTests
    {
        private static readonly Guid Company = new Guid("0123456789abcdef0123456789abcdef");

        /// <summary>
        /// A new service per call shows that decryption needs only the key and Id, not state held
        /// by the encrypting instance.
        /// </summary>
        private static DataEncryptionService Service(string key, Guid id) =>
            new DataEncryptionService(new EncryptionInfo { Id = id, EncryptionKey = key });

        [Fact]
        public void StoredDataDecryptsWithTheSameKeyAndId()
        {
            string key = DataEncryptionService.GenerateEncryptionKey();
            byte[] stored = Service(key, Company).EncryptForStorage("  Jane Doe, 1950-02-03 ");

            Assert.DoesNotContain("Jane", Encoding.UTF8.GetString(stored));
            // The round trip drops the surrounding spaces.
            Assert.Equal("Jane Doe, 1950-02-03", Service(key, Company).DecryptFromStorage(stored));

            // Empty text is stored as null, and null data reads back as null rather than failing.
            Assert.Null(Service(key, Company).EncryptForStorage(""));
            Assert.Null(Service(key, Company).DecryptFromStorage(null));
        }

        [Fact]
        public void KeyCarriesItsSizeThenKeyAndVector()
        {
            string key = DataEncryptionService.GenerateEncryptionKey();
            Assert.StartsWith("32", key);
            // After the two-character size, the base64 part decodes to 48 bytes: a 32-byte key,
            // then a 16-byte vector.
            Assert.Equal(32 + 16, Convert.FromBase64String(key.Substring(2)).Length);
            Assert.NotEqual(key, DataEncryptionService.GenerateEncryptionKey());
        }

        [Fact]
        public void AnotherIdOrKeyCannotReadTheData()
        {
            string key = DataEncryptionService.GenerateEncryptionKey();
            byte[] stored = Service(key, Company).EncryptForStorage("secret");

            // A wrong Id or key gives something other than the text rather than an exception; a
            // size prefix that is not a number fails as soon as the service is built.
            Assert.NotEqual("secret", Service(key, Guid.NewGuid()).DecryptFromStorage(stored));
            Assert.NotEqual("secret", Service(DataEncryptionService.GenerateEncryptionKey(), Company).DecryptFromStorage(stored));
            Assert.Throws<FormatException>(() => Service("xx" + key.Substring(2), Company));
        }

        [Fact]
        public void ActionDataCompressesAndInflatesBack()
        {
            string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(new string('a', 2000) + "<fit/>"));
            string compressed = DataUtilities.CompressData(data);

            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, DataUtilities.InflateData(compressed));
            Assert.Equal(string.Empty, DataUtilities.CompressData(null));
            // Text that is not base64 fails with a plain Exception whose inner exception is the
            // FormatException.
            var error = Assert.Throws<Exception>(() => DataUtilities.CompressData("not base64!"));
            Assert.StartsWith("Could not compress action data", error.Message);
            Assert.IsType<FormatException>(error.InnerException);
        }

        [Fact]
        public void DatabaseNameIsCleanedAndAvoidsExistingFiles()
        {
            Assert.Equal("PatientBase", DataUtilities.GetAvailableDatabaseName(null));
            // Each of the characters < : ? ] becomes an underscore; a null name gives the default
            // PatientBase.
            Assert.Equal("a_b_c_d_e", DataUtilities.GetAvailableDatabaseName("a<b:c?d]e"));

            Directory.CreateDirectory("pbdata-test");
            try
            {
                File.WriteAllText(Path.Combine("pbdata-test", "Clinic.mdf"), "");
                File.WriteAllText(Path.Combine("pbdata-test", "Clinic_1_log.ldf"), "");
                // Clinic is taken by its data file and Clinic_1 by its log file alone, so the
                // first free name is Clinic_2.
                Assert.Equal("Clinic_2", DataUtilities.GetAvailableDatabaseName("Clinic"));
            }
            finally
            {
                Directory.Delete("pbdata-test", true);
            }
        }
    }
}
