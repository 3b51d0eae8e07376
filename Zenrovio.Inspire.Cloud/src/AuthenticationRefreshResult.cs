namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Result of a call to RefreshAuthentication.
    /// </summary>
    public enum AuthenticationRefreshResult
    {
        /// <summary>
        /// This value indicates that a refresh wasn't necessary. So, no call was issued.
        /// </summary>
        NoRefreshNeeded,

        /// <summary>
        /// Authentication has been successfully refreshed.
        /// </summary>
        RefreshSuccessful,

        /// <summary>
        /// A couple of things may have happened:
        /// - it's time to refresh but the call failed due to some sort of communications error.
        /// - too early to refresh the credentials, but the refresh token is now also expiring.
        /// - possibly some other failure occurred.
        /// </summary>
        CommunicationsError,

        /// <summary>
        /// Credentials are now invalid even after attempting refresh. User needs to login manually again.
        /// </summary>
        CredentialsInvalid,

        /// <summary>
        /// Credentials are going to expire within the grace time.
        /// </summary>
        CredentialsExpiring
    }
}
