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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        BaseMemoryCombinedIndex = 6,
        BaseMemoryIndex0 = 7,
        BaseMemoryIndex1 = 8,
        BaseMemoryIndex2 = 9,
        BaseMemoryIndex3 = 10,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        None = 11,
        INVALID = 12,
        Coil1 = 13,
        Coil2 = 14,
        Coil3 = 15,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Music = 21,
        Noise = 22,
        // Names that Zenrovio.Inspire.Main uses.
        Communication = 30,
        GeneralPurpose = 31,
        NotApplicable = 32,
    }
}
