/*
 * Holds the service, characteristic and descriptor identifiers used with the hearing instruments
 * as typed values. Each value is built from the matching ZenrovioUUIDs entry in the static
 * initializers, which run before the class is first used.
 */
using BLEInterfaces;
using Nibelung.Domain;

namespace BLE.NoahLinkWireless
{
    internal static class NoahlinkWirelessUuids
    {
        /// <summary>
        /// Two services come first, then the characteristics, then a single descriptor.
        /// </summary>
        internal static Uuid128 SsiShipService = new Uuid128(ZenrovioUUIDs.SsiShipService);
        internal static Uuid128 ZenrovioScatternetService = new Uuid128(ZenrovioUUIDs.ZenrovioScatternetService);
        internal static Uuid128 SsiNextCharacteristicUuid = new Uuid128(ZenrovioUUIDs.SsiNextCharacteristicUuid);
        internal static Uuid128 SsiLastCharacteristicUuid = new Uuid128(ZenrovioUUIDs.SsiLastCharacteristicUuid);
        internal static Uuid128 SsiLongNextCharacteristicUuid = new Uuid128(ZenrovioUUIDs.SsiLongNextCharacteristicUuid);
        internal static Uuid128 SsiLongLastCharacteristicUuid = new Uuid128(ZenrovioUUIDs.SsiLongLastCharacteristicUuid);
        internal static Uuid128 SsiHAConfigCharacteristicUuid = new Uuid128(ZenrovioUUIDs.SsiHAConfigCharacteristicUuid);
        internal static Uuid128 SsiShipVersionsUuid = new Uuid128(ZenrovioUUIDs.SsiShipVersionsUuid);
        internal static Uuid128 SsiBatteryLevelUuid = new Uuid128(ZenrovioUUIDs.SsiBatteryLevelUuid);
        internal static Uuid128 SsiHAInfoUuid = new Uuid128(ZenrovioUUIDs.SsiHAInfoUuid);
        internal static Uuid128 ZenrovioScatternetEnabledCharacteristic = new Uuid128(ZenrovioUUIDs.ZenrovioScatternetEnabledCharacteristic);
        internal static Uuid128 LongerPacketDescriptor = new Uuid128(ZenrovioUUIDs.LongerPacketDescriptor);
        /// <summary>
        /// This is the only 16-bit identifier here; every other entry is a Uuid128.
        /// </summary>
        internal static Uuid16 SsiDeviceInfoService = new Uuid16(ZenrovioUUIDs.SsiDeviceInfoService);
    }
}
