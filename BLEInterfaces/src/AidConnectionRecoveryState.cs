/*
 * Lists three recovery states; Idle is zero and so the default.
 */
namespace BLEInterfaces
{
    public enum AidConnectionRecoveryState
    {
        Idle,
        Recovering,
        Abandoned
    }
}
