/*
 * A process-wide singleton that reads the command-line switches and machine facts on demand and
 * holds the shared state that install steps and pages set during the run. Args must be assigned
 * before any switch property is read; until then every switch reads as absent. Each switch
 * property re-scans Args on every call, so nothing is cached. Registry reads go through
 * ReadLocalMachine, which turns any failure into null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using Microsoft.Win32;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// The setup's run mode, shared by the whole process: the switches it was started with
    /// (SILENT, LOG or LOG=file, RECORD, FORCE, STANDALONE, MODIFY, MANUFACTURER=name,
    /// ALLOPTIONS; a leading / or - is optional, case is ignored), what it found on the machine,
    /// and the outcome it reports at exit.
    /// </summary>
    public class ProgramArgumentMode
    {
        /// <summary>
        /// Created eagerly when the type initialises; the constructor is private, so Instance is
        /// the only copy.
        /// </summary>
        private static readonly ProgramArgumentMode _instance = new ProgramArgumentMode();
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ProgramArgumentMode));
        /// <summary>
        /// Starts empty, so GetSwitch can loop before Args is ever set.
        /// </summary>
        private string[] _args = new string[0];
        private Version _noahVersion;
        private bool _tracking;

        public static ProgramArgumentMode Instance { get { return _instance; } }

        private ProgramArgumentMode()
        {
            Name = string.Empty;
            Slides = string.Empty;
            FailedInstaller = string.Empty;
            // -10 means no outcome yet; a finished install sets 0 and a user cancel 1602.
            ExitCode = -10;
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public string[] Args
        {
            get { return _args; }
            // A null assignment becomes an empty array, keeping the same guarantee.
            set { _args = value ?? new string[0]; }
        }

        /// <summary>
        /// True when the switch was given, alone or with a value (NAME=value or NAME:value).
        /// </summary>
        public bool CheckCommandLine(string option)
        {
            return GetSwitch(option) != null;
        }

        /// <summary>
        /// The value of a NAME=value switch, empty for a bare NAME, null when absent.
        /// </summary>
        private string GetSwitch(string option)
        {
            // The first matching argument wins, and later repeats of the same switch are ignored.
            foreach (var arg in _args)
            {
                var a = arg.TrimStart('/', '-');
                // The split is at the first '=' or ':'. For example, "/LOG=C:\x.log" becomes
                // LOG=C:\x.log after trimming, cut is 3, the name is LOG and the value is
                // C:\x.log. "-LOG:C:\x.log" gives the same result, because only the first ':'
                // separates.
                var cut = a.IndexOfAny(new[] { '=', ':' });
                var name = cut < 0 ? a : a.Substring(0, cut);
                if (string.Equals(name, option, StringComparison.OrdinalIgnoreCase))
                {
                    // Surrounding quotes are dropped from the value, so LOG="C:\a b.log" yields
                    // C:\a b.log.
                    return cut < 0 ? string.Empty : a.Substring(cut + 1).Trim('"');
                }
            }
            return null;
        }

        public bool IsSilent { get { return CheckCommandLine("SILENT"); } }
        public bool IsLogging { get { return CheckCommandLine("LOG"); } }
        /// <summary>
        /// False for a bare LOG, which GetSwitch returns as an empty string, and also when LOG is
        /// absent.
        /// </summary>
        public bool IsLoggingWithFileName { get { return !string.IsNullOrEmpty(GetSwitch("LOG")); } }
        /// <summary>
        /// Null when LOG is absent and empty when it has no value, so callers should check
        /// IsLoggingWithFileName first.
        /// </summary>
        public string FileName { get { return GetSwitch("LOG"); } }
        public bool IsRecord { get { return CheckCommandLine("RECORD"); } }
        public bool IsForced { get { return CheckCommandLine("FORCE"); } }
        public bool IsStandAlone { get { return CheckCommandLine("STANDALONE"); } }

        public bool UserIsModifyingTheInstall()
        {
            return CheckCommandLine("MODIFY");
        }

        public string ManufacturerOverrideArgument()
        {
            return GetSwitch("MANUFACTURER") ?? string.Empty;
        }

        public string Name { get; set; }
        public string Slides { get; set; }
        public string FailedInstaller { get; set; }
        public int ExitCode { get; set; }
        public TimeSpan StartTime { get; set; }
        public bool NeedsCaching { get; set; }
        public bool HWExcel { get; set; }
        public bool InstallActive { get; set; }
        public bool MediaPlayerNeeded { get; set; }
        public int ServicePackNumber { get; set; }

        public Version GetNoahVersion()
        {
            return _noahVersion;
        }

        public void SetNoahVersion(Version version)
        {
            _noahVersion = version;
        }

        /// <summary>
        /// Windows version as major.minor, e.g. 6.1 for Windows 7.
        /// </summary>
        public double OSVersion
        {
            get
            {
                var v = Environment.OSVersion.Version;
                // The invariant culture keeps '.' as the decimal separator, so "6.1" parses the
                // same under every locale.
                return double.Parse(v.Major + "." + v.Minor, CultureInfo.InvariantCulture);
            }
        }

        public bool IsServer
        {
            get
            {
                var type = ReadLocalMachine(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "InstallationType");
                // Matches any InstallationType containing "Server", case-insensitively. A missing
                // value counts as not a server.
                return type != null && type.IndexOf("Server", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        public bool IsAdmin
        {
            get
            {
                // The identity holds a Windows token handle and is disposed once the role check is
                // done.
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }

        private static Assembly SetupAssembly
        {
            // GetEntryAssembly can be null, for example when managed code is started from
            // unmanaged code; this assembly is used then.
            get { return Assembly.GetEntryAssembly() ?? typeof(ProgramArgumentMode).Assembly; }
        }

        public Version CurrentVersion
        {
            get { return SetupAssembly.GetName().Version; }
        }

        /// <summary>
        /// The product version the setup is sold as (its informational version), else CurrentVersion.
        /// </summary>
        public Version MarketVersion
        {
            get
            {
                var attribute = SetupAssembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)
                    .OfType<AssemblyInformationalVersionAttribute>().FirstOrDefault();
                Version version;
                // Build metadata and prerelease tags are cut off before parsing, so
                // "2.5.1-beta+abc" gives 2.5.1. Text that still fails to parse falls back to
                // CurrentVersion.
                if (attribute != null && Version.TryParse(attribute.InformationalVersion.Split('+', '-')[0], out version))
                {
                    return version;
                }
                return CurrentVersion;
            }
        }

        /// <summary>
        /// The version recorded by an earlier install under the setup's key, or null.
        /// </summary>
        public Version PreviousVersion
        {
            get
            {
                Version version;
                // A missing key or value becomes empty text, which TryParse rejects, so the result
                // is null.
                return Version.TryParse(ReadLocalMachine(RegistryEntries.SetupKeyPath, "Version") ?? string.Empty, out version) ? version : null;
            }
        }

        public string SetupDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public string GetCPUInfo
        {
            get
            {
                // Falls back to the environment variable, then to "Unknown".
                var name = ReadLocalMachine(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString")
                    ?? Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "Unknown";
                // The logical processor count is appended, e.g. " x8" on eight logical processors.
                return name.Trim() + " x" + Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string GetRAMInfo
        {
            get
            {
                try
                {
                    ulong bytes = new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
                    // Integer division rounds down to whole mebibytes; 8589934592 bytes gives
                    // "8192 MB".
                    return (bytes / (1024 * 1024)).ToString(CultureInfo.InvariantCulture) + " MB";
                }
                catch (Exception)
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Usage records are written to the setup log while tracking is on.
        /// </summary>
        public void StartTracking(bool enabled)
        {
            _tracking = enabled;
        }

        public void StopTracking()
        {
            _tracking = false;
        }

        public void Track(Dictionary<string, string> properties)
        {
            // While tracking is off, records are dropped, not queued.
            if (_tracking)
            {
                foreach (var p in properties)
                {
                    _log.Info("Track: " + p.Key + " = " + p.Value);
                }
            }
        }

        public void TrackException(Dictionary<string, string> errors)
        {
            // Exceptions are logged whether or not tracking is on.
            foreach (var p in errors)
            {
                _log.Error("Track exception: " + p.Key + " = " + p.Value);
            }
        }

        /// <summary>
        /// Returns null for a missing key, a missing value or any exception such as denied access,
        /// so callers only ever need a null check.
        /// </summary>
        private static string ReadLocalMachine(string path, string name)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(path))
                {
                    var value = key == null ? null : key.GetValue(name);
                    return value == null ? null : value.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
