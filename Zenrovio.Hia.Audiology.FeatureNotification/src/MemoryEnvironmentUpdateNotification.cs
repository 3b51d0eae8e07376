/*
 * Internal carrier for a memory index and a flag saying whether the environment update is a target
 * match.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class MemoryEnvironmentUpdateNotification : IMemoryEnvironmentUpdateNotification
    {
        public int MemoryIndex { get; set; }

        public bool IsTargetMatch { get; set; }
    }
}
