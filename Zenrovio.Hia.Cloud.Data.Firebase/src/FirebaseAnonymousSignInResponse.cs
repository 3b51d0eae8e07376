/*
 * Plain holder for an anonymous sign-in reply; expiresIn is a string that callers must parse.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class FirebaseAnonymousSignInResponse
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
