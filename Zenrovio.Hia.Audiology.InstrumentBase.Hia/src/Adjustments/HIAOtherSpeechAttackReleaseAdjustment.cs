using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Class to represent Attack and Release combined into a single adjustment.
    /// </summary>
    public class HIAOtherSpeechAttackReleaseAdjustment : HIAAttackReleaseBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAOtherSpeechAttackReleaseAdjustment()
        {
            m_name = "OtherSpeechAttackRelease";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.OthrSpchAttackRelToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.OthrSpchAttackRelToolTip);
            m_undoTextType = UndoTextType.Dynamic;
            m_attackParameters = new ParamIdentifier[] { ParamIdentifier.MEM_T_OUT_LEVELS_ATTACK };
            m_releaseParameters = new ParamIdentifier[] { ParamIdentifier.MEM_T_OUT_LEVELS_RELEASE };
            // Reads from program memory, whereas own speech reads from MTYPE_POLICE.
            m_memoryType = MemoryTypeID.MTYPE_PROG;
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        public override string ToolTipTextBase
        {
            get
            {
                // On instruments with a music program the tooltip text changes, so it is chosen on
                // each get rather than cached.
                if (((HIAInstrument)ParentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.MusicProgram))
                {
                    return AudiologyTranslator.GetString(AudiologyStringKeys.OthrSpchAttackRelToolTip_NoMusic);
                }
                else
                {
                    return base.ToolTipTextBase;
                }
            }
        }

        /// <summary>
        /// Gets the undo text.
        /// </summary>
        public override string UndoText
        {
            get
            {
                if (((HIAInstrument)ParentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.MusicProgram))
                {
                    return AudiologyTranslator.GetString(AudiologyStringKeys.OtherSpchAttackUndoText_NoMusic);
                }
                else
                {
                    return base.UndoText;
                }
            }
        }

        /// <summary>
        /// Called when the parent is set. Gets the taper and sets the adjustment name accordingly
        /// </summary>
        protected override void OnParentSet()
        {
            // Attack and release come from separate tapers that share index positions; m_taper
            // holds the release values.
            m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("OtherSpeechAttack");
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("OtherSpeechRelease");
        }

        /// <summary>
        /// Called when the position is set externally
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //XA15 and above attack release structure has been merged into one single structure
            if (m_parentInstrument.Adjustments.ContainsKey("NoiseOnlyAttackRelease"))
            {
                ((IPositionAdjustment)m_parentInstrument.Adjustments["NoiseOnlyAttackRelease"]).Position = e.NewPosition;
            }

            base.OnSetPositionExternally(e);
        }

        /// <summary>
        /// Called when the position is set internally
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //XA15 and above attack release structure has been merged into one single structure
            if (m_parentInstrument.Adjustments.ContainsKey("NoiseOnlyAttackRelease"))
            {
                ((IPositionAdjustment)m_parentInstrument.Adjustments["NoiseOnlyAttackRelease"]).Position = e.NewPosition;
            }

            base.OnSetPositionInternally(e);
        }
    }
}
