/*
 * Carries the outcome of a sign-in attempt. On success it holds the ICloudUser. On failure it
 * holds one AuthenticateUserError reason, and None means no error.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public class AuthenticateUserResponse
    {
        public AuthenticateUserError Error { get; }
        public ICloudUser User { get; }

        /// <summary>
        /// Both arguments are optional, so a bare constructor call gives a null User with Error
        /// None; callers should supply at least one meaningful value.
        /// </summary>
        public AuthenticateUserResponse(ICloudUser user = null, AuthenticateUserError error = AuthenticateUserError.None)
        {
            this.User = user;
            this.Error = error;
        }
    }

    public enum AuthenticateUserError
    {
        None,
        InvalidCredentials,
        TooManyLoginAttempts,
        PasswordExpired,
        UnverifiedAccount,
        PasswordChangeRequired,
        NoahMigrationInProgress,
        NoahMigrationInProgressAdmin,
        NoahMigrationCompleted,
        HimsaAdminRequired,
        Unknown
    }
}
