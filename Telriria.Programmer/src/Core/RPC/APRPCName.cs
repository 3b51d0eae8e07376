/*
 * Collects the RPC method names as string constants: the first group covers scanning, connecting,
 * service, characteristic and descriptor discovery, reads and writes, RSSI and MTU, and the second
 * group holds the update names.
 */
namespace Telriria.Programmer.Core.RPC {
    /// <summary>
    /// The fields are public static but not readonly or const, so any code in the assembly can
    /// reassign a name at runtime.
    /// </summary>
    internal static class APRPCName {
        public static string InitializeCore = "initializeCore";
        public static string ClientVersion = "clientVersion";
        public static string StartScanning = "startScanning";
        public static string StopScanning = "stopScanning";
        public static string ConnectPeripheral = "connectPeripheral";
        public static string DisconnectPeripheral = "disconnectPeripheral";
        public static string CancelConnection = "cancelConnection";
        public static string LoadConnectedPeripherals = "loadConnectedPeripherals";
        public static string DisconnectAllPeripherals = "disconnectAllPeripheral";
        public static string DiscoverServices = "discoverServices";
        public static string DiscoverIncludedServices = "discoverIncludedServices";
        public static string DiscoverCharacteristics = "discoverCharacteristics";
        public static string WriteCharacteristic = "writeCharacteristic";
        public static string ReadCharacteristic = "readCharacteristic";
        public static string NotifyCharacteristicEnabled = "notifyCharacteristicEnabled";
        public static string DiscoverDescriptors = "discoverDescriptors";
        public static string WriteDescriptor = "writeDescriptor";
        public static string ReadDescriptor = "readDescriptor";
        public static string ReadPeripheralRSSI = "readPeripheralRSSI";
        /// <summary>
        /// The string value does not follow the member name; the string, not the member name, is
        /// what gets sent.
        /// </summary>
        public static string ReadPeripheralMTU = "getMTU";

        /// <summary>
        /// Every name from here down begins with "update", unlike the request-style names above.
        /// </summary>
        public static string UpdateCentralState = "updateCentralState";
        public static string UpdateDiscoveredPeripherals = "updateDiscoveredPeripherals";
        public static string UpdatePeripheral = "updatePeripheral";
        public static string UpdateCharacteristicValue = "updateCharacteristicValue";
        public static string UpdateDescriptorValue = "updateDescriptorValue";
    }
}
