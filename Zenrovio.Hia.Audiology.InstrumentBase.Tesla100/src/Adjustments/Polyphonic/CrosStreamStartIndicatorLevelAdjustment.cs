/*
 * Points the inherited CROS stream start level logic at the OUTPUT_LEVEL acoustic parameter in the
 * CROS_STREAM_UP_TONE memory block. This is the block the stream start frequency adjustment also
 * uses. Both values are set after base(), so they override the base constructor.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Cross Stream Start Indicator Level Adjustment
    /// </summary>
    public class CrosStreamStartIndicatorLevelAdjustment : HIACrosStreamStartBeepTonesLevel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CrosStreamStartIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_memoryTypeID = MemoryTypeID.CROS_STREAM_UP_TONE;
        }
    }
}
