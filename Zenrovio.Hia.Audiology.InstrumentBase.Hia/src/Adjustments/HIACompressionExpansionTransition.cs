using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Speed (Normal, Slow, Fast) of the transition from expansion to compression; it has one time constant, so attack and release use the same taper and only the release parameter is written.
    /// </summary>
    public class HIACompressionExpansionTransition : HIAAttackReleaseBase
    {
        public HIACompressionExpansionTransition()
        {
            m_name = "CompressionExpansionTransition";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VOLUME_CONTROL_ERROR_TOLERANCE);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UNDO_VC_ERROR_TOLERANCE);
            m_undoTextType = UndoTextType.GroupedFunctionalityName;
            m_attackParameters = new ParamIdentifier[0];
            m_releaseParameters = new ParamIdentifier[] { ParamIdentifier.VC_TRANS_TO_COMPRESSION_TIME_CONSTANT };
            m_memoryType = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }

        protected override void OnParentSet()
        {
            m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("TransToCompressionTC");
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("TransToCompressionTC");
        }
    }
}
