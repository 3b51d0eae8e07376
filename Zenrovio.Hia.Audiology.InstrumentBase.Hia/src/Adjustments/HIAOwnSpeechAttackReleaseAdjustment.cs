/*
 * Combines own-speech attack and release into one position on the police memory. Index i pairs
 * release Taper[i] with attack m_AttackTaper[i], both loaded in OnParentSet. Syncing looks for the
 * first index whose pair matches the firmware values and moves there.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Class to represent Attack and Release combined into a single adjustment.
    /// </summary>
    public class HIAOwnSpeechAttackReleaseAdjustment : HIAAttackReleaseBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAOwnSpeechAttackReleaseAdjustment()
        {
            m_name = "OwnSpeechAttackRelease";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.OwnSpchAttackRelToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.OwnSpchAttackRelUndoText);
            m_undoTextType = UndoTextType.Dynamic;
            m_attackParameters = new ParamIdentifier[] { ParamIdentifier.MEM_T_OUTPUT_ATTACK };
            m_releaseParameters = new ParamIdentifier[] { ParamIdentifier.MEM_T_OUTPUT_RELEASE };
            m_memoryType = MemoryTypeID.MTYPE_POLICE;
        }

        /// <summary>
        /// Called internally when the position is set and the parameters are to be synced.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double value = Value;
            double releaseValue = instrument.GetParamValue(m_memoryType, m_releaseParameters[0]);
            double attackValue = instrument.GetParamValue(m_memoryType, m_attackParameters[0]);
            int currentPosition = Position;
            int newPosition = 0;

            // Uses the first index where both values are within 0.1 of firmware. For example,
            // release 50.05 and attack 5 match an index with Taper 50 and attack 5. If no index
            // matches, the position falls back to 0. The attack taper must have at least as many
            // entries as the release taper.
            for (int count = 0; count < Taper.Count; count++)
            {
                if (Math.Abs(Taper[count] - releaseValue) < .1 && Math.Abs(m_AttackTaper[count] - attackValue) < .1)
                {
                    newPosition = count;
                    break;
                }
            }

            if (currentPosition == newPosition)
            {
                // Value is the release taper value at the current position, compared exactly with
                // the firmware release, so only release drift triggers a rewrite of the current
                // position.
                if (!trusted && value != releaseValue)
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                }
            }
            else
            {
                // Trusted syncs move without writing parameters; untrusted syncs write them
                // through the base setter.
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                    this.CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Called when the parent is set
        /// </summary>
        protected override void OnParentSet()
        {
            // Both tapers are indexed with the same position, so their entries have to line up
            // pair by pair.
            m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("OwnSpeechAttack");
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("OwnSpeechRelease");
        }
    }
}
