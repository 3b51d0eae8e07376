using System;
using System.ComponentModel;
using System.Net;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Represents the data for <see cref="Updater.ProxyCredentialsRequired" />.
    /// </summary>
    public class ProxyCredentialsRequiredEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Setting Cancel tells the requester to stop rather than use Credentials.
        /// </summary>
        public ProxyCredentialsRequiredEventArgs(Uri uri, ICredentials credentials, bool forcePrompt)
        {
            this.uri = uri;
            this.credentials = credentials;
            this.forcePrompt = forcePrompt;
        }

        public ICredentials Credentials
        {
            get => credentials;

            set => credentials = value;
        }

        /// <summary>
        /// Gets the uri to which Inspire is attempting to make a connection.
        /// </summary>
        public Uri Uri => uri;

        public bool ForcePrompt => forcePrompt;

        /// <summary>
        /// The credentials to use on the uri.
        /// </summary>
        private ICredentials credentials;

        /// <summary>
        /// The uri to which an HTTP request was made.
        /// </summary>
        private readonly Uri uri;

        private bool forcePrompt;
    }

    /// <summary>
    /// Returns the args, so a handler can supply credentials or cancel.
    /// </summary>
    public delegate ProxyCredentialsRequiredEventArgs ProxyCredentialsRequiredHandler(object sender, ProxyCredentialsRequiredEventArgs e);
}
