using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// The USB wireless programmer refused a command because of its configuration.
    /// </summary>
    [Serializable]
    public class ConfigurationErrorException : WirelessProgrammerSDKException
    {
        public ConfigurationErrorException(string message) : base(message)
        {
        }
    }
}
