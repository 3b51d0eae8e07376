using Zenrovio.Hia.Cloud.Data;
using System;
using System.Linq;

namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Arguments returned from the CloudDataDownloadCallsComplete event.
    /// </summary>
    public class DownloadCloudDataCallCompletedEventArgs : EventArgs
    {

        /// <summary>
        /// If the authentication token is still valid.
        /// </summary>
        public AuthenticationRefreshResult AuthenticationStatus;

        /// <summary>
        /// Associated ConnectedPatientExtendedInfo object.
        /// </summary>
        public ConnectedPatientExtendedInfo ConnectedPatient;


        /// <summary>
        /// Construct the arguments for a CloudDataDownloadCallsComplete event.
        /// </summary>
        /// <param name="authenticationStatus">The result of the authentication refresh.</param>
        /// <param name="connectedPatient">The associated connected patient.</param>
        public DownloadCloudDataCallCompletedEventArgs(AuthenticationRefreshResult authenticationStatus, ConnectedPatientExtendedInfo connectedPatient)
        {
            // Both values are stored as given, and a null patient is accepted.
            AuthenticationStatus = authenticationStatus;
            ConnectedPatient = connectedPatient;
        }
    }
}
