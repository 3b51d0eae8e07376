/*
 * Reuses the base tinnitus step indicator level behaviour, but targets
 * TINNITUS_PARAMS_MEMORYTYPEID and sets the mirror memory to INVALID_MEMORYTYPEID, so no real
 * second memory is named.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringGen2TinnitusStepIndicatorLevelAdjustment : TinnitusStepIndicatorLevelAdjustment
    {
        public TuringGen2TinnitusStepIndicatorLevelAdjustment()
            : base()
        {
            m_memoryTypeID = MemoryTypeID.TINNITUS_PARAMS_MEMORYTYPEID;
            m_mirrorMemoryTypeID = MemoryTypeID.INVALID_MEMORYTYPEID;
        }
    }
}
