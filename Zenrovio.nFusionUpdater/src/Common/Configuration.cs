using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Settings shared by the updater service, its service manager and the application helper.
    /// The web service addresses come from the application settings "CheckForUpdatesRestApiUrl"
    /// and "LogActivityRestApiUrl"; files live in ConfigurationBasePath (the application setting
    /// "ConfigurationBasePath", else the common application data folder).
    /// </summary>
    public static class Configuration
    {
        private static readonly object syncRoot = new object();
        private static byte[] rijndaelKey;
        private static byte[] rijndaelIV;

        public static Version ApplicationVersion
        {
            get { return typeof(Configuration).Assembly.GetName().Version; }
        }

        public static string ConfigurationBasePath
        {
            get
            {
                return ConfigurationManager.AppSettings["ConfigurationBasePath"]
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio", "nFusionUpdater");
            }
        }

        public static string CheckForUpdatesRestApiUrl
        {
            get { return ConfigurationManager.AppSettings["CheckForUpdatesRestApiUrl"]; }
        }

        public static string LogActivityRestApiUrl
        {
            get { return ConfigurationManager.AppSettings["LogActivityRestApiUrl"]; }
        }

        public static string CredentialsStoreLocation
        {
            get { return Path.Combine(ConfigurationBasePath, "Credentials.xml"); }
        }

        public static string DefaultDownloadDirectory
        {
            get { return Path.Combine(ConfigurationBasePath, "Downloads"); }
        }

        public static bool CheckForUpdatesFromInternet { get; set; } = true;

        public static string CheckForUpdatesNetworkLocation { get; set; }

        public static Guid ClientId { get; set; }

        public static string ClientId2 { get; set; }

        public static string ProgrammerName { get; set; }

        public static byte GraphicsTier { get; set; }

        public static byte ScreenCount { get; set; }

        public static short PrimaryScreenResolutionWidth { get; set; }

        public static short PrimaryScreenResolutionHeight { get; set; }

        /// <summary>
        /// Key of the encrypted credentials store: made at random for this machine on first use
        /// and kept beside the store.
        /// </summary>
        public static byte[] RijndaelKey
        {
            get { LoadCredentialsKey(); return rijndaelKey; }
        }

        public static byte[] RijndaelIV
        {
            get { LoadCredentialsKey(); return rijndaelIV; }
        }

        private static void LoadCredentialsKey()
        {
            lock (syncRoot)
            {
                if (rijndaelKey != null)
                {
                    return;
                }

                var keyFile = Path.Combine(ConfigurationBasePath, "Credentials.key");
                byte[] data = File.Exists(keyFile) ? File.ReadAllBytes(keyFile) : null;
                if (data == null || data.Length != 48)
                {
                    data = new byte[48];
                    using (var random = RandomNumberGenerator.Create())
                    {
                        random.GetBytes(data);
                    }
                    Directory.CreateDirectory(ConfigurationBasePath);
                    File.WriteAllBytes(keyFile, data);
                }

                rijndaelKey = new byte[32];
                rijndaelIV = new byte[16];
                Buffer.BlockCopy(data, 0, rijndaelKey, 0, 32);
                Buffer.BlockCopy(data, 32, rijndaelIV, 0, 16);
            }
        }
    }
}
