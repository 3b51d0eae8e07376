using System.Configuration;

namespace Zenrovio.Rpc.Config
{
    /// <summary>
    /// The relay server's timing and limits, read by the MessageDispatcher.
    /// </summary>
    public class ServerConfig : ConfigurationElement
    {
        /// <summary>
        /// Seconds a client request may wait for its host's response.
        /// </summary>
        [ConfigurationProperty("requestTimeout", DefaultValue = 30)]
        public int RequestTimeout
        {
            get { return (int)this["requestTimeout"]; }
        }

        /// <summary>
        /// Seconds a waiting host is held before it is sent a heartbeat; kept below a host
        /// channel's timeout.
        /// </summary>
        [ConfigurationProperty("heartbeatInterval", DefaultValue = 5)]
        public int HeartbeatInterval
        {
            get { return (int)this["heartbeatInterval"]; }
        }

        /// <summary>
        /// Seconds without any message after which a host counts as disconnected.
        /// </summary>
        [ConfigurationProperty("hostReconnectTimeout", DefaultValue = 30)]
        public int HostReconnectTimeout
        {
            get { return (int)this["hostReconnectTimeout"]; }
        }

        /// <summary>
        /// Milliseconds to pause before each request is dispatched.
        /// </summary>
        [ConfigurationProperty("responseDelay", DefaultValue = 0)]
        public int ResponseDelay
        {
            get { return (int)this["responseDelay"]; }
        }

        /// <summary>
        /// Open connections at which all waiting hosts are cycled.
        /// </summary>
        [ConfigurationProperty("maxConnections", DefaultValue = 100)]
        public int MaxConnections
        {
            get { return (int)this["maxConnections"]; }
        }
    }
}
