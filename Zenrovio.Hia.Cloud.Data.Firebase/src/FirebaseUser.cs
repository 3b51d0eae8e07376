/*
 * Holds a signed-in cloud user's tokens, IDs and expiry, plus Himsa and Noah ES fields that are
 * set only through their properties. Constructors either fill the core fields and mark the user
 * Ok, or fall back to defaults that mark it Invalid with an empty user ID. Expiry is stored as an
 * absolute local time, computed from a count of seconds at the moment it is set.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]
    public class FirebaseUser : ICloudUser
    {
        // ### Public Properties ###

        public string CloudCoreAuthenticationToken { get; set; }
        public string AuthenticationRefreshToken { get; set; }
        public DateTime ExpirationDateTime { get; set; }
        public CloudAuthenticationStatus AuthenticationStatus { get; set; }
        public string UserID { get; set; }
        public ICloudAudiologist Audiologist { get; set; }
        public string OrganizationId { get; set; }
        public string EmailAddress { get; set; }
        public bool? AccountVerified { get; set; }
        public string AuthServiceToken { get; set; }
        public string HimsaToken { get; set; }
        public string HimsaIdToken { get; set; }
        public string HimsaRegion { get; set; }
        public string HimsaRefreshToken { get; set; }
        public string HimsaLoginResponseId { get; set; }
        public bool IsHimsaSsoUser
        {
            get
            {
                return !string.IsNullOrEmpty(HimsaToken);
            }
        }
        public string HimsaTenantId { get; set; }
        public string NoahEsRole { get; set; }
        public string NoahEsOrganizationId { get; set; }
        public string NoahEsUserId { get; set; }

        /// <summary>
        /// Default state: Invalid status, expiry at the current time and an empty user ID, while
        /// the tokens stay null.
        /// </summary>
        public FirebaseUser()
        {
            SetDefaultFields();
        }

        /// <summary>
        /// If the expiry string does not parse, the given ID and tokens are discarded and the user
        /// is left in the Invalid default state.
        /// </summary>
        public FirebaseUser(
                string userID,
                string authToken,
                string refreshToken,
                string expirationInSeconds
            )
        {
            int expirationAsInt;

            bool parseResult = ParseExpirationToInt(expirationInSeconds, out expirationAsInt);
            if (parseResult == false)
            {
                SetDefaultFields();
                return;
            }

            // Argument order differs from the constructor, because PopulateUserFields takes the
            // refresh token before the auth token.
            PopulateUserFields(
                    userID,
                    refreshToken,
                    authToken,
                    expirationAsInt
                );
        }

        public FirebaseUser(
                string userID,
                string authToken,
                string refreshToken,
                int expirationInSeconds
            )
        {
            PopulateUserFields(
                    userID,
                    refreshToken,
                    authToken,
                    expirationInSeconds
                );
        }

        /// <summary>
        /// Marks the user Ok without checking the tokens, and resets AccountVerified to null.
        /// </summary>
        private void PopulateUserFields(
                string userID,
                string refreshToken,
                string authToken,
                int expirationAsInt
            )
        {
            UserID = userID;
            AuthenticationRefreshToken = refreshToken;
            CloudCoreAuthenticationToken = authToken;
            AuthenticationStatus = CloudAuthenticationStatus.Ok;
            // With 3600 seconds the expiry becomes one hour after DateTime.Now; a negative count
            // gives a time already in the past.
            SetExpirationTime(expirationAsInt);
            AccountVerified = null;
        }

        private void SetDefaultFields()
        {
            AuthenticationStatus = CloudAuthenticationStatus.Invalid;
            // Setting the expiry to now means the default user's expiry time has already been
            // reached.
            ExpirationDateTime = DateTime.Now;
            UserID = String.Empty;
            AccountVerified = null;
        }

        /// <summary>
        /// Accepts NumberStyles.Any with invariant culture, so "3,600" parses as 3600; on failure
        /// the out value is 0 and false is returned.
        /// </summary>
        public bool ParseExpirationToInt(string expirationInSeconds, out int expirationParseResult)
        {
            bool result = int.TryParse(expirationInSeconds, NumberStyles.Any, CultureInfo.InvariantCulture,
                out expirationParseResult);
            if (result == false) return false;
            return true;
        }

        /// <summary>
        /// Uses local DateTime.Now, so ExpirationDateTime has to be compared with local time.
        /// </summary>
        public void SetExpirationTime(int secondsToExpiration)
        {
            ExpirationDateTime = DateTime.Now.AddSeconds(secondsToExpiration);
        }

        /// <summary>
        /// On a parse failure ExpirationDateTime is left unchanged and false is returned.
        /// </summary>
        public bool SetExpirationTime(string expirationInSeconds)
        {
            int expirationAsInt;
            bool parseResult = ParseExpirationToInt(expirationInSeconds, out expirationAsInt);
            if (parseResult == false) return false;

            ExpirationDateTime = DateTime.Now.AddSeconds(expirationAsInt);
            return true;
        }
    }
}
