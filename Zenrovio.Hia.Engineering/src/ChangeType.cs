/*
 * Tells PointsChangedHandler listeners whether a keyed entry was added, removed or changed.
 */
namespace Zenrovio.Hia.Engineering
{
    public enum ChangeType
    {
        Added,
        Removed,
        Changed,
    }
}
