using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    public enum MemoryType
    {
        /// <summary>
        /// AllMemories is -1. Memory1 is 0, so each value is the zero-based memory index.
        /// </summary>
        AllMemories = -1,
        Memory1 = 0,
        Memory2 = 1,
        Memory3 = 2,
        Memory4 = 3,
        Memory5 = 4,
        Memory6 = 5,
        // Members that the HIA instrument base (041) names.
        BaseMemoryCombinedIndex = 6,
        BaseMemoryIndex0 = 7,
        BaseMemoryIndex1 = 8,
        BaseMemoryIndex2 = 9,
        BaseMemoryIndex3 = 10,
        // Members that the Tatra100 instrument base (162) names.
        None = 11,
        INVALID = 12,
        Coil1 = 13,
        Coil2 = 14,
        Coil3 = 15,
        // Named by the fitting views (123).
        Music = 21,
        Noise = 22,
        // Names that 063 uses.
        Communication = 30,
        GeneralPurpose = 31,
        NotApplicable = 32,
    }
}
