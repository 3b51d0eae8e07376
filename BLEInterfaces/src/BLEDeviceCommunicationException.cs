using System;

namespace BLEInterfaces
{
    /// <summary>
    /// Thrown when talking to a device over the BLE link fails. The not-connected and timeout
    /// failures derive from it, so one catch handles every link failure.
    /// </summary>
    public class BLEDeviceCommunicationException : Exception
    {
        public BLEDeviceCommunicationException(string message)
            : base(message)
        {
        }
    }
}
