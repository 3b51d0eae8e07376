using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Class to hold information about a change in the level of a Tinnitus stimulus band.
    /// This is designed with the fader stimulus in mind as the level of each band is shaped
    /// by an audiogram shape parameter
    /// </summary>
    public class StimulusLevelDeltaEventArgs : EventArgs
    {
        /// <summary>
        /// Zero based index of the memory number
        /// </summary>
        public int MemoryIndex { get; set; }

        /// <summary>
        /// Zero based index of the Tinnitus stimulus band
        /// </summary>
        public int BandIndex { get; set; }


        /// <summary>
        /// Level of the stimulus in the band before the change.  If the Tinnitus fader stimulus is being used
        /// this level will be unshaped to accommodate to the audiogram shape parameter
        /// </summary>
        public double ValueBeforeChange { get; set; }


        /// <summary>
        /// Level of the stimulus in the band after the change.  If the Tinnitus fader stimulus is being used
        /// this level will be unshaped to accommodate to the audiogram shape parameter
        /// </summary>
        public double ValueAfterChange { get; set; }

        /// <summary>
        /// Adjustment position for the band before a user control Tinnitus level change caused a change
        /// </summary>
        public int BandAdjustmentPositionBeforeChange { get; set; }

        /// <summary>
        /// Adjustment position for the band after a user control Tinnitus level change caused a change
        /// </summary>
        public int BandAdjustmentPositionAfterChange { get; set; }
    }
}
