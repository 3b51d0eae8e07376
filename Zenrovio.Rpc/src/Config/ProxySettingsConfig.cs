/*
 * Reads the proxySettings child of a channel entry as typed values. Each getter pulls its
 * attribute through the ConfigurationElement indexer and casts it. Any attribute missing from the
 * .config file yields its DefaultValue, so an entry without this element gets ProxyType.None, an
 * empty address, no credentials, an empty bypass list and BypassOnLocal true.
 */
using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// The proxySettings element of a channel; the defaults are those of NetworkProxySettings.
    /// </summary>
    public class ProxySettingsConfig : ConfigurationElement
    {
        [ConfigurationProperty("proxyType", DefaultValue = ProxyType.None)]
        public ProxyType ProxyType
        {
            get { return (ProxyType)this["proxyType"]; }
        }

        [ConfigurationProperty("address", DefaultValue = "")]
        public string Address
        {
            get { return (string)this["address"]; }
        }

        /// <summary>
        /// Semicolon separated urls that skip the proxy.
        /// </summary>
        [ConfigurationProperty("bypassList", DefaultValue = "")]
        public string BypassList
        {
            // Returned as the raw attribute text; nothing here splits it on semicolons.
            get { return (string)this["bypassList"]; }
        }

        [ConfigurationProperty("bypassOnLocal", DefaultValue = true)]
        public bool BypassOnLocal
        {
            get { return (bool)this["bypassOnLocal"]; }
        }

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
    }
}
