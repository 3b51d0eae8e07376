using System.Globalization;
using Zenrovio.Rpc;
using Zenrovio.RemoteProgrammer.Protocol.Messages;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Utility class used to obtain client channels for use by plugins
    /// </summary>
    public static class PluginChannelFactory
    {
        #region Public properties
        /// <summary>
        /// Gets a value indicating whether a remote programmer session is
        /// currently active.
        /// </summary>
        public static bool IsSessionConnected
        {
            get
            {
                // True whenever a current remote programmer exists. Nothing here probes whether
                // its channel is still usable.
                return RemoteProgrammer.Current != null;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Create an RPC channel out of an existing session.
        /// </summary>
        /// <param name="pluginName">The name of the plugin that will use
        /// the channel.</param>
        /// <returns>The constructed channel.</returns>
        /// <exception cref="RemoteProgrammerException">Thrown if a remote
        /// programmer session is not currently active within the plugin
        /// domain.</exception>
        public static ClientChannel CreateSessionChannel(string pluginName)
        {
            // Fails fast with NotConnected so that it never dereferences a null Current.
            if (RemoteProgrammer.Current == null)
            {
                throw new RemoteProgrammerException("A remote programmer session is not currently established.", RemoteProgrammerServerType.ProgrammingServer, RemoteProgrammerError.SessionNotEstablished);
            }

            ClientChannel rpcChannel = RemoteProgrammer.Current.Channel.ClientChannel;
            // The name is host and plugin joined by a colon, for example host "srv01" and plugin
            // "Fit" give "srv01:Fit". The culture is fixed so the result does not depend on
            // locale.
            string name = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", rpcChannel.HostName, pluginName);
            // The new channel is built from the session's existing RPC channel and uses the same
            // address.
            return new ClientChannel(rpcChannel.Address, name, rpcChannel);
        }

        /// <summary>
        /// Create a new RPC channel for use by an external application,
        /// using the plugin name and location code for the connection.
        /// </summary>
        /// <param name="pluginName">The name of the plugin that will use
        /// the channel.</param>
        /// <param name="locationCode">The location code of the server
        /// that the connection should be established with.</param>
        /// <returns>The constructed channel.</returns>
        /// <exception cref="RemoteProgrammerException"></exception>
        public static ClientChannel CreateApplicationChannel(string pluginName, string locationCode)
        {
            // Starts as null, so the finally block only disposes the channel if its constructor
            // actually succeeded.
            ClientChannel registrationChannel = null;

            try
            {
                registrationChannel = new ClientChannel("RegistrationChannel");
                // If the server lookup throws, the finally block still disposes the registration
                // channel, and the exception goes to the caller unwrapped.
                ProgrammingServer registrationServer = RemoteProgrammerManager.Instance.GetProgrammingServer(locationCode, false);
                // Unlike the session channel, this name is prefixed with the location code rather
                // than a host name, for example "LOC1:Fit".
                string name = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", locationCode, pluginName);
                // The returned channel is built from the registration channel, which is disposed
                // right after. The new channel must therefore not rely on that instance staying
                // open.
                return new ClientChannel(registrationServer.Address, name, registrationChannel);
            }
            finally
            {
                // Destroy the original registration channel, as is not needed
                if (registrationChannel != null)
                {
                    registrationChannel.Dispose();
                }
            }
        }
        #endregion
    }
}
