/*
 * Read-only view of a memory's environment switch, giving both the old and the new environment
 * IDs.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IMemoryEnvironmentChangeNotification : INotification
    {
        int MemoryIndex { get; }

        int OldEnvironmentID { get; }
        int NewEnvironmentID { get; }
    }
}
