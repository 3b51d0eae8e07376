/*
 * Holds an email-and-password sign-in reply, like the anonymous reply plus registered, and keeps
 * both registered and expiresIn as strings.
 */
using Newtonsoft.Json;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class FirebaseEmailPassSignInResponse
    {
        // ### Public Properties ###

        public string kind;
        public string idToken;
        public string email;
        public string refreshToken;
        public string expiresIn;
        public string localId;
        public string registered;
    }
}
