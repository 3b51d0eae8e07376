using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// One entry of the clients list.
    /// </summary>
    public class ClientConfig : BaseConfig
    {
        /// <summary>
        /// Seconds to wait for a response.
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
    }
}
