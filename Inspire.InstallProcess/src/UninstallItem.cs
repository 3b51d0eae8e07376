/*
 * Finds the locally cached MSI package for an installed product. GetUninstallMSI reads the product
 * code from a value under an HKEY_LOCAL_MACHINE key and converts it to the packed form that
 * Windows Installer uses for registry key names. It then looks up LocalPackage in the Installer
 * UserData products tree, first under the LocalSystem SID S-1-5-18 and then under the current
 * user's SID. Every miss ends in an empty string rather than null.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;

using Microsoft.Win32;

using log4net;


namespace Inspire.InstallProcess
{
    public class UninstallItem
    {
        private UninstallItem()
        {
        }

        public static string GetUninstallMSI(string path, string key)
        {
            string msiValue = string.Empty;
            string guid = GetGuid(path, key);
            if (!guid.Equals(string.Empty))
            {
                msiValue = GetStoredMSI(guid);
            }
            return msiValue;
        }

        private static string GetGuid(string path, string key)
        {
            string guid = string.Empty;
            try
            {
                // Opens the process's default registry view, unlike GetRegistryKey, which picks
                // the 64-bit view on 64-bit Windows.
                Microsoft.Win32.RegistryKey rk = Registry.LocalMachine.OpenSubKey(path);
                if (rk != null)
                    guid = rk.GetValue(key) == null ? string.Empty : rk.GetValue(key).ToString();
            }
            catch (NullReferenceException nex)
            {
                Trace.WriteLine(nex.Message);
                _log.Error(nex.Message);
            }
            return guid;
        }

        /// <summary>
        /// Returns null when the subkey is absent, and the base key itself for a null or empty
        /// path.
        /// </summary>
        public static Microsoft.Win32.RegistryKey GetRegistryKey(string keyPath)
        {
            Microsoft.Win32.RegistryKey hkeyBase = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                ((System.Environment.Is64BitOperatingSystem) ?
                RegistryView.Registry64 : RegistryView.Registry32));                    

            if (!string.IsNullOrEmpty(keyPath))
                return hkeyBase.OpenSubKey(keyPath);
            else
                return hkeyBase;
        }

        private static string GetStoredMSI(string guid)
        {
            string mangledGuid = MangleGuid(guid);
            string localPackage = string.Empty;

            bool usr = false;
            bool local = false;

            try
            {
                // A missing key makes GetRegistryKey return null, and a missing value makes
                // GetValue return null; either one throws here, and the catch moves on to the user
                // lookup.
                localPackage = GetRegistryKey(String.Format(
                    "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\{0}\\InstallProperties", mangledGuid))
                    .GetValue("LocalPackage").ToString();
                _log.Debug("Found uninstaller at: " + localPackage);

            }
            catch
            {
                usr = true;
            }

            if (usr)
            {
                try
                {
                    localPackage = GetRegistryKey(String.Format(
                        "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\{1}\\Products\\{0}\\InstallProperties", mangledGuid, WindowsIdentity.GetCurrent().User.Value))
                        .GetValue("LocalPackage").ToString();
                }
                catch
                {
                    local = true;
                }
            }

            if(usr && local)
            {
                localPackage = string.Empty;
                _log.Debug("Couldn't find uninstaller for guid: " + guid);

            }
            return localPackage;
        }

        #region Helper Methods
        /// <summary>
        /// Expects the 36-character hyphenated form once the braces are removed; the hyphens at
        /// offsets 8, 13, 18 and 23 are skipped. For {12345678-9ABC-DEF0-1234-56789ABCDEF0}, the
        /// first three groups reverse whole to 87654321, CBA9 and 0FED. The last two swap
        /// characters within each pair to 2143 and 6587A9CBED0F, giving
        /// 87654321CBA90FED21436587A9CBED0F. A shorter string throws from Substring, and
        /// GetStoredMSI calls this outside its try blocks.
        /// </summary>
        private static string MangleGuid(string guid)
        {
            guid = guid.Replace("{", "");
            guid = guid.Replace("}", "");
            string x1 = guid.Substring(0, 8);
            string x2 = guid.Substring(9, 4);
            string x3 = guid.Substring(14, 4);
            string x4 = guid.Substring(19, 4);
            string x5 = guid.Substring(24, 12);
            string xmx1 = ReverseStr(x1);
            string xmx2 = ReverseStr(x2);
            string xmx3 = ReverseStr(x3);
            string xmx4 = ReversePairs(x4);
            string xmx5 = ReversePairs(x5);
            string mangledGuid = xmx1 + xmx2 + xmx3 + xmx4 + xmx5;
            return mangledGuid;
        }

        private static string ReverseStr(string str)
        {
            int i = str.Length;
            string strRev = "";
            while (i > 0)
            {
                strRev += str.Substring(--i, 1);
            }
            return strRev;
        }

        /// <summary>
        /// Needs an even length; both callers pass 4 or 12 characters.
        /// </summary>
        private static string ReversePairs(string str)
        {
            string strRev = "";
            for (int i = 0; i < str.Length; i = i + 2)
            {
                string x = ReverseStr(str.Substring(i, 2));
                strRev += x;
            }
            return strRev;
        }
        #endregion

        static ILog _log = LogManager.GetLogger(typeof (UninstallItem));

    }
}
