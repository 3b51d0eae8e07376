/*
 * Pairs a memory name with a custom-memory flag; both are set only in the constructor.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    public class CopyMoveMemorySource
    {
        public CopyMoveMemorySource(string memoryName, bool isCustomMemory)
        {
            // Stored as given, without null or empty checks.
            MemoryName = memoryName;
            IsCustomMemory = isCustomMemory;
        }
        public string MemoryName { get; private set; }
        public bool IsCustomMemory { get; private set; }
    }
}
