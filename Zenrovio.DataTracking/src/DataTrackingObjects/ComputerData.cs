/*
 * Gathers a snapshot of the host machine for data tracking. The constructor fills the quick values
 * at once: domain membership, time zone, daylight saving flag, and the assembly and runtime
 * versions. It blanks most other text fields. GetComputerDetails must be called afterwards to read
 * DNS, WMI and the registry for the IP address, memory, processor count, manufacturer, model and
 * operating system fields. Application name and version, updater GUID, audience and locale are
 * left for the caller to set. Because the constructor already runs a WMI query through
 * DetermineZenrovioMachine, creating an instance depends on WMI being reachable.
 */
using System;
using System.Globalization;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Class containing methods and data for collecting data about the computer on which a copy of Inspire is running.
    /// </summary>
    public class ComputerData
    {
        public ComputerData()
        {
            //set the default values
            this.IsZenrovioMachine = DetermineZenrovioMachine();
            this.ComputerManufacturer = string.Empty;
            this.ComputerNumberofProcessors = string.Empty;
            this.ComputerTotalPhysicalMemory = string.Empty;
            this.OSName = string.Empty;
            this.OsLanguage = string.Empty;
            this.OSLocale = string.Empty;
            this.OSProductID = string.Empty;
            this.OSServicePackMajorVersion = string.Empty;
            this.OSServicePackMinorVersion = string.Empty;
            this.IpAddressInternal = string.Empty;
            this.IPAddressExternal = string.Empty;
            // This stores the standard zone name even while daylight saving applies.
            // DaylightSavingsInEffect records that flag separately, as it stood when the object
            // was created.
            this.CurrentTimeZone = TimeZone.CurrentTimeZone.StandardName;
            this.DaylightSavingsInEffect = TimeZone.CurrentTimeZone.IsDaylightSavingTime(System.DateTime.Now);
            // This is the version of the data tracking assembly itself, not of the hosting
            // application.
            this.DataTrackingVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            //populate the currently used .Net Framework version
            this.RuntimeVersion = GetRuntimeVersion();
        }

        /// <summary>
        /// Collects the details of the computer's processor(s), memory, operating system and network card(s).
        /// </summary>
        /// <exception cref="System.Management.ManagementException">Thrown when an error occurs while enumerating the properties of the ManagementObject.</exception>
        public void GetComputerDetails()
        {
            //Populate the Internal IP address
            foreach (IPAddress ipA in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                // Only the first IPv4 address listed for the host name is kept, and IPv6 entries
                // are skipped. If the list has no IPv4 address, IpAddressInternal keeps the empty
                // value set by the constructor.
                if (ipA.AddressFamily == AddressFamily.InterNetwork)
                {
                    this.IpAddressInternal = ipA.ToString();
                    break;
                }
            }

            // The Capacity of each memory module is summed in bytes. For example, two 8 GiB
            // modules give 17179869184, which is then stored as an invariant-culture string.
            double totalMemory = 0.0;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ObjectQuery("select * from Win32_PhysicalMemory"));
            foreach (ManagementObject info in searcher.Get())
            {
                totalMemory += Convert.ToDouble(info.GetPropertyValue("Capacity"), CultureInfo.InvariantCulture);
            }

            this.ComputerTotalPhysicalMemory = totalMemory.ToString(CultureInfo.InvariantCulture);

            //Get the number of processors on the system
            int numberProcessors = Environment.ProcessorCount;
            // Environment.ProcessorCount counts logical processors, so this value can be higher
            // than the number of physical chips.
            this.ComputerNumberofProcessors = numberProcessors.ToString(CultureInfo.InvariantCulture);

            //Get the computer details
            searcher = new ManagementObjectSearcher(new ObjectQuery("Select * from Win32_ComputerSystem"));
            // Only the first Win32_ComputerSystem instance is read; the loop breaks after it.
            foreach (ManagementObject mCompSystem in searcher.Get())
            {
                this.ComputerManufacturer = mCompSystem.GetPropertyValue("Manufacturer").ToString();
                this.ComputerModel = mCompSystem.GetPropertyValue("Model").ToString();
                break;
            }

            //Get the Operating System details
            searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            // As above, only the first Win32_OperatingSystem instance is used.
            foreach (ManagementObject os in searcher.Get())
            {
                this.OSName = os.GetPropertyValue("Caption").ToString();
                this.OsLanguage = os.GetPropertyValue("OSLanguage").ToString();
                this.OSLocale = os.GetPropertyValue("Locale").ToString();
                // This field holds the registry ReleaseId value. Registry.GetValue returns null
                // when the key is missing, which the ?. carries through as null, and returns the
                // empty default when only the value is missing.
                this.OSProductID = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "")?.ToString();
                this.OSServicePackMajorVersion = os.GetPropertyValue("ServicePackMajorVersion").ToString();
                this.OSServicePackMinorVersion = os.GetPropertyValue("ServicePackMinorVersion").ToString();
                break;
            }
        }

        /// <summary>
        /// Returns the version string of the common language runtime that the current process is
        /// loaded in.
        /// </summary>
        public string GetRuntimeVersion()
        {
            return RuntimeEnvironment.GetSystemVersion();
        }

        public bool IsZenrovioMachine { get; set; }
        public string ComputerManufacturer { get; set; }
        /// <summary>
        /// Unlike most text fields, ComputerModel is not blanked by the constructor and stays null
        /// until GetComputerDetails sets it.
        /// </summary>
        public string ComputerModel { get; set; }
        public string ComputerNumberofProcessors { get; set; }
        public string ComputerTotalPhysicalMemory { get; set; }
        public string OSName { get; set; }
        public string OsLanguage { get; set; }
        public string OSLocale { get; set; }
        public string OSProductID { get; set; }
        public string OSServicePackMajorVersion { get; set; }
        public string OSServicePackMinorVersion { get; set; }
        public string IpAddressInternal { get; set; }
        public string IPAddressExternal { get; set; }
        public string CurrentTimeZone { get; set; }
        public bool DaylightSavingsInEffect { get; set; }
        /// <summary>
        /// These fields are set by the caller; neither the constructor nor GetComputerDetails fills
        /// them.
        /// </summary>
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        /// <summary>
        /// DataTrackingVersion and RuntimeVersion are assigned only in the constructor.
        /// </summary>
        public string DataTrackingVersion { get; private set; }
        public string RuntimeVersion { get; private set; }
        public string UpdaterGUID { get; set; }
        public string TargetAudience { get; set; }
        public string InspireLocale { get; set; }

        /// <summary>
        /// Determines whether the current computer is a Zenrovio machine by looking at its domain.
        /// </summary>
        /// <returns>Returns true when it is a Zenrovio machine based on being joined to one of the designated Zenrovio domains.</returns>
        private static bool DetermineZenrovioMachine()
        {
            // Binds to the Win32_ComputerSystem instance keyed by this machine's name. Get loads
            // its properties before they are read.
            using (ManagementObject user = new ManagementObject(
                string.Format(CultureInfo.InvariantCulture, "Win32_ComputerSystem.Name='{0}'", Environment.MachineName)))
            {
                user.Get();

                // A machine not joined to a domain returns false before Domain is compared, so a
                // workgroup name can never match.
                if ((bool)user["PartOfDomain"] == false)
                    return false;

                string domain = user["Domain"].ToString();
                // Either of the two domain names matches, ignoring case; any other domain gives
                // false.
                return string.Equals(domain, "corp.example", StringComparison.OrdinalIgnoreCase) || string.Equals(domain, "branch.example", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Reads the SP value from a version registry key and turns it into a suffix. For example,
        /// a value of 2 gives " SP2", while a missing value or 0 gives null.
        /// </summary>
        private string GetServicePackLevel(RegistryKey dotNetVersionKey)
        {
            object spValue = dotNetVersionKey.GetValue("SP");
            if (spValue != null)
            {
                int servicePackMinorVersionNumber = (int)spValue;
                if (servicePackMinorVersionNumber > 0)
                {
                    return " SP" + servicePackMinorVersionNumber.ToString(CultureInfo.InvariantCulture);
                }
            }
            return null;
        }
    }
}
