using System;

namespace BLEInterfaces
{
    /// <summary>
    /// Thrown when the dongle answers a command with a result other than success.
    /// </summary>
    public class BlueGigaResponseException : Exception
    {
        public BlueGigaResponseException(string message, BLEError errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public BLEError ErrorCode { get; private set; }
    }
}
