/*
 * Supplies the updater's settings: paths under one base folder, service addresses from the
 * application settings, two client ids from Common.config, and the key material for the
 * credentials store. Only the key material is cached. Every path or client id read goes back to
 * the settings or to disk. One lock covers both file routines, so concurrent first reads in this
 * process create neither file twice.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// Settings of the updater. The client ids are kept in Common.config in
    /// ConfigurationBasePath (made with empty ids when missing); the web service addresses come
    /// from the application settings "CheckForUpdatesRestApiUrl" and "LogActivityRestApiUrl".
    /// ConfigurationBasePath is the application setting "ConfigurationBasePath", else
    /// "Inspire Updater" in the common application data folder.
    /// </summary>
    public static class Configuration
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Null until LoadCredentialsKey runs. The null check there is the loaded flag, and
        /// rijndaelIV is filled in the same locked block.
        /// </summary>
        private static byte[] rijndaelKey;
        private static byte[] rijndaelIV;

        public static string ConfigurationBasePath
        {
            get
            {
                // Read on every access, so every path below follows the setting; only a missing
                // (null) setting falls back to the common application data folder.
                return ConfigurationManager.AppSettings["ConfigurationBasePath"]
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Inspire Updater");
            }
        }

        public static string CommonConfigLocation
        {
            get { return Path.Combine(ConfigurationBasePath, "Common.config"); }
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

        public static string ClientId
        {
            get { return ReadCommonValue("ClientId"); }
        }

        public static string ClientId2
        {
            get { return ReadCommonValue("ClientId2"); }
        }

        /// <summary>
        /// Key of the encrypted credentials store: made at random for this machine on first use
        /// and kept beside the store.
        /// </summary>
        public static byte[] RijndaelKey
        {
            // Returns the cached array itself, so a caller that alters it alters the key for all
            // later users.
            get { LoadCredentialsKey(); return rijndaelKey; }
        }

        public static byte[] RijndaelIV
        {
            get { LoadCredentialsKey(); return rijndaelIV; }
        }

        private static string ReadCommonValue(string name)
        {
            lock (syncRoot)
            {
                // Reloaded on every call. A missing file becomes a skeleton with empty elements,
                // saved after the folder is created because Save needs it to exist.
                var document = new XmlDocument();
                if (File.Exists(CommonConfigLocation))
                {
                    document.Load(CommonConfigLocation);
                }
                else
                {
                    document.LoadXml("<Configuration><ClientId /><ClientId2 /></Configuration>");
                    Directory.CreateDirectory(ConfigurationBasePath);
                    document.Save(CommonConfigLocation);
                }
                // The XPath "//" + name matches the first element with that name anywhere in the
                // document; a missing element gives an empty string, not null.
                return document.SelectSingleNode("//" + name)?.InnerText ?? string.Empty;
            }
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
                // A missing key file, or one of any length other than 48 bytes, is replaced with
                // 48 fresh random bytes that overwrite what was there.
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

                // The 48 bytes split as the key from bytes 0-31 and the IV from bytes 32-47.
                rijndaelKey = new byte[32];
                rijndaelIV = new byte[16];
                Buffer.BlockCopy(data, 0, rijndaelKey, 0, 32);
                Buffer.BlockCopy(data, 32, rijndaelIV, 0, 16);
            }
        }
    }
}
