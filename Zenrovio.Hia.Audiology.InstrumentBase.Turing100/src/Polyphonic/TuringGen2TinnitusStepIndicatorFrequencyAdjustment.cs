/*
 * Reuses the base tinnitus step indicator frequency behaviour, but points it at
 * TINNITUS_PARAMS_MEMORYTYPEID and sets the mirror memory to INVALID_MEMORYTYPEID, so no real
 * second memory is named for mirroring.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringGen2TinnitusStepIndicatorFrequencyAdjustment : TinnitusStepIndicatorFrequencyAdjustment
    {
        public TuringGen2TinnitusStepIndicatorFrequencyAdjustment()
            : base()
        {
            m_memoryTypeID = MemoryTypeID.TINNITUS_PARAMS_MEMORYTYPEID;
            m_mirrorMemoryTypeID = MemoryTypeID.INVALID_MEMORYTYPEID;
        }
    }
}
