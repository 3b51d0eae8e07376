using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    /// This is the Gain for Loud Music adjustment used within the QF options
    /// </summary>
    public class HIAGainForLoudMusicMultiAdjustment : MusicQuickFitAdjustmentBase
    {

        #region HIAGainForLoudMusicMultiAdjustment Constructor

        /// <summary>
        /// Constructs the HIA Gain for Loud Music Multi Adjustment.
        /// </summary>
        /// <param name="parentMemory"></param>
        public HIAGainForLoudMusicMultiAdjustment(IMemory parentMemory) : base(parentMemory, InputLevel.Loud)
        {
            // The loud input level sets which level the shared music quick-fit logic adjusts. The
            // name selects the taper.
            m_name = TaperName.GainForLoudMusic;
        } // constructor

        #endregion
    } // HIAGainForLoudMusicMultiAdjustment class
} // namespace
