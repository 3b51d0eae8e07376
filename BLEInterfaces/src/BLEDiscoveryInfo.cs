using System.Collections.Generic;

namespace BLEInterfaces
{
    /// <summary>
    /// One device found by a scan, in the form DiscoverDevices returns. ExtraData holds the
    /// transceiver's own discovery record of the device.
    /// </summary>
    public class BLEDiscoveryInfo
    {
        public BLEDiscoveryInfo(BLEAddress address, double signalStrength)
        {
            Address = address;
            SignalStrength = signalStrength;
            ScanResponseData = new List<string>();
        }

        public BLEAddress Address { get; private set; }

        public double SignalStrength { get; private set; }

        public object ExtraData { get; set; }

        public List<string> ScanResponseData { get; private set; }

        public bool IsConnectionPastThreeMinWindow { get; set; }
    }
}
