using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Step Indicator Level Adjustment
    /// </summary>
    public class BalanceStepIndicatorLevelAdjustment : BalanceStepIndicatorTonesLevelAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceStepIndicatorLevelAdjustment()
            : base()
        {
            // The memory blocks depend on the instrument and are set in OnParentSet.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
        }
        ///<summary> Called from abstract method of base class, unless base class is passed parameter while base class
        /// constructor is getting invoked.
        /// Should not set any member of this class.    
        protected override void OnParentSet()
        {
            // NFMI WiCros instruments write one PUML block; others write the multi left block and
            // mirror it to the multi right block.
            m_memoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.PUML_TONE : MemoryTypeID.MULTI_PUML_TONE;
            m_mirrorMemoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.NULL_MEMORY_ID : MemoryTypeID.MULTI_PUMR_TONE;

            // Runs after both block IDs are set so the base uses them.
            base.OnParentSet();
        }
    }
}
