/*
 * Gives the signature for reporting which collection and key changed, and how.
 */
namespace Zenrovio.Hia.Engineering
{
    public delegate void PointsChangedHandler(
        object Collection,
        object Key,
        ChangeType ChangeType);
}
