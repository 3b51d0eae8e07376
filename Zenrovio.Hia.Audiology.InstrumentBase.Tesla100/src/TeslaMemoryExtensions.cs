using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Checks on a memory that the Tesla gain adjustments make before touching the adaptive tuning
    /// scenario blocks.
    /// </summary>
    public static class TeslaMemoryExtensions
    {
        /// <summary>
        /// True when a gain change in this memory must move the adaptive tuning offsets: the
        /// instrument has the (on-demand) adaptive tuning scenario blocks, and the memory is the
        /// star normal memory that the offsets in those blocks are stored relative to.
        /// </summary>
        public static bool ShouldGainChangeForceAdaptiveTuningOffsetUpdate(this IMemory memory)
        {
            IAudiologyInstrument instrument = memory.ParentInstrument;
            return instrument != null
                && instrument.Has(AudiologyFeature.OnDemandAdaptiveTuning)
                && memory.MemoryIndex == instrument.FindStarNormalMemoryIndex();
        }
    }
}
