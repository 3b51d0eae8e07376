using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Reads a feature's Checks: each InstallCheck names a local-machine registry value by CheckPath
    /// (key) and CheckItem (value name); an optional Version is the lowest version that counts as
    /// up to date. On 64-bit Windows the Zenrovio keys are read under Wow6432Node.
    /// </summary>
    public static class InstallCheck
    {
        /// <summary>
        /// "x64" holds on a 64-bit OS and "x86" on a 32-bit one; any other platform holds everywhere.
        /// </summary>
        public static bool CheckPlatform(string platform)
        {
            if (string.Equals(platform, "x64", StringComparison.OrdinalIgnoreCase))
                return Environment.Is64BitOperatingSystem;
            if (string.Equals(platform, "x86", StringComparison.OrdinalIgnoreCase))
                return !Environment.Is64BitOperatingSystem;
            return true;
        }

        /// <summary>
        /// True (the feature is an install candidate) when there are no checks, or when a checked
        /// value is missing or holds a version below the check's Version.
        /// </summary>
        public static bool Check(XElement checks)
        {
            var items = checks == null ? Enumerable.Empty<XElement>() : checks.Elements("InstallCheck");
            if (!items.Any())
                return true;
            foreach (var check in items)
            {
                var found = ReadValue(check);
                if (string.IsNullOrEmpty(found))
                    return true;
                var wanted = (string)check.Attribute("Version");
                Version foundVersion, wantedVersion;
                if (!string.IsNullOrEmpty(wanted) && Version.TryParse(wanted, out wantedVersion)
                    && Version.TryParse(found, out foundVersion) && foundVersion < wantedVersion)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the feature has checks and every checked value is present.
        /// </summary>
        public static bool Installed(XElement feature)
        {
            var checks = feature == null ? null : feature.Element("Checks");
            var items = checks == null ? Enumerable.Empty<XElement>() : checks.Elements("InstallCheck");
            return items.Any() && items.All(check => !string.IsNullOrEmpty(ReadValue(check)));
        }

        private static string ReadValue(XElement check)
        {
            var path = (string)check.Attribute("CheckPath") ?? string.Empty;
            var name = (string)check.Attribute("CheckItem") ?? string.Empty;
            if (CheckPlatform("x64"))
            {
                path = path.Replace("SOFTWARE\\Zenrovio", "SOFTWARE\\Wow6432Node\\Zenrovio");
            }
            using (var key = Registry.LocalMachine.OpenSubKey(path))
            {
                var value = key == null ? null : key.GetValue(name);
                return value == null ? null : value.ToString();
            }
        }
    }
}
