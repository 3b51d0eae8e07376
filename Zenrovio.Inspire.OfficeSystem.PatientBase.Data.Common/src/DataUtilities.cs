/*
 * Static helpers for stored data. Base64 payloads are compressed and expanded through
 * OfficeSystemLibrary. Database names are made safe and kept from clashing with files already in
 * the PatientBase data folder. Strings are copied into a read-only SecureString.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Zenrovio.PatientBase.Config;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public class DataUtilities
    {
        private const string DefaultDatabaseName = "PatientBase";

        /// <summary>
        /// The class has only static members, and the private constructor stops instances from
        /// being created.
        /// </summary>
        private DataUtilities()
        {
        }

        public static string CompressData(string uncompressedDataString)
        {
            var result = string.Empty;

            // Null or empty input returns an empty string, not null, and OfficeSystemLibrary is
            // not called.
            if (!string.IsNullOrEmpty(uncompressedDataString))
            {
                try
                {
                    // The input must be Base64; the decoded bytes are compressed under the entry
                    // name "ActionData" and the output is encoded as Base64 again.
                    using (var inputStream = new MemoryStream(Convert.FromBase64String(uncompressedDataString)))
                    {
                        using (var outputStream = OfficeSystemLibrary.CompressStream(inputStream, "ActionData", true))
                        {
                            result = Convert.ToBase64String(outputStream.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including invalid Base64 input, is rethrown as a plain
                    // Exception with the original kept as the inner exception.
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Could not compress action data: {0}. Check inner exception for details.", ex.Message), ex);
                }
            }

            return result;
        }

        public static string InflateData(string compressedData)
        {
            var result = string.Empty;

            if (!string.IsNullOrEmpty(compressedData))
            {
                try
                {
                    using (var inputStream = new MemoryStream(Convert.FromBase64String(compressedData)))
                    {
                        using (var outputStream = OfficeSystemLibrary.ExpandStream(inputStream, "ActionData"))
                        {
                            // The expanded bytes come back as Base64, the same form CompressData
                            // accepts, so the output can be passed straight back to it.
                            result = Convert.ToBase64String(outputStream.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Could not inflate action data: {0}. Check inner exception for details.", ex.Message), ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Each of twelve characters becomes an underscore, so "a:b?c" gives "a_b_c"; a null name
        /// throws NullReferenceException.
        /// </summary>
        public static string ReplaceProblemCharsInStringDatabaseName(string databaseName)
        {
            // characters we don't want in the database name
            return databaseName
                .Replace("<", "_")
                .Replace(">", "_")
                .Replace(":", "_")
                .Replace("\"", "_")
                .Replace("/", "_")
                .Replace("\\", "_")
                .Replace("|", "_")
                .Replace("?", "_")
                .Replace("*", "_")
                .Replace(";", "_")
                .Replace("'", "_")
                .Replace("]", "_");
        }

        public static string GetAvailableDatabaseName(string databaseName)
        {
            // Null or empty input falls back to "PatientBase" before any file check.
            var procspositiveDatabaseNameNit = DefaultDatabaseName;

            if (!string.IsNullOrEmpty(databaseName))
            {
                procspositiveDatabaseNameNit = ReplaceProblemCharsInStringDatabaseName(databaseName);
            }

            var dbName = string.Format(CultureInfo.InvariantCulture, "{0}.mdf", procspositiveDatabaseNameNit);
            var dbLogName = string.Format(CultureInfo.InvariantCulture, "{0}_log.ldf", procspositiveDatabaseNameNit);

            // A name counts as taken if either its .mdf file or its _log.ldf file already exists
            // in the data folder.
            if (File.Exists(Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, dbName)) || File.Exists(Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, dbLogName)))
            {
                var count = 1;
                string candidateName;
                // Suffixes start at _1 and rise until both files are absent. For example, with
                // Clinic.mdf and Clinic_1_log.ldf present, Clinic_1 is rejected and Clinic_2 is
                // returned.
                do
                {
                    candidateName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", procspositiveDatabaseNameNit, count++);
                    dbName = string.Format(CultureInfo.InvariantCulture, "{0}.mdf", candidateName);
                    dbLogName = string.Format(CultureInfo.InvariantCulture, "{0}_log.ldf", candidateName);
                }
                while (File.Exists(Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, dbName)) || File.Exists(Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, dbLogName)));

                // Only the base name is returned, without either file extension.
                return candidateName;
            }

            return procspositiveDatabaseNameNit;
        }

        public static System.Security.SecureString MakeSecure(string unsecureString)
        {
            var secureString = new System.Security.SecureString();

            // A null argument throws here, and the caller receives and owns the IDisposable
            // SecureString.
            foreach (char c in unsecureString.ToCharArray())
            {
                secureString.AppendChar(c);
            }

            // After this call AppendChar or any other change to the result throws
            // InvalidOperationException.
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
