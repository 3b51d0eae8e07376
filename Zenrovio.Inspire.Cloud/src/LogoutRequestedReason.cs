/*
 * Names why a logout was requested; Manual, listed first, is the default value 0.
 */
namespace Zenrovio.Inspire.Cloud
{
    public enum LogoutRequestedReason
    {
        Manual,
        RefreshCredentialsExpired,
        PasswordExpired
    }
}
