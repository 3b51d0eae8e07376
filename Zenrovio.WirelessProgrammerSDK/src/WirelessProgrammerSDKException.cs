using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// An error reported by the wireless programmer SDK.
    /// </summary>
    [Serializable]
    public class WirelessProgrammerSDKException : Exception
    {
        public WirelessProgrammerSDKException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The USB wireless programmer sent data the SDK cannot use.
    /// </summary>
    [Serializable]
    public class InvalidDataException : WirelessProgrammerSDKException
    {
        public InvalidDataException(string message) : base(message)
        {
        }
    }
}
