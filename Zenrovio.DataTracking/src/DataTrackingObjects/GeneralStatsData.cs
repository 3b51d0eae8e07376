/*
 * Collects machine, display and runtime details from WMI queries, the registry and the WinForms
 * and WPF screen APIs, alongside program values that callers fill in later. The constructor
 * gathers everything once, with each read wrapped in Read, so a failing source leaves an empty
 * string or a zero instead of throwing. Query turns each WMI instance into one string, and the
 * constructor joins instances with ", ", so two processors give "Name1, Name2".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// General statistics of the program and the computer it runs on. The program's own values (version,
    /// updater, preferences, office system, programmers, modules) are set by the caller; the computer's values
    /// are read when the object is made, each left at its default when it can't be read.
    /// </summary>
    public class GeneralStatsData
    {
        /// <summary>
        /// Machine values are read only here, so a later change such as an added monitor shows up
        /// only in a new instance.
        /// </summary>
        public GeneralStatsData()
        {
            MachineName = Environment.MachineName;
            OSBitWidth = Environment.Is64BitOperatingSystem ? 64 : 32;
            CPUName = Read(() => string.Join(", ", Query("Win32_Processor", "Name")));
            CpuSpeeds = Read(() => string.Join(", ", Query("Win32_Processor", "MaxClockSpeed")));
            VideoCards = Read(() => string.Join(", ", Query("Win32_VideoController", "Name")));
            // Array-valued WMI properties are joined with "/" inside one instance by Query, so one
            // enclosure reporting two types gives "a/b" while two enclosures give "a, b".
            ChassisTypes = Read(() => string.Join(", ", Query("Win32_SystemEnclosure", "ChassisTypes")));
            // Registry.GetValue gives null when the key is absent and the given default when only
            // the value is missing; both end up as an empty string.
            HighestDotNetVersion = Read(() => Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Version", string.Empty), CultureInfo.InvariantCulture));
            BrowserName = Read(() => Convert.ToString(Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId", string.Empty), CultureInfo.InvariantCulture));
            // The lambda returns null only to fit Read; if a call throws partway, properties set
            // before it keep their values and the rest stay zero.
            Read(() =>
            {
                ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
                PrimaryScreenResolutionWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                PrimaryScreenResolutionHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                return null;
            });
            Read(() =>
            {
                // WPF keeps the rendering tier in the high word of Tier, so the shift leaves 0, 1
                // or 2.
                GraphicsTier = RenderCapability.Tier >> 16;
                FontSize = SystemFonts.MessageFontSize;
                // Stored as the invariant text "True" or "False", not as a bool.
                SupportsTouch = (Tablet.TabletDevices.Count > 0).ToString(CultureInfo.InvariantCulture);
                return null;
            });
        }

        public string InspireVersion { get; set; } = string.Empty;
        public bool IsUpdaterInstalled { get; set; }
        public bool IsUpdaterOn { get; set; }
        public string UpdaterGUID { get; set; } = string.Empty;
        public string UserPreferences { get; set; } = string.Empty;
        public string MachineName { get; set; }
        public string CpuSpeeds { get; set; }
        public string CPUName { get; set; }
        public string VideoCards { get; set; }
        public string ChassisTypes { get; set; }
        public int ScreenCount { get; set; }
        public int PrimaryScreenResolutionWidth { get; set; }
        public int PrimaryScreenResolutionHeight { get; set; }
        public int OSBitWidth { get; set; }
        public string OfficeSystem { get; set; } = string.Empty;
        public string ActiveOfficeSystem { get; set; } = string.Empty;
        public string ProgrammerNames { get; set; } = string.Empty;
        public string HighestDotNetVersion { get; set; }
        public int GraphicsTier { get; set; }
        public double FontSize { get; set; }
        public string BrowserName { get; set; }
        public string BrowserVersion { get; set; } = string.Empty;
        public string ModulesInstalled { get; set; } = string.Empty;
        public string InstalledComponents { get; set; } = string.Empty;
        public string SupportsTouch { get; set; } = string.Empty;

        /// <summary>
        /// Records the office system the program was launched from, or that it runs standalone.
        /// </summary>
        public void SetActiveOfficeSystem(string officeSystemName, bool isLaunchedAsStandalone)
        {
            // A null name becomes empty; when standalone, ActiveOfficeSystem is "Standalone"
            // whatever the name, otherwise it matches OfficeSystem.
            OfficeSystem = officeSystemName ?? string.Empty;
            ActiveOfficeSystem = isLaunchedAsStandalone ? "Standalone" : OfficeSystem;
        }

        private static string Read(Func<string> read)
        {
            try
            {
                // Null also maps to empty, so every string set through Read is non-null.
                return read() ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static IEnumerable<string> Query(string wmiClass, string property)
        {
            List<string> values = new List<string>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
            {
                foreach (ManagementObject item in searcher.Get())
                {
                    object value = item.GetPropertyValue(property);
                    // Arrays of value types, such as integer arrays, can't be cast to object[], so
                    // ToObjects boxes each element into a new object[] first; scalars go through
                    // Convert.ToString, where null gives an empty string.
                    values.Add(value is Array array ? string.Join("/", (object[])ToObjects(array)) : Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            return values;
        }

        private static object[] ToObjects(Array array)
        {
            object[] objects = new object[array.Length];
            array.CopyTo(objects, 0);
            return objects;
        }
    }
}
