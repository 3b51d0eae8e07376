/*
 * Handles two kinds of registry work: a single string value written under the setup's own key, and
 * the keys and values an install item declares, with Root naming the hive. For an item,
 * RunRegistryKeys either creates everything or removes it, depending on Uninstall. Value text is
 * converted to the declared kind by ToData before it is written. Any failure, including an unknown
 * root or unparsable data, is caught and reported as false.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Writes the setup's own values under the PFS.NET key of the local machine, and applies the
    /// RegistryEntries of an install item.
    /// </summary>
    public class RegistryEntries
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(RegistryEntries));

        /// <summary>
        /// Same key that the setup reads LastInstallOnDemand and writes InstallComplete under.
        /// </summary>
        public static string SetupKeyPath
        {
            get
            {
                // On 64-bit Windows the path names Wow6432Node explicitly, so the same physical
                // key is used whichever bitness the process runs as.
                return ProgramArgumentMode.Is64Bit()
                    ? @"SOFTWARE\Wow6432Node\Zenrovio Laboratories\PFS.NET"
                    : @"SOFTWARE\Zenrovio Laboratories\PFS.NET";
            }
        }

        public void WriteKey(string name, string value)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise. Writing under the
            // local machine needs administrative rights, and this method does not catch the
            // resulting exception.
            using (var key = Registry.LocalMachine.CreateSubKey(SetupKeyPath))
            {
                key.SetValue(name, value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Creates the item's keys and values, or removes them when the item is uninstalling.
        /// Returns false, after logging, when any entry fails.
        /// </summary>
        public bool RunRegistryKeys(InstallItem item)
        {
            try
            {
                // On uninstall, values are deleted before the key trees, so a value inside a
                // listed key is gone either way.
                if (item.Uninstall)
                {
                    foreach (var value in item.RegistryValues)
                    {
                        using (var key = OpenRoot(value.Root).OpenSubKey(value.Key, true))
                        {
                            if (key != null)
                            {
                                // With false as the second argument, a value that does not exist
                                // is skipped rather than throwing.
                                key.DeleteValue(value.Name, false);
                            }
                        }
                    }
                    foreach (var entry in item.RegistryKeys)
                    {
                        // A key tree that does not exist is likewise ignored.
                        OpenRoot(entry.Root).DeleteSubKeyTree(entry.Key, false);
                    }
                }
                else
                {
                    // Keys are created before values; CreateSubKey also creates any missing parent
                    // keys.
                    foreach (var entry in item.RegistryKeys)
                    {
                        // Close releases each handle at once, because these keys are only created,
                        // not used.
                        OpenRoot(entry.Root).CreateSubKey(entry.Key).Close();
                    }
                    foreach (var value in item.RegistryValues)
                    {
                        using (var key = OpenRoot(value.Root).CreateSubKey(value.Key))
                        {
                            key.SetValue(value.Name, ToData(value.Value, value.ValueKind), value.ValueKind);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("Registry entries of " + item.Name + " failed: " + ex);
                return false;
            }
        }

        private static Microsoft.Win32.RegistryKey OpenRoot(string root)
        {
            // A null root becomes empty text, falls to the default case, and its exception is
            // caught by RunRegistryKeys.
            switch ((root ?? string.Empty).ToUpperInvariant())
            {
                case "HKLM":
                case "HKEY_LOCAL_MACHINE":
                    return Registry.LocalMachine;
                case "HKCU":
                case "HKEY_CURRENT_USER":
                    return Registry.CurrentUser;
                case "HKCR":
                case "HKEY_CLASSES_ROOT":
                    return Registry.ClassesRoot;
                case "HKU":
                case "HKEY_USERS":
                    return Registry.Users;
                case "HKCC":
                case "HKEY_CURRENT_CONFIG":
                    return Registry.CurrentConfig;
                default:
                    throw new ArgumentException("Unknown registry root: " + root);
            }
        }

        /// <summary>
        /// DWord and QWord take decimal or 0x-prefixed hex text, MultiString is split on ';' and
        /// Binary is hex text, two digits a byte.
        /// </summary>
        private static object ToData(string value, RegistryValueKind kind)
        {
            value = value ?? string.Empty;
            switch (kind)
            {
                case RegistryValueKind.DWord:
                    // "0xFFFFFFFF" parses as 4294967295; the unchecked cast gives -1, which the
                    // registry stores as the DWORD 0xFFFFFFFF.
                    return unchecked((int)ParseNumber(value));
                case RegistryValueKind.QWord:
                    return ParseNumber(value);
                case RegistryValueKind.MultiString:
                    // "a;b" gives two strings, while an empty value gives one empty string.
                    return value.Split(';');
                case RegistryValueKind.Binary:
                    // An odd trailing digit is ignored, so "0A1" gives the single byte 0x0A.
                    return Enumerable.Range(0, value.Length / 2)
                        .Select(i => byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                        .ToArray();
                default:
                    return value;
            }
        }

        private static long ParseNumber(string value)
        {
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                // "0x1F" parses as 31. A leading minus sign is accepted only on the decimal path.
                return long.Parse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
