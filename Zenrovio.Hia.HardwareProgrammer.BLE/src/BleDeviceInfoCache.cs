#region Namespaces
using System;
using System.Linq;
#endregion

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
    using BLEInterfaces;

    /// <summary>
    /// Bundles relevant information about a BLE Device
    /// </summary>
    public class BleDeviceInfoCache
    {
        /// <summary>
        /// BleDeviceInfoCache is created when an iHearingAid device discovery info is available.
        /// </summary>
        /// <param name="bleDiscoveryInfo">Data class about the iHearingAid device</param>
        public BleDeviceInfoCache(IBleDiscoveryInfo bleDiscoveryInfo)
        {
            BleAddress = bleDiscoveryInfo.Address;
            // At construction any 0xFF advertisement sets this flag, without the two-byte prefix
            // check that HasManufacturerDataAdvertisement uses.
            IsParisOrLaterDevice = bleDiscoveryInfo.Advertisements.Any(ad => ad.AdvertismentDataType == (AdvertismentDataType)0xFF);
            HasManufacturerDataAdvertisement = AdvertisementsContainZenrovioManufacturerSpecificData(bleDiscoveryInfo);
            LastUpdated = DateTime.Now;
            SignalStrength = bleDiscoveryInfo.SignalStrength;
        }

        /// <summary>
        /// BLE address of the iHearingAid device
        /// </summary>
        public BLEAddress BleAddress { get; private set; }

        /// <summary>
        /// Indiciates if the device relaying the advertisement is a Paris or later device, or not.
        /// False still indicates the device is not NL2.0, but the fact that flag is not set by the advertisment
        /// does not guarantee that the device is a NL1.0 or earlier device (ie ParisOrLater device).
        /// </summary>
        public bool IsParisOrLaterDevice { get; private set; }

        /// <summary>
        /// Indicates if the most recent advertisements contain data that is specific to Zenrovio devices.
        /// </summary>
        public bool HasManufacturerDataAdvertisement { get; set; }

        /// <summary>
        /// Time (local time) the BleDeviceInfoCache was last updated
        /// </summary>
        public DateTime LastUpdated { get; private set; }

        /// <summary>
        /// Signal strength of the device in RSSI units
        /// </summary>
        public double SignalStrength { get; private set; }

        /// <summary>
        /// Updates existing DeviceInfoCache
        /// </summary>
        public void Update(IBleDiscoveryInfo bleDiscoveryInfo)
        {
            // An info object for another address is ignored, so one cache never mixes data from
            // two devices.
            if (bleDiscoveryInfo.Address != BleAddress) // Ensure device hasn't changed
            {
                return;
            }

            // Unlike IsParisOrLaterDevice, this flag is recomputed on every update and can go back
            // to false.
            HasManufacturerDataAdvertisement = AdvertisementsContainZenrovioManufacturerSpecificData(bleDiscoveryInfo);
            if (HasManufacturerDataAdvertisement)
            {
                ///< Once we know this advertisement is coming from a Paris or later device, latch this
                IsParisOrLaterDevice = true;
            }

            // SignalStrength is only set in the constructor, so it keeps the first reading while
            // LastUpdated moves on.
            LastUpdated = DateTime.Now;
        }

        private bool AdvertisementsContainZenrovioManufacturerSpecificData(IBleDiscoveryInfo bleDiscoveryinfo)
        {
            // Checking Count first keeps a short payload from matching, because Take(2) on a
            // one-byte list would just return one byte.
            return bleDiscoveryinfo.Advertisements.Any(ad => ad.AdvertismentDataType == (AdvertismentDataType)0xFF &&
                ad.RawValue.Count >= 2 &&
                ad.RawValue.Take(2).SequenceEqual(ZenrovioBleHelper.ZENROVIO_MANUFACTURER_DATA_VALUE));
        }

        /// <summary>
        /// Called once connection to iHearingAid device is available, this method updates the IsParisOrLaterDevice flag
        /// Once we know this connection is coming rom a Paris or later device, latch this flag.
        /// </summary>
        /// <param name="bleAidConnection">Connection to iHearingAid device</param>
        public void UpdateParisOrLaterDeviceDetectionUsingConnection(BLEAidConnection bleAidConnection)
        {
            if (bleAidConnection.IsConnected())
            {
                // The OR means a true value is never cleared here; without a connection the flag
                // is left unchanged.
                IsParisOrLaterDevice = IsParisOrLaterDevice || bleAidConnection.IsServiceAvailable(ZenrovioBleHelper.UUID_SCATTERNET_SERVICE);
            }
        }
    }
}
