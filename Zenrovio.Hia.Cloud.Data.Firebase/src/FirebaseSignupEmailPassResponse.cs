/*
 * Holds an email-and-password sign-up reply, with the expiry kept as the string expiresIn.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class FirebaseSignupEmailPassResponse
    {
        // ### Public Properties ###

        public string kind;
        public string idToken;
        public string email;
        public string refreshToken;
        public string expiresIn;
        public string localId;
    }
}
