/*
 * Treats an authentication refresh as successful only for NoRefreshNeeded and RefreshSuccessful;
 * any other value falls to the default branch and yields false.
 */
namespace Zenrovio.Inspire.Cloud
{
    public static class AuthenticationRefreshResultExtensions
    {
        public static bool IsAuthenticated(this AuthenticationRefreshResult result)
        {
            switch (result)
            {
                case AuthenticationRefreshResult.NoRefreshNeeded:
                case AuthenticationRefreshResult.RefreshSuccessful:
                    return true;
                default:
                    return false;
            }
        }
    }
}
