using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// This struct provides a mapping of text to a range of included channels for a multi adjustment.
    /// </summary>
    public struct MultiAdjustmentMapping
    {
        /// <summary>
        /// The text for this mapping.
        /// </summary>
        public String Text;

        /// <summary>
        /// The channels indexes included for this mapping.
        /// </summary>
        public int[] IncludedChannelIndexes;

    }
}
