/*
 * Read-only view of an environment update for one memory, with a target match flag.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
   public interface IMemoryEnvironmentUpdateNotification : INotification
    {
        int MemoryIndex { get; }

        bool IsTargetMatch { get; }
    }
}
