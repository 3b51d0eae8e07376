using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telriria.Programmer;
using BLEInterfaces;
using BLE.ZenvaTec.A1PExtensions;

namespace BLE.ZenvaTec
{
    /// <summary>
    /// Discovery result for one aid, built either from a live scan advertisement or from a
    /// peripheral that was loaded as already bonded.
    /// </summary>
    public class ZenvaTecBLEDiscoveryInfo : IBleDiscoveryInfo
    {
        private readonly List<ISingleAdvertisementData> _advertisementData = new List<ISingleAdvertisementData>();

        public IBLEPeripheral BLEPeripheral { get; private set; }
        public IDictionary<string, byte[]> TelririaAdvertisementData { get; }
        public bool IsConnectable { get; }
        public bool IsLoadedPeripheral { get; }

        #region IBleDiscoveryInfo Implementation

        public BLEAddress Address { get; private set; }

        public double SignalStrength => BLEPeripheral.RSSI;

        public ReadOnlyCollection<ISingleAdvertisementData> Advertisements => _advertisementData.AsReadOnly();
        #endregion

        /// <summary>
        /// Scan-time constructor: every advertisement entry is copied into Advertisements so the
        /// transceiver can filter on manufacturer data or service list.
        /// </summary>
        public ZenvaTecBLEDiscoveryInfo(IBLEPeripheral blePeripheral, IDictionary<string, byte[]> advertisementData, bool isConnectable)
        {
            Address = blePeripheral.GetFakeAddress();
            TelririaAdvertisementData = advertisementData;
            IsConnectable = isConnectable;
            BLEPeripheral = blePeripheral;
            IsLoadedPeripheral = false;

            ParseAdvertisements();
        }

        /// <summary>
        /// Constructor for loaded (bonded) peripherals, which arrive without advertisement data;
        /// TelririaAdvertisementData stays null and IsConnectable false here.
        /// </summary>
        public ZenvaTecBLEDiscoveryInfo(IBLEPeripheral blePeripheral)
        {
            Address = blePeripheral.GetFakeAddress();
            BLEPeripheral = blePeripheral;
            IsLoadedPeripheral = true;
            
            // Hack to get around an issue where we are only connecting to bonded devices, but our transceiver requires this advertisement data to identify aids of our interest 
            _advertisementData.Add(new ZenvaTecSingleAdvertisementData("0xFF", new byte[] { 0xBA, 0x00 })); // "BA 00" is the manufacturer id for Zenrovio advertisements
        }

        private void ParseAdvertisements()
        {
            foreach (var advPair in TelririaAdvertisementData)
            {
                _advertisementData.Add(new ZenvaTecSingleAdvertisementData(advPair.Key, advPair.Value));
            }
        }
    }
}
