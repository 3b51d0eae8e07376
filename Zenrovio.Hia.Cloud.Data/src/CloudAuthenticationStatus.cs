/*
 * Token validity states with explicit, stable underlying numbers 0, 1 and 2.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public enum CloudAuthenticationStatus
    {
        Ok = 0,
        Expired = 1,
        Invalid = 2,
    }
}
