using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Noah4.Cloud
{
    public class CloudAppNoah4Root : ICloudAppOfficeSystemRoot
    {
        private static CloudAppNoah4Root _instance = null;
        /// <summary>
        /// Lazy singleton with no lock, so two threads calling it at the same time could each
        /// create an instance.
        /// </summary>
        public static CloudAppNoah4Root Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CloudAppNoah4Root();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Needs a version of exactly three dot-separated parts. For example, "4.3.0" gives true
        /// and "4.2.1" gives false. Only the second part is compared with 3, and the first part is
        /// parsed but not used. A part that does not parse counts as 0.
        /// </summary>
        public bool SupportsRemoteProgrammingIntegration
        {
            get
            {
                var versionComponents = Version?.Split('.');
                if(versionComponents?.Length == 3)
                {
                    Int32.TryParse(versionComponents[0], System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.CurrentCulture, out int noahMajorVersion);

                    Int32.TryParse(versionComponents[1], System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.CurrentCulture, out int noahMinorVersion);

                    return noahMinorVersion >= 3;
                }

                return false;
            }
        }

        /// <summary>
        /// A new API wrapper is built and disposed on every read, so each check of
        /// SupportsRemoteProgrammingIntegration queries the version again.
        /// </summary>
        private string Version
        {
            get
            {
                IModuleAPI moduleAPI;

                if (IsNoah4Installed())
                {
                    moduleAPI = new HimsaModuleAPIWrapper();
                }
                else
                {
                    moduleAPI = new NullModuleAPIWrapper();
                }

                // Dispose is skipped if GetVersion throws, because there is no try/finally.
                var version = moduleAPI.GetVersion();
                moduleAPI.Dispose();

                return version;
            }            
        }

        private static bool IsNoah4Installed()
        {
            // Get the 32-bit view of the Registry.
            var installedKeyValue = Get32BitRegistryValue(
               Microsoft.Win32.RegistryHive.LocalMachine,
               @"SOFTWARE\HIMSA\Installationinfo\Noah\v4",
               "Installed");

            // The cast assumes the value is stored as a DWORD; any other registry type throws
            // InvalidCastException. A missing key or value, or 0, means not installed.
            if (installedKeyValue != null && (int)installedKeyValue != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the specified 32-bit value out of the 32-bit view of the Registry. This is specifically needed due to the fact that this is a 32-bit process and
        /// there exist some keys in the 32-bit view of the Registry that are absent in the default (64-bit view) Registry.
        /// </summary>
        /// <param name="rootKey">The Registry hive containing the Registry key.</param>
        /// <param name="keyName">The Registry key containing the Registry value.</param>
        /// <param name="valueName">The Registry value.</param>
        /// <returns>The requested value from the 32-bit view of the Registry.</returns>
        private static Object Get32BitRegistryValue(Microsoft.Win32.RegistryHive rootKey, string keyName, String valueName)
        {
            object returnValue = null;
            // OpenSubKey returns null when the key is missing, and the using statement accepts
            // null, so a missing key gives a null result rather than an exception.
            using (var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(rootKey, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(keyName, false))
            {
                if (registryKey != null)
                {
                    returnValue = registryKey.GetValue(valueName);
                }
            }

            return returnValue;
        }

    }
}
