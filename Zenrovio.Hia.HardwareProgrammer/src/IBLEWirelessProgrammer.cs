using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Commands supported by programmers that talk to instruments over Bluetooth Low Energy.
    /// </summary>
    public interface IBLEWirelessProgrammer
    {
        /// <summary>
        /// Sets the signal strength value used to filter discovered devices.
        /// </summary>
        /// <param name="rssiFilterValue">The RSSI filter value.</param>
        void SetRSSIFilterValue(int rssiFilterValue);

        /// <summary>
        /// Gets the addresses of all BLE devices found.
        /// </summary>
        /// <param name="performRSSIFiltering">A value indicating whether the devices are filtered by signal strength.</param>
        /// <returns>The addresses and connection states of the devices.</returns>
        List<BLEConnectionAddressAndCharacteristics> GetAllBLEAddresses(bool performRSSIFiltering = true);

        /// <summary>
        /// Discovers a single aid at the supplied address.
        /// </summary>
        /// <param name="addr">The address of the aid.</param>
        /// <returns>The discovery data of the aid.</returns>
        AidDiscoveryData DiscoverOneAid(BLEConnectionAddressAndCharacteristics addr);

        /// <summary>
        /// Updates the connection interval of the supplied channel.
        /// </summary>
        void UpdateConnectionInterval(ProgrammerChannel channel, ushort minConnectionInterval, ushort maxConnectionInterval, ushort supervisionTimeout, ushort slaveLatency, int timeToWaitForConnection);

        /// <summary>
        /// Updates the connection interval of the supplied channel from the supplied inputs.
        /// </summary>
        void UpdateConnectionIntervalFromInputs(ProgrammerChannel channel, ushort minConnectionInterval, ushort maxConnectionInterval, ushort supervisionTimeout, ushort slaveLatency, int timeToWaitForConnection);

        /// <summary>
        /// Gets a value indicating whether auto recovery is enabled on the supplied channel.
        /// </summary>
        /// <param name="channel">The programmer channel.</param>
        /// <returns>True if auto recovery is enabled, else False.</returns>
        bool GetAutoRecoveryEnabled(ProgrammerChannel channel);

        /// <summary>
        /// Enables or disables auto recovery on the supplied channel.
        /// </summary>
        /// <param name="channel">The programmer channel.</param>
        /// <param name="enabled">True to enable auto recovery.</param>
        void SetAutoRecoveryEnabled(ProgrammerChannel channel, bool enabled);

        /// <summary>
        /// Closes all open connections.
        /// </summary>
        void CloseAllConnections();

        /// <summary>
        /// Waits until the device at the supplied address is disconnected.
        /// </summary>
        /// <param name="deviceAddress">The address of the device.</param>
        /// <param name="timeout">The time to wait.</param>
        /// <returns>True if the device disconnected, else False.</returns>
        bool WaitForDisconnection(string deviceAddress, double timeout);
    }
}
