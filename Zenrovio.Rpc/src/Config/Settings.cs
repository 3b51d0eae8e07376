using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// The "rpcSettings" section of the application's .config file:
    /// <code>
    /// &lt;configSections&gt;
    ///   &lt;section name="rpcSettings" type="Zenrovio.Rpc.Config.Settings, Zenrovio.Rpc" /&gt;
    /// &lt;/configSections&gt;
    /// &lt;rpcSettings&gt;
    ///   &lt;server requestTimeout="30" heartbeatInterval="5" hostReconnectTimeout="30" responseDelay="0" maxConnections="100" /&gt;
    ///   &lt;clients&gt;
    ///     &lt;add name="RegistrationChannel" address="http://server/rpc" timeout="10"&gt;
    ///       &lt;proxySettings proxyType="None" /&gt;
    ///     &lt;/add&gt;
    ///   &lt;/clients&gt;
    ///   &lt;hosts&gt;
    ///     &lt;add name="Programmer" address="http://server/rpc" hostName="Programmer1" webExceptionRetryDelay="5" /&gt;
    ///   &lt;/hosts&gt;
    /// &lt;/rpcSettings&gt;
    /// </code>
    /// </summary>
    public class Settings : ConfigurationSection
    {
        [ConfigurationProperty("server")]
        public ServerConfig Server
        {
            get { return (ServerConfig)this["server"]; }
        }

        [ConfigurationProperty("clients")]
        public ClientConfigCollection Clients
        {
            get { return (ClientConfigCollection)this["clients"]; }
        }

        [ConfigurationProperty("hosts")]
        public HostConfigCollection Hosts
        {
            get { return (HostConfigCollection)this["hosts"]; }
        }
    }

    /// <summary>
    /// The named client channels; the indexer gives null for a name that is not listed.
    /// </summary>
    public class ClientConfigCollection : ConfigurationElementCollection
    {
        public ClientConfig this[string name]
        {
            get { return (ClientConfig)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ClientConfig();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ClientConfig)element).Name;
        }
    }

    /// <summary>
    /// The named host channels; the indexer gives null for a name that is not listed.
    /// </summary>
    public class HostConfigCollection : ConfigurationElementCollection
    {
        public HostConfig this[string name]
        {
            get { return (HostConfig)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new HostConfig();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((HostConfig)element).Name;
        }
    }
}
