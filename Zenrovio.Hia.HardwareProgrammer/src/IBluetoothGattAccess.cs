namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Access to the GATT characteristics of a Bluetooth device.
    /// </summary>
    public interface IBluetoothGattAccess
    {
        /// <summary>
        /// Reads a characteristic.
        /// </summary>
        /// <typeparam name="T">The type of the characteristic value.</typeparam>
        /// <param name="uuid">The UUID of the characteristic.</param>
        /// <returns>The value of the characteristic.</returns>
        T ReadCharacteristic<T>(string uuid);

        /// <summary>
        /// Writes a characteristic.
        /// </summary>
        /// <typeparam name="T">The type of the characteristic value.</typeparam>
        /// <param name="uuid">The UUID of the characteristic.</param>
        /// <param name="data">The value to write.</param>
        void WriteCharacteristic<T>(string uuid, T data);

        /// <summary>
        /// Gets the transfer length.
        /// </summary>
        int TransferLength
        {
            // Number of payload bytes moved in one exchange with the device, which is what a
            // caller chunks its data by.
            get;
        }

        /// <summary>
        /// Gets the header size.
        /// </summary>
        int HeaderSize
        {
            // Number of bytes the device prepends to each exchange; a caller subtracts it when
            // working out payload space.
            get;
        }

        /// <summary>
        /// Sends data to the device and returns its response.
        /// </summary>
        /// <param name="dataOut">The data to send.</param>
        /// <returns>The data received.</returns>
        byte[] ExchangeData(byte[] dataOut);
    }
}
