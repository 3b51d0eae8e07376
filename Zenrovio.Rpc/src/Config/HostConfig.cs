using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// One entry of the hosts list.
    /// </summary>
    public class HostConfig : BaseConfig
    {
        /// <summary>
        /// Seconds to wait for the server to hand over the next request.
        /// </summary>
        [ConfigurationProperty("timeout", DefaultValue = 10)]
        public int Timeout
        {
            get { return (int)this["timeout"]; }
        }

        [ConfigurationProperty("userAgent", DefaultValue = "")]
        public string UserAgent
        {
            get { return (string)this["userAgent"]; }
        }

        /// <summary>
        /// Seconds to pause after a failed receive before listening again.
        /// </summary>
        [ConfigurationProperty("webExceptionRetryDelay", DefaultValue = 5)]
        public int WebExceptionRetryDelay
        {
            get { return (int)this["webExceptionRetryDelay"]; }
        }
    }
}
