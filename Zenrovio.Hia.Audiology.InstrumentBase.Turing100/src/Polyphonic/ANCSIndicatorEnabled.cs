/*
 * An on/off adjustment for the ANCS alert tone that keeps the AS_ENABLE parameter identical across
 * the left, binaural and right ANCS tone memories. Sync takes the left memory as the source and
 * copies its value to the other two. It also copies the value to TEN_BAND_EN entries 4, 5 and 6 of
 * the combined parameter memory, then moves the position to the nearest taper value. A position
 * change writes the taper value to all three memories and applies the additional parameters. Only
 * when the position really moved does it recompute the cue indicator level for each memory.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class ANCSIndicatorEnabled : HIATuringANCSBeepToneEnabled
    {
        /// <summary>
        /// Index 0 is the left memory and serves as the sync source; indices 1 and 2 are
        /// overwritten from it.
        /// </summary>
        private MemoryTypeID[] ANCS_Memories = new MemoryTypeID[] { MemoryTypeID.TURING_ANCS_TONE_LEFT, MemoryTypeID.TURING_ANCS_TONE_BINAURAL, MemoryTypeID.TURING_ANCS_TONE_RIGHT };

        public ANCSIndicatorEnabled() : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.AS_ENABLE;
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            //Make all parameters be in sync.
            Double asToneValue = Value;
            // Read before any writes, so a stale binaural or right value never wins over the left
            // one.
            Double turingAsToneValue = ParentHIAInstrument.GetParamValue(ANCS_Memories[0], m_enabledFirmwareParameter);
            ParentHIAInstrument.SetParamValue(ANCS_Memories[1], m_enabledFirmwareParameter, turingAsToneValue);
            ParentHIAInstrument.SetParamValue(ANCS_Memories[2], m_enabledFirmwareParameter, turingAsToneValue);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.HA2_COMBINED_PARAMS_MEMORYTYPEID, ParamIdentifier.TEN_BAND_EN, 4, turingAsToneValue, false);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.HA2_COMBINED_PARAMS_MEMORYTYPEID, ParamIdentifier.TEN_BAND_EN, 6, turingAsToneValue, false);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.HA2_COMBINED_PARAMS_MEMORYTYPEID, ParamIdentifier.TEN_BAND_EN, 5, turingAsToneValue, false);
            int currentPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(turingAsToneValue);
            // With the position unchanged, an untrusted sync whose Value differs from the stored
            // parameter still raises a change built from equal positions, so the parameters are
            // rewritten from the taper.
            if (currentPosition == newPosition)
            {
                if (!trusted && asToneValue != turingAsToneValue)
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                    SetPositionInternally(newPosition);
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            foreach (var ANCSMemory in ANCS_Memories)
            {
                ParentHIAInstrument.SetParamValue(ANCSMemory, m_enabledFirmwareParameter, Taper[e.NewPosition]);
            }
            ChangeThingsThatAffectMyself_AdditionalParameters(e); // graph - do this before we determine the level of the indicator

            // Skipped for the equal-position change raised during sync, so cue levels are
            // recomputed only on a real move.
            if (e.NewPosition != e.OldPosition)
            {
                foreach (var ANCSMemory in ANCS_Memories)
                {
                    CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, ANCSMemory);
                }
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }
    }
}
