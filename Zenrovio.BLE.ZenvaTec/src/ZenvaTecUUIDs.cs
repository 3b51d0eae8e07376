/*
 * Holds the BLE UUIDs this library looks for, wrapping Zenrovio string constants into UUID objects
 * once and sharing them across the assembly. One entry is built from a numeric value instead of
 * from a Zenrovio constant.
 */
using Telriria.Programmer;
using BLEInterfaces;

namespace BLE.ZenvaTec
{
    internal static class ZenvaTecUUIDs
    {
        /// <summary>
        /// Each Zenrovio UUID is wrapped once, when the class is first used, and then shared as a
        /// static field.
        /// </summary>
        internal static UUID SsiShipService = new UUID(ZenrovioUUIDs.SsiShipService);

        /// <summary>
        /// These are plain static fields, not readonly, so a reassignment anywhere in the assembly
        /// changes the value every user sees.
        /// </summary>
        internal static UUID ZenrovioScatternetService = new UUID(ZenrovioUUIDs.ZenrovioScatternetService);

        internal static UUID SsiNextCharacteristicUuid = new UUID(ZenrovioUUIDs.SsiNextCharacteristicUuid);

        internal static UUID SsiLastCharacteristicUuid = new UUID(ZenrovioUUIDs.SsiLastCharacteristicUuid);
        internal static UUID SsiLongNextCharacteristicUuid = new UUID(ZenrovioUUIDs.SsiLongNextCharacteristicUuid);
        internal static UUID SsiLongLastCharacteristicUuid = new UUID(ZenrovioUUIDs.SsiLongLastCharacteristicUuid);
        internal static UUID SsiHAConfigCharacteristicUuid = new UUID(ZenrovioUUIDs.SsiHAConfigCharacteristicUuid);
        internal static UUID SsiShipVersionsUuid = new UUID(ZenrovioUUIDs.SsiShipVersionsUuid);

        internal static UUID SsiBatteryLevelUuid = new UUID(ZenrovioUUIDs.SsiBatteryLevelUuid);

        internal static UUID SsiHAInfoUuid = new UUID(ZenrovioUUIDs.SsiHAInfoUuid);

        internal static UUID ZenrovioScatternetEnabledCharacteristic = new UUID(ZenrovioUUIDs.ZenrovioScatternetEnabledCharacteristic);

        internal static UUID LongerPacketDescriptor = new UUID(ZenrovioUUIDs.LongerPacketDescriptor);

        /// <summary>
        /// Built from a numeric value instead of from ZenrovioUUIDs, through the UUID constructor
        /// that takes a uint.
        /// </summary>
        internal static UUID SsiDeviceInfoService = new UUID(0x180Au);
    }
}
