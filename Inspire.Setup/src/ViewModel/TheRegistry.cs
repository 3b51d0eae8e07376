/*
 * Reads registry values as strings from HKEY_LOCAL_MACHINE or HKEY_CLASSES_ROOT through one shared
 * helper. A missing key or value gives an empty string rather than null, so callers test results
 * with string.IsNullOrEmpty.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace Inspire.Setup.ViewModel
{
    internal class TheRegistry
    {
        #region methods
        internal string ReadRegistryValueHKLM(string key, string element)
        {
            RegistryKey hive = Registry.LocalMachine;
            return ReadRegistryValue(hive, key, element);
        }

        internal string ReadRegistryValueHKCR(string key, string element)
        {
            RegistryKey hive = Registry.ClassesRoot;
            return ReadRegistryValue(hive, key, element);

        }

        /// <summary>
        /// OpenSubKey with only a name opens the key read-only. Only NullReferenceException is
        /// caught, so any other exception from opening or reading the key reaches the caller.
        /// </summary>
        private string ReadRegistryValue(RegistryKey hive, string key, string element)
        {
            string rawValue = string.Empty;

            try
            {
                RegistryKey rkey = hive.OpenSubKey(key);

                if (rkey != null)
                {
                    // Values of any registry type are converted with ToString; for example, a
                    // DWORD of 1 becomes "1".
                    rawValue = rkey.GetValue(element)==null ? string.Empty : rkey.GetValue(element).ToString();
                }
            }
            catch (System.NullReferenceException ex)
            {
                Trace.WriteLine(ex.Message);
            }

            return rawValue;
        }
        #endregion
    }
}
