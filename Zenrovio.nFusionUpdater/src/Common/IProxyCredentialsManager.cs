using System;
using System.Net;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Defines a method for obtaining ProxyCredentials from a store.
    /// </summary>
    public interface IProxyCredentialsManager
    {
        /// <summary>
        /// Gets an IWebProxy that includes the appropriate proxy credentials.
        /// First, however, this method attempts to retrieve the ProxyCredentials from the store.
        /// </summary>
        /// <param name="destination">The destination uri that we're trying to connect to.</param>
        /// <returns>An IWebProxy that contains a registered proxy address, or null if the proxy information isn't in the store.</returns>
        IWebProxy GetProxyWithCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError);

        /// <summary>
        /// Like GetProxyWithCredentials, but returns only the credentials.
        /// </summary>
        ICredentials GetProxyCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError);
    }
}
