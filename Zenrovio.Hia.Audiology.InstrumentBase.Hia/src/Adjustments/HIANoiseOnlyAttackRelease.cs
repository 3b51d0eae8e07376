/*
 * Configures the shared attack/release base class for one attack parameter and one release
 * parameter in per-memory function data, read through the "OtherSpeechAttack" and
 * "OtherSpeechRelease" tapers. Both internal and external position changes are first copied onto
 * the "OtherSpeechAttackRelease" adjustment, and then the base class applies them, so the two
 * sliders move together.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Manages all functionality relating to the "Noise Only Attack Release Time Control (Attack_42, Release_43)" adjustment.
    /// </summary>
    public class HIANoiseOnlyAttackRelease 
	: HIAAttackReleaseBase
    {
        /// <summary>
        /// Default constructor for the <c>HIANoiseOnlyAttackRelease</c> adjustment.
        /// </summary>
        public HIANoiseOnlyAttackRelease()
        {
            m_name = "NoiseOnlyAttackRelease";
            m_ToolTipTextBase = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intNoiseOnlyControlToolTip);

            m_undoText = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intToolStripNoiseOnlyAttackRelease);
            m_undoTextType = UndoTextType.Generic;

            // Each array holds a single identifier, so the base class drives exactly one attack
            // and one release parameter.
            m_attackParameters = new Zenrovio.Hia.Engineering.Firmware.ParamIdentifier[] 
                { Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ATTACK_42_NORM };
            m_releaseParameters = new Zenrovio.Hia.Engineering.Firmware.ParamIdentifier[] 
                { Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_RELEASE_43_NORM };

            // Per-memory function data is used rather than main function data, so the values are
            // kept per memory.
            m_memoryType = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MEMORY_FUNC_DATA;
        }

		/// <inheritdoc/>
        protected override void OnParentSet()
        {
            // The attack values use a separate taper, while the release taper becomes the main
            // taper that the position indexes.
            m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("OtherSpeechAttack");
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("OtherSpeechRelease");
        }

		/// <inheritdoc/>
        protected override void OnSetPositionExternally
            (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((IPositionAdjustment)m_parentInstrument.Adjustments["OtherSpeechAttackRelease"]).Position 
                = e.NewPosition;

            // The other adjustment is updated first and must exist in Adjustments, or the lookup
            // fails before this adjustment changes.
            base.OnSetPositionExternally(e);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionInternally
            (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((IPositionAdjustment)m_parentInstrument.Adjustments["OtherSpeechAttackRelease"]).Position 
                = e.NewPosition;

            base.OnSetPositionInternally(e);
        }
    }
}
