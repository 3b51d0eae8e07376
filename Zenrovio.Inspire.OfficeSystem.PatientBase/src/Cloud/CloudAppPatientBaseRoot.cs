/*
 * Reports whether PatientBase supports remote programming integration by checking for a registry
 * value, read through the 32-bit registry view under HKEY_LOCAL_MACHINE. The class is a lazily
 * created singleton, and it keeps no cached state.
 */
using Microsoft.Win32;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Cloud
{
    public class CloudAppPatientBaseRoot : ICloudAppOfficeSystemRoot
    {
        #region Singleton

        static CloudAppPatientBaseRoot()
        {
        }

        private static CloudAppPatientBaseRoot _instance;
        public static CloudAppPatientBaseRoot Instance
        {
            get
            {
                // The instance is created on first access to Instance, and later reads return the
                // same object.
                if (_instance == null)
                {
                    _instance = new CloudAppPatientBaseRoot();
                }

                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// The registry is read again on every get, so the result follows the registry as it is at
        /// that moment.
        /// </summary>
        public bool SupportsRemoteProgrammingIntegration => IsPatientBaseInstalled();

        private static bool IsPatientBaseInstalled()
        {
            object uninstallKey = Get32BitRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Zenrovio Laboratories\PFS.NET", "UninstallKey.PB");
            // Only the value's presence counts, and its contents are ignored.
            return uninstallKey != null;
        }

        private static object Get32BitRegistryValue(RegistryHive rootKey, string keyName, string valueName)
        {
            // Registry32 reads the 32-bit view even from a 64-bit process.
            RegistryKey baseKey = RegistryKey.OpenBaseKey(rootKey, RegistryView.Registry32);

            object returnValue = null;

            using (RegistryKey targetKey = baseKey.OpenSubKey(keyName, false))
            {
                // A missing key leaves returnValue null, which reports the product as not
                // installed.
                if (targetKey != null)
                {
                    returnValue = targetKey.GetValue(valueName);
                }
            }

            return returnValue;
        }
    }

}
