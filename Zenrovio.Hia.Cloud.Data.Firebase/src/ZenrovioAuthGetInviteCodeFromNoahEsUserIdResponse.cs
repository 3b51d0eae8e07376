/*
 * Holds the single token string carried by an invite-code reply.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class ZenrovioAuthGetInviteCodeFromNoahEsUserIdResponse
    {
        // ### Public Properties ###

        public string token;
    }
}
