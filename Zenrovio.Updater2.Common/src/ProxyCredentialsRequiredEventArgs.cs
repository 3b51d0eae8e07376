namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Event argument that is passed when the IUpdater object requires proxy credentials
    /// </summary>
    [System.Serializable()]
    public class ProxyCredentialsRequiredEventArgs : System.MarshalByRefObject {

        #region Constructors
        /// <summary>
        /// Initialize a new instance of the ProxyCredentialsRequiredEventArgs class.
        /// </summary>
        public ProxyCredentialsRequiredEventArgs(string userName, string password, string hostName, bool showPasswordError) {
            // Successful is not a constructor argument and starts false. A handler must set it to
            // true to report that the user submitted credentials.
            UserName = userName;
            Password = password;
            HostName = hostName;
            ShowPasswordError = showPasswordError;
        }
        #endregion

        #region Properties - User Input
        private string userName;

        /// <summary>
        /// Gets or sets the username that the user supplies for use as the proxy credentials.
        /// </summary>
        public string UserName {
            // Because the class derives from MarshalByRefObject, a handler in another application
            // domain edits this same instance through a proxy. The raiser therefore sees the
            // values the handler sets.
            get { return userName; }
            set { userName = value; }
        }

        private string password;

        /// <summary>
        /// Gets or sets the password that the user supplies for use as the proxy credentials.
        /// </summary>
        public string Password {
            get { return password; }
            set { password = value; }
        }

        private string hostName;

        /// <summary>
        /// Gets the hostname that must be passed to <see cref="Zenrovio.Updater2.Common.IUpdater.SetProxyUserInfo"/>.
        /// </summary>
        public string HostName {
            get { return hostName; }
            set { hostName = value; }
        }

        private bool showPasswordError;

        /// <summary>
        /// Gets whether the object should show a Password Error before asking for proxy credentials again.
        /// </summary>
        public bool ShowPasswordError {
            get { return showPasswordError; }
            set { showPasswordError = value; }
        }

        private bool successful;

        /// <summary>
        /// Gets or sets whether the user got credentials and hit OK to submit their credentials.
        /// </summary>
        public bool Successful {
            get { return successful; }
            set { successful = value; }
        }
        #endregion

        /// <summary>
        /// Returns null to avoid lifetime expiration problems with this MarshalByRefObject.
        /// </summary>
        public override object InitializeLifetimeService() {
            // A null lease never expires. Without it, the default remoting lease could end while
            // the user is still typing credentials.
            return null;
        }
    }
}
