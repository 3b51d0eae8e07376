using System;
using System.IO;
using System.Text;
using Zenrovio.DataTracking.Encryption;

namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Writes the data tracking files, encrypted unless the output is set to stay decrypted, and removes old
    /// ones. The files go to TrackData.DataTrackingDirectory when it is set, else to a DataTracking folder under
    /// LocalApplicationDataDirectory (the program's common application data folder).
    /// </summary>
    public static class DataTrackingFileOperations
    {
        private const string DATA_TRACKING_FOLDER = "DataTracking";
        private const string PASSWORD = "DATA_TRACKING_ENCRYPTION_KEY_PLACEHOLDER";

        internal static bool s_decryptOutput;

        public static string LocalApplicationDataDirectory { get; set; }

        internal static string LogDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(TrackData.DataTrackingDirectory))
                {
                    return TrackData.DataTrackingDirectory;
                }
                return Path.Combine(LocalApplicationDataDirectory ?? Configuration.ConfigurationBasePath, DATA_TRACKING_FOLDER);
            }
        }

        internal static void WriteFile(string fileName, string text)
        {
            Directory.CreateDirectory(LogDirectory);
            byte[] data = Encoding.UTF8.GetBytes(text);
            if (!s_decryptOutput)
            {
                data = new DataEncryptor().Encrypt(data, PASSWORD, EncryptionType.DES);
            }
            File.WriteAllBytes(Path.Combine(LogDirectory, fileName), data);
        }

        /// <summary>
        /// Deletes the data tracking files last written longer ago than maxAge.
        /// </summary>
        public static void CleanUpLogFiles(TimeSpan maxAge)
        {
            if (!Directory.Exists(LogDirectory))
            {
                return;
            }
            DateTime oldest = DateTime.Now - maxAge;
            foreach (string file in Directory.GetFiles(LogDirectory))
            {
                if (File.GetLastWriteTime(file) < oldest)
                {
                    File.Delete(file);
                }
            }
        }
    }
}
