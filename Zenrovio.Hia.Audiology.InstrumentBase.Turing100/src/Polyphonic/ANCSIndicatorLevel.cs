/*
 * A level adjustment for the ANCS alert tone that keeps OUTPUT_LEVEL entry 0 equal in the left,
 * binaural and right ANCS tone memories. Sync reads the left memory, snaps the value to the
 * nearest taper value and writes it to all three memories before updating the position. It sets
 * m_syncingAdjustment around the untrusted paths. Setting parameters applies the level to each
 * memory in turn, checking against MaxEnabledPosition, and each memory's resulting position
 * carries into the next one. Cue level refreshes also cover all three memories unless they are
 * suppressed.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public sealed class ANCSIndicatorLevel : HIATuringANCSBeepToneLevel
    {
        /// <summary>
        /// The loops always visit left, binaural, right in this order.
        /// </summary>
        private MemoryTypeID[] ANCS_Memories = new MemoryTypeID[] { MemoryTypeID.TURING_ANCS_TONE_LEFT, MemoryTypeID.TURING_ANCS_TONE_BINAURAL, MemoryTypeID.TURING_ANCS_TONE_RIGHT };

        public ANCSIndicatorLevel() : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            // The left memory is the one sync reads from.
            m_memoryTypeID = MemoryTypeID.TURING_ANCS_TONE_LEFT;
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double usingPos = Value;
            double newPos = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0);
            int currentPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(newPos);
            foreach (var ANCSMemory in ANCS_Memories)
            {
                // Written before the position check, so all three memories hold the snapped taper
                // value even when the position does not change; a stored level lying between two
                // taper entries is replaced by the nearer entry.
                ParentHIAInstrument.SetParamValue(ANCSMemory, m_acousticLevelFirmwareParameter, 0,Taper[newPosition]);
            }

            if (currentPosition == newPosition)
            {
                if (!trusted && usingPos != newPos)
                {
                    // Reset in finally so an exception in the change path cannot leave the flag
                    // set.
                    m_syncingAdjustment = true;
                    try
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    m_syncingAdjustment = true;
                    try
                    {
                        SetPositionInternally(newPosition);
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
        }

        protected override void SetParametersBasedOnPosition(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //set this false, we could run into being told we could not go to max, even though we are already are there.
            m_couldNotAchieveMax = false;


            // Keeps the requested position, because e.NewPosition is overwritten inside the loop.
            int inNewPos = e.NewPosition;
            foreach (var ANCSMemory in ANCS_Memories)
            {
                Definition.ProductType product = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;

                int maxPosEnabled = MaxEnabledPosition;
                //We have to reset, because earlier we created the new position from limited, now we need to go back to the original.
                //On the next iteration through OnSetPositionInternally, the newPosition will be realigned, so we don't need to worry.
                if (e.OldPosition > inNewPos && inNewPos - maxPosEnabled <= 1)
                {
                    int result = SetInstrumentIndicatorLevel(0, maxPosEnabled, Taper, ANCSMemory,
                        m_acousticLevelFirmwareParameter, m_acousticSpeechLevelFirmwareParameter, product);

                    m_couldNotAchieveMax = (result > maxPosEnabled);
                }
                // e.NewPosition takes the value SetInstrumentIndicatorLevel returns, so each later
                // memory starts from the previous memory's result, and the caller sees the last
                // one.
                e.NewPosition = SetInstrumentIndicatorLevel(0, e.NewPosition, Taper, ANCSMemory,
                    m_acousticLevelFirmwareParameter, m_acousticSpeechLevelFirmwareParameter, product);
            }
        }

        public override void SetCueIndicatorLevel()
        {
            // When m_suppressCueLevelUpdate is set, no memory's cue level is recomputed.
            if (!m_suppressCueLevelUpdate)
            {
                foreach (var ANCSMemory in ANCS_Memories)
                {
                    CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, ANCSMemory);
                }
            }
        }
    }
}
