/*
 * Reuses the base tinnitus step indicator enable behaviour, but points it at
 * TINNITUS_PARAMS_MEMORYTYPEID and sets the mirror memory to INVALID_MEMORYTYPEID, so no real
 * second memory is named for mirroring.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringGen2TinnitusStepIndicatorEnabledAdjustment : TinnitusStepIndicatorEnabledAdjustment
    {
        public TuringGen2TinnitusStepIndicatorEnabledAdjustment()
            : base()
        {
            m_memoryTypeID = MemoryTypeID.TINNITUS_PARAMS_MEMORYTYPEID;
            m_mirrorMemoryTypeID = MemoryTypeID.INVALID_MEMORYTYPEID;
        }
    }
}
