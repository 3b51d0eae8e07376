using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// Settings shared by client and host channels; the defaults are those of a channel built
    /// without a configuration.
    /// </summary>
    public abstract class BaseConfig : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("address", DefaultValue = "")]
        public string Address
        {
            get { return (string)this["address"]; }
        }

        /// <summary>
        /// Empty gives the channel a new Guid as its host name.
        /// </summary>
        [ConfigurationProperty("hostName", DefaultValue = "")]
        public string HostName
        {
            get { return (string)this["hostName"]; }
        }

        /// <summary>
        /// Empty means the default credentials of the process are sent.
        /// </summary>
        [ConfigurationProperty("userName", DefaultValue = "")]
        public string UserName
        {
            get { return (string)this["userName"]; }
        }

        [ConfigurationProperty("password", DefaultValue = "")]
        public string Password
        {
            get { return (string)this["password"]; }
        }

        [ConfigurationProperty("keepAlive", DefaultValue = true)]
        public bool KeepAlive
        {
            get { return (bool)this["keepAlive"]; }
        }

        [ConfigurationProperty("connectionPoolLimit", DefaultValue = 20)]
        public int ConnectionPoolLimit
        {
            get { return (int)this["connectionPoolLimit"]; }
        }

        [ConfigurationProperty("proxySettings")]
        public ProxySettingsConfig ProxySettings
        {
            get { return (ProxySettingsConfig)this["proxySettings"]; }
        }
    }
}
