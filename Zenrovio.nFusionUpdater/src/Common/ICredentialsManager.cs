using System.Net;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Defines a method for obtaining credentials from a store.
    /// </summary>
    public interface ICredentialsManager
    {
        /// <summary>
        /// Gets the appropriate credentials for the specified host.
        /// First, however, this method attempts to retrieve the ProxyCredentials from the store.
        /// </summary>
        /// <param name="hostName">The host name that will receive the credentials.</param>
        /// <param name="forcePrompt">Indicates whether to force a prompt for credentials instead of trying what has been previously saved from the store.</param>
        /// <param name="canceled">Returns true if the manager prompted for credentials and the user elected to cancel,
        /// otherwise false.</param>
        /// <param name="showPasswordError">Returns true if the manager needs to display a message about the password not working, otherwise false. </param>
        /// <returns>The credentials to send to the host.</returns>
        ICredentials GetCredentials(string hostName, bool forcePrompt, out bool canceled, bool showPasswordError);
    }
}
