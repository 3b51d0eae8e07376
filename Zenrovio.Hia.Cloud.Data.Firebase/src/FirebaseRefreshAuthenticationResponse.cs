/*
 * Holds a token-refresh reply; its fields are snake_case, unlike the sign-in replies, and
 * expires_in is a string.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class FirebaseRefreshAuthenticationResponse
    {
        // ### Public Properties ###

        public string expires_in;
        public string token_type;
        public string refresh_token;
        public string id_token;
        public string user_id;
        public string project_id;
    }
}
