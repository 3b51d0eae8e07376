namespace Zenrovio.Hia.Cloud.Data
{
	/// <summary>
	/// Represents the account info to be returned by the cloud services for a user that has already been authenticated
	/// </summary>
	public interface ICloudUserAccountInfo
    {
        /// <summary>
        /// Member names are lower camel case, likely to match the field names of the JSON account
        /// payload.
        /// </summary>
        string localId { get; }                 // the user id of this account info
        string email { get; }                   // email of the account
        string passwordHash { get; }            // hashed string representing the user's password
        bool emailVerified { get; }             // True if the account email has been verified, false otherwise
        /// <summary>
        /// The timestamps are doubles holding milliseconds since the Unix epoch, so they must be
        /// converted before use as DateTime. For example, 1000 is one second after the epoch.
        /// </summary>
        double passwordUpdatedAt { get; }       // Timestamp in milliseconds since the epoch when the password was updated, 0 if never updated
        /// <summary>
        /// Zero is a sentinel value here and must not be converted as a real date.
        /// </summary>
        double validSince { get; }              // Timestamp in milliseconds since the epoch when the password was made valid. This is only applicable for immediate password flows, 0 for lazy password flows
        bool disabled { get; }                  // Whether the account is disabled
        double lastLoginAt { get; }             // Timestamp in milliseconds since the epoch when the user has last logged in
        double createdAt { get; }               // Timestamp in milliseconds since the epoch when the account was created
    }
}
