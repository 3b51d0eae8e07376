using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    ///  Used to manage Gain For Soft Music Adjustment for Multi
    /// </summary>
    public class HIAGainForSoftMusicMultiAdjustment : MusicQuickFitAdjustmentBase
    {

        #region HIAGainForSoftMusicMultiAdjustment Constructor

        /// <summary>
        /// Initializes an instance of <see cref="HIAGainForSoftMusicMultiAdjustment"/>.
        /// </summary>
        /// <param name="parentMemory"></param>
        public HIAGainForSoftMusicMultiAdjustment(IMemory parentMemory) : base(parentMemory, InputLevel.Soft)
        {
            // The soft input level sets which level the shared music quick-fit logic adjusts. The
            // name selects the taper.
            m_name = TaperName.GainForSoftMusic;
        } // constructor

        #endregion
    } // HIAGainForSoftMusicMultiAdjustment class
} // namespace
