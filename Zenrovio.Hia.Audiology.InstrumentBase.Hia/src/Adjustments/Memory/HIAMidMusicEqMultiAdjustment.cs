using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    /// Used to manage Mid Music EQ Adjustment for Multi
    /// </summary>
    public class HIAMidMusicEqMultiAdjustment : MusicQuickFitAdjustmentBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="HIAMidMusicEqMultiAdjustment"/>.
        /// </summary>
        /// <param name="parentMemory"></param>
        public HIAMidMusicEqMultiAdjustment(IMemory parentMemory) : base(parentMemory, InputLevel.Soft)
        {
            // The base class is built with the soft input level, the same as the bass EQ
            // adjustment.
            m_name = TaperName.MidMusicEq;
        } // constructor
    } // HIAMidMusicEqMultiAdjustment class
} // namespace
