/*
 * Holds service and characteristic identifiers as shared static values, most as UUID strings and
 * one as raw bytes.
 */
namespace BLEInterfaces
{
    public static class ZenrovioUUIDs
    {
        /// <summary>
        /// These are writable static fields, not constants, so any code can reassign them for the
        /// whole process.
        /// </summary>
        public static string SsiShipService = "896C9518-D4EA-11E1-AF45-58B035FEA743";
        public static string ZenrovioScatternetService = "544709DA-D711-11E4-B9D6-1681E6B88EC1";
        public static string SsiNextCharacteristicUuid = "896C97B6-D4EA-11E1-AF4B-58B035FEA743";
        public static string SsiLastCharacteristicUuid = "896C97DE-D4EA-11E1-AF4C-58B035FEA743";
        /// <summary>
        /// Letter case differs among these strings, so a case-sensitive comparison would treat
        /// upper- and lower-case forms of one UUID as different.
        /// </summary>
        public static string SsiLongNextCharacteristicUuid = "5446e255-d711-11e4-b9d6-1681e6b88ec1";
        public static string SsiLongLastCharacteristicUuid = "5446e448-d711-11e4-b9d6-1681e6b88ec1";
        public static string SsiHAConfigCharacteristicUuid = "896C9978-D4EA-11E1-AF57-58B035FEA743";
        public static string SsiShipVersionsUuid = "896c96ee-d4ea-11e1-af46-58b035fea743";
        public static string SsiBatteryLevelUuid = "896c9720-d4ea-11e1-af47-58b035fea743";
        public static string SsiHAInfoUuid = "896c98ba-d4ea-11e1-af52-58b035fea743";
        public static string ZenrovioScatternetEnabledCharacteristic = "54470ADB-D711-11E4-B9D6-1681E6B88EC1";
        public static string LongerPacketDescriptor = "777C6825-6F3F-638C-E54E-C3AE6A39A141";
        /// <summary>
        /// Kept as a two-byte array rather than a UUID string.
        /// </summary>
        public static byte[] SsiDeviceInfoService = new byte[] { 0x0a,0x18 };
    }
}
