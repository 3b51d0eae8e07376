using System.Collections.Generic;
using System.Collections.ObjectModel;
using BLEInterfaces;
using Nibelung.CPD.Device;

namespace BLE.NoahLinkWireless
{
    /// <summary>
    /// Discovery information for a BLE device, holding its address, signal strength and advertisement data.
    /// </summary>
    public class NoahlinkWirelessBleDiscoveryInfo : IBleDiscoveryInfo
    {
        private List<ISingleAdvertisementData> _advertisementData = new List<ISingleAdvertisementData>();

        public NoahlinkWirelessBleDiscoveryInfo(IBleDevice bleDevice)
        {
            // Both the plain public type and the resolvable-private-from-public type count as
            // public; every other address type is marked non-public.
            Address = new BLEAddress(bleDevice.Address, bleDevice.AddressType == BleAddressType.ADDR_TYPE_PUBLIC || bleDevice.AddressType == BleAddressType.ADDR_TYPE_RPA_PUBLIC );
            BleDevice = bleDevice;
            // BleDevice must be assigned before this call, because parsing reads the device
            // through the property.
            ParseAdvertisements();
        }

        /// <summary>
        /// Gets the address of the BLE device
        /// </summary>
        public BLEInterfaces.BLEAddress Address { get; private set; }
        /// <summary>
        /// Gets the signal strength indicator
        /// </summary>
        public double SignalStrength => BleDevice.RSSI;

        /// <summary>
        /// Gets the device being advertised
        /// </summary>
        public IBleDevice BleDevice { get; private set; }

        /// <summary>
        /// Gets the collection of SingleAdvertisementData objects associated with this id
        /// </summary>
        public ReadOnlyCollection<ISingleAdvertisementData> Advertisements => _advertisementData.AsReadOnly();

        /// <summary>
        /// Extracts all the single advertisement data structures from the device's advertisement data
        /// </summary>
        private void ParseAdvertisements()
        {
            // A null device or zero received advertisements leaves the empty list from the field
            // initializer, so Advertisements is never null.
            if ((BleDevice?.AdvertisementsReceived ?? 0) > 0)
            {
                // Parsing builds a new list instead of adding to the old one.
                _advertisementData = new List<ISingleAdvertisementData>();
                // parse the advertisements
                foreach (var advert in BleDevice.AdData.DataTypes.Items)
                {
                    // One data type can hold several entries, and each one becomes its own
                    // advertisement item, so the list can hold more items than there are data
                    // types.
                    foreach (var data in advert.Value)
                    {
                        var advertisement = new NoahlinkWirelessSingleAdvertismentData(data);
                        _advertisementData.Add(advertisement);
                    }
                }
            }
        }
    }
}
