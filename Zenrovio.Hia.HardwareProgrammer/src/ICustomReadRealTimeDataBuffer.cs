namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Custom reading of real time data buffer for All Tatra 5 + other Tatra 4 instruments.
    /// </summary>
    public interface ICustomReadRealTimeDataBuffer
    {
        /// <summary>
        /// Custom read of the instrument real time data buffer at address 0xf002 (RTD_BUFFER_OFFSET).
        /// </summary>
        /// <param name="bufferSize">The real time data buffer size.</param>
        /// <param name="sendBufferSizeData">A value indicating whether to send the buffer size data
        /// with the read of the instrument real time data buffer address.</param>
        /// <returns>
        /// A byte array that contains the instrument real time data buffer.
        /// </returns>
        byte[] ReadRealTimeDataBuffer(int bufferSize, bool sendBufferSizeData = false);
    }
}
