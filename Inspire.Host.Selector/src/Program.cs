namespace Inspire.Host.Selector
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Inspire.OfficeSystem.Interfaces;

    internal class Program
    {
        private const string EXPECTED_START = "inspireremotefitting://";

        public static void Main(string[] args)
        {
            string url = GetURLFromArgs(args);
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            string osName = GetOSName(url);
            if (string.IsNullOrEmpty(osName))
            {
                return;
            }

            string processName = GetProcessName(osName);
            if (string.IsNullOrEmpty(processName))
            {
                return;
            }

            // A running host gets no second process; the URL is only stored, and only if the
            // target folder exists.
            if (IsInspireAlreadyRunning(processName))
            {
                SaveRemoteFittingInfo(url);
                return;
            }

            StartInspireHost(url, osName, GetModuleId(url));
        }

        private static string GetURLFromArgs(string[] args)
        {
            // Zero or several arguments give an empty result, which makes Main exit.
            if (args.Length != 1)
            {
                return string.Empty;
            }

            string url = args.Single();
            // The prefix check ignores case. GetUrlParams strips the prefix by its length, so the
            // casing used there has no effect.
            if (!url.StartsWith(EXPECTED_START, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            return url;
        }

        private static IDictionary<string, string> GetUrlParams(string url)
        {
            return url.Substring(EXPECTED_START.Length).Split('&').Select(parameter => parameter.Split('=')).ToDictionary(kvp => kvp[0], kvp => kvp[1]);
        }

        private static string GetOSName(string url)
        {
            string osName = string.Empty;
            if (!GetUrlParams(url).TryGetValue("osName", out osName))
            {
                return string.Empty;
            }

            return osName;
        }

        private static string GetModuleId(string url)
        {
            string moduleId = string.Empty;
            if (!GetUrlParams(url).TryGetValue("moduleId", out moduleId))
            {
                return string.Empty;
            }

            return moduleId;
        }

        /// <summary>
        /// Get the process name of the Inspire Module.
        /// </summary>
        private static string GetProcessName(string osName)
        {
            string moduleName = string.Empty;
            // Only "NOAH4" and "PB" are recognised, with exact case. For example, "PB" gives
            // "Zenrovio.Inspire.Host.PatientBase". Any other value returns empty and Main stops.
            switch (osName)
            {
                case "NOAH4":
                    moduleName = "Noah4Host";
                    break;
                case "PB":
                    moduleName = "PatientBase";
                    break;
                default:
                    return moduleName;
            }

            return string.Format(CultureInfo.InvariantCulture, "Zenrovio.Inspire.Host.{0}", moduleName);
        }

        private static bool IsInspireAlreadyRunning(string processName)
        {
            // GetProcessesByName matches names without the ".exe" extension, which is why
            // GetProcessName does not add one.
            return Process.GetProcessesByName(processName).Length != 0;
        }

        private static void SaveRemoteFittingInfo(string uri)
        {
            string inspireOSFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories", "InspireOS");
            if (!Directory.Exists(inspireOSFolder))
            {
                return;
            }

            string remoteFittingFile = Path.Combine(inspireOSFolder, "RemoteFitting.txt");

            // File.Delete does not throw when the file is absent, so the first write works the
            // same as later ones.
            File.Delete(remoteFittingFile);
            File.WriteAllText(remoteFittingFile, uri);

            return;
        }

        private static void StartInspireHost(string uri, string osName, string moduleId)
        {
            string pathToExec = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // For NOAH4, the manufacturer shortcut is tried first and the .exe is the fallback.
            // For PB, both calls give the same .exe. An empty file name leaves a directory path,
            // which File.Exists reports as false.
            string fileName = Path.Combine(pathToExec, GetFileName(osName, moduleId, false));
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(pathToExec, GetFileName(osName, moduleId, true));
            }

            if (!File.Exists(fileName))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(fileName, QuoteArgument(uri)));
        }

        private static string QuoteArgument(string argument)
        {
            // Backslashes are buffered because they only need escaping when a quote follows. A run
            // of n backslashes before '"' becomes 2n+1. For example, a\"b becomes "a\\\"b".
            var quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                quoted.Append('\\', c == '"' ? (backslashes * 2) + 1 : backslashes);
                backslashes = 0;
                quoted.Append(c);
            }

            // Trailing backslashes are doubled so they do not escape the closing quote. For
            // example, ab\ becomes "ab\\".
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        private static string GetFileName(string osName, string moduleId, bool forceExe)
        {
            string file = string.Empty;
            switch (osName)
            {
                case "NOAH4":
                    if (forceExe)
                    {
                        file = string.Format(CultureInfo.InvariantCulture, "{0}.exe", GetProcessName(osName));
                        break;
                    }

                    file = GetShortcutForOfficeSystem(moduleId);
                    break;
                case "PB":
                    file = string.Format(CultureInfo.InvariantCulture, "{0}.exe", GetProcessName(osName));
                    break;
            }
            return file;
        }

        private static string GetShortcutForOfficeSystem(string moduleID)
        {
            int manufacturerId;
            // A module id that is empty or not numeric gives an empty shortcut name, so
            // StartInspireHost falls back to the .exe.
            if (!Int32.TryParse(moduleID, NumberStyles.Any, CultureInfo.InvariantCulture, out manufacturerId))
            {
                return string.Empty;
            }

            // An unknown manufacturer id returns null here, which also leads to the .exe fallback.
            IManufacturerInfo info = ManufacturerInfos.Instance.GetByModuleID(manufacturerId);
            if (info == null)
            {
                return string.Empty;
            }

            return info.GetManufacturerShortcutPath();
        }
    }
}
