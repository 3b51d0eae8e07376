namespace BLEInterfaces
{
    /// <summary>
    /// Thrown when a request needs a connected device and the link is not (or no longer) up.
    /// </summary>
    public class BLEDeviceNotConnectedException : BLEDeviceCommunicationException
    {
        public BLEDeviceNotConnectedException(string message)
            : base(message)
        {
        }
    }
}
