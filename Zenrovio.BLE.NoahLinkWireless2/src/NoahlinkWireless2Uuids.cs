/*
 * Holds the service, characteristic and descriptor identifiers used on the hearing-aid link in one
 * place. Each is a static readonly value built once, when the class is first used. Most are
 * 128-bit UUIDs, and the device information service uses a 16-bit one.
 */
using Nibelung2.Domain;

namespace BLE.NoahLinkWireless2
{
    internal class NoahlinkWireless2Uuids
    {
        /// <summary>
        /// The text of each string is passed to the Uuid128 constructor exactly as written, in
        /// mixed letter case.
        /// </summary>
        internal static readonly Uuid128 SsiShipService = new Uuid128("896C9518-D4EA-11E1-AF45-58B035FEA743");
        internal static readonly Uuid128 ZenrovioScatternetService = new Uuid128("544709DA-D711-11E4-B9D6-1681E6B88EC1");
        internal static readonly Uuid128 SsiNextCharacteristicUuid = new Uuid128("896C97B6-D4EA-11E1-AF4B-58B035FEA743");
        internal static readonly Uuid128 SsiLastCharacteristicUuid = new Uuid128("896C97DE-D4EA-11E1-AF4C-58B035FEA743");
        internal static readonly Uuid128 SsiLongNextCharacteristicUuid = new Uuid128("5446e255-d711-11e4-b9d6-1681e6b88ec1");
        internal static readonly Uuid128 SsiLongLastCharacteristicUuid = new Uuid128("5446e448-d711-11e4-b9d6-1681e6b88ec1");
        internal static readonly Uuid128 SsiHAConfigCharacteristicUuid = new Uuid128("896C9978-D4EA-11E1-AF57-58B035FEA743");
        internal static readonly Uuid128 SsiShipVersionsUuid = new Uuid128("896c96ee-d4ea-11e1-af46-58b035fea743");
        internal static readonly Uuid128 SsiBatteryLevelUuid = new Uuid128("896c9720-d4ea-11e1-af47-58b035fea743");
        internal static readonly Uuid128 SsiHAInfoUuid = new Uuid128("896c98ba-d4ea-11e1-af52-58b035fea743");
        internal static readonly Uuid128 ZenrovioScatternetEnabledCharacteristic = new Uuid128("54470ADB-D711-11E4-B9D6-1681E6B88EC1");
        internal static readonly Uuid128 LongerPacketDescriptor = new Uuid128("777C6825-6F3F-638C-E54E-C3AE6A39A141");

        /// <summary>
        /// This 16-bit identifier is built from two bytes in the order given, so reversing them
        /// would produce a different identifier.
        /// </summary>
        internal static readonly Uuid16 SsiDeviceInfoService = new Uuid16(new byte[] { 0x0A, 0x18 });
    }
}
