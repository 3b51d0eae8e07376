namespace BLEInterfaces
{
    /// <summary>
    /// Thrown when a device does not answer within the time allowed.
    /// </summary>
    public class BLEDeviceTimeoutException : BLEDeviceCommunicationException
    {
        public BLEDeviceTimeoutException(string message)
            : base(message)
        {
        }
    }
}
