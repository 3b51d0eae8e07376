/*
 * Internal carrier for a memory index plus the old and new environment IDs of one switch.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class MemoryEnvironmentChangeNotification : IMemoryEnvironmentChangeNotification
    {
        public int MemoryIndex { get; set; }

        public int OldEnvironmentID { get; set; }
        public int NewEnvironmentID { get; set; }
    }
}
