/*
 * Holds a UserId and an AudId string, each null until assigned.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class FirebaseTokenResponse
    {
        public string UserId;
        public string AudId;
    }
}
