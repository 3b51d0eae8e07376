/*
 * Carries the result of a password change, with one constructor for each outcome. The first is
 * success with new tokens and Error None. The second is a plain error with no tokens. The third is
 * an insecure new password together with the required minimum length.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public class ChangePasswordForUserResponse
    {
        /// <summary>
        /// The refresh token comes first and the access token second; both are strings, so swapping
        /// the arguments at a call site still compiles.
        /// </summary>
        public ChangePasswordForUserResponse(string refreshToken, string accessToken)
        {
            this.AccessToken = accessToken;
            this.RefreshToken = refreshToken;
            this.Error = PasswordChangeError.None;
        }

        public ChangePasswordForUserResponse(PasswordChangeError error)
        {
            this.Error = error;
        }

        /// <summary>
        /// The only path that fills PasswordMinimumLength, and it always pairs it with
        /// NewPasswordNotSecure.
        /// </summary>
        public ChangePasswordForUserResponse(int minimumChars)
        {
            this.Error = PasswordChangeError.NewPasswordNotSecure;
            this.PasswordMinimumLength = minimumChars;
        }

        public string RefreshToken { get; }
        public string AccessToken { get; }
        public int ExpiresIn { get; }
        public PasswordChangeError Error { get; }
        public int PasswordMinimumLength { get; }
    }
}
