using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Step Indicator Enabled Adjustment
    /// </summary>
    public class BalanceStepIndicatorEnabledAdjustment : BalanceStepIndicatorTonesEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceStepIndicatorEnabledAdjustment()
            : base()
        {
            // The memory block is not set here because it depends on the instrument, which is only
            // known in OnParentSet.
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
        }


        ///<summary> Called from abstract method of base class, unless base class is passed parameter while base class
        /// constructor is getting invoked.
        /// Should not set any member of this class.    
        protected override void OnParentSet()
        {
            // Instruments with NFMI WiCros use the single PUML tone block; others use the multi
            // block plus its right-side mirror.
            m_memoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.PUML_TONE : MemoryTypeID.MULTI_PUML_TONE;
            m_mirrorMemoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.NULL_MEMORY_ID : MemoryTypeID.MULTI_PUMR_TONE;

            // Both block IDs are set before the base runs, so the base sees the right blocks.
            base.OnParentSet();
        }
    }
}
