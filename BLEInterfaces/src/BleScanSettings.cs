using System.Collections.Generic;

namespace BLEInterfaces
{
    /// <summary>
    /// How a transceiver scans for aids. A new instance scans for 2000 ms for the maker's devices
    /// only and does not filter by signal strength.
    /// </summary>
    public class BleScanSettings
    {
        public BleScanSettings()
        {
            RssiFilterThreshold = -62;
            ScanDurationInMilliseconds = 2000;
            IncludeOnlyZenrovioDevices = true;
        }

        /// <summary>
        /// Copies every setting; the address filter list is copied too, so the two instances can
        /// be changed independently.
        /// </summary>
        public BleScanSettings(BleScanSettings other)
        {
            PerformRssiFiltering = other.PerformRssiFiltering;
            RssiFilterThreshold = other.RssiFilterThreshold;
            ScanDurationInMilliseconds = other.ScanDurationInMilliseconds;
            ReturnOnFirstMatchingDeviceFound = other.ReturnOnFirstMatchingDeviceFound;
            DeviceMacAddressFilter = other.DeviceMacAddressFilter == null ? null : new List<string>(other.DeviceMacAddressFilter);
            IncludeOnlyZenrovioDevices = other.IncludeOnlyZenrovioDevices;
        }

        public bool PerformRssiFiltering { get; set; }

        /// <summary>
        /// In dBm; with filtering on, a device heard more weakly than this is left out.
        /// </summary>
        public int RssiFilterThreshold { get; set; }

        public int ScanDurationInMilliseconds { get; set; }

        public bool ReturnOnFirstMatchingDeviceFound { get; set; }

        /// <summary>
        /// When set, only devices with one of these addresses are reported.
        /// </summary>
        public List<string> DeviceMacAddressFilter { get; set; }

        public bool IncludeOnlyZenrovioDevices { get; set; }
    }
}
