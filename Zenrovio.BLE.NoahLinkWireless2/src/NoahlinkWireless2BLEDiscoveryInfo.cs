/*
 * Wraps a discovered BLE device and its signal strength as an IBleDiscoveryInfo, flattening the
 * device's stored advertising data into records when the object is built. Advertisements therefore
 * holds only data present at construction.
 */
using BLEInterfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Nibelung2.CPD;
using Nibelung2.CPD.Device;
using Nibelung2.Domain;

namespace BLE.NoahLinkWireless2 {
    class NoahlinkWireless2BLEDiscoveryInfo : IBleDiscoveryInfo {
        public BLEAddress Address { get; private set; }

        public double SignalStrength { get; private set; }

        public IBleDevice  BleDevice { get; private set; }

        private List<ISingleAdvertisementData> _advertisementData = new List<ISingleAdvertisementData>();
        
        public ReadOnlyCollection<ISingleAdvertisementData> Advertisements { get { return _advertisementData.AsReadOnly(); } }

        public NoahlinkWireless2BLEDiscoveryInfo(IBleDevice bleDevice, int rssi) {
            // The flag passed to BLEAddress is true only for Public or BR_Edr address types.
            Address = new BLEAddress(bleDevice.Address, bleDevice.AddressType == BleAddressType.Public || bleDevice.AddressType == BleAddressType.BR_Edr);
            BleDevice = bleDevice;
            SignalStrength = rssi;

            ParseAdvertisements();
        }

        private void ParseAdvertisements() {
            // When no advertisements were received, the list stays empty.
            if (BleDevice?.AdvertisingDataStore.AdvertisementsReceived > 0) {
                _advertisementData = new List<ISingleAdvertisementData>();

                // Each data entry under each type key becomes one record, so a type with three
                // entries yields three records.
                foreach(var keypair in BleDevice.AdvertisingDataStore.AdData.DataTypes.Items) {
                    foreach(var data in keypair.Value) {
                        _advertisementData.Add(new NoahlinkWireless2SingleAdvertismentData(data));
                    }
                }
            }
        }
    }
}
