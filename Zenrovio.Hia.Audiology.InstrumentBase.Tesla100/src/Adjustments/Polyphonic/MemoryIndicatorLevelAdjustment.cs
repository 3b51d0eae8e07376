/*
 * Sets the indicator level for one memory. Firmware keeps two levels: a tone level and a speech
 * phrase level, and the PHRASE_TONE parameter chooses which one is active. In tone mode a change
 * writes the level, reads it back and snaps to the position firmware actually reached. In speech
 * mode the level is capped at the product's maximum speech level before it is written. The
 * m_syncingAdjustment flag lets parameter sync move to taper positions that a user change would
 * reject.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using System.Globalization;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class MemoryIndicatorLevelAdjustment : HIABeepTonesLevelAdjustmentBase, IVoiceParameterTokenizer
    {
        private readonly int _memoryIndex;
        private MemoryIndicatorManager _memoryIndicatorManager;

        public MemoryIndicatorLevelAdjustment(int memoryIndex)
        {
            _memoryIndex = memoryIndex;
            m_name = String.Format(CultureInfo.InvariantCulture,
                "Memory{0}IndicatorLevel", _memoryIndex + 1);
            m_indicatorFrequencyAdjustmentName = String.Format(CultureInfo.InvariantCulture,
                "Memory{0}IndicatorFrequency", _memoryIndex + 1);
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.MEMORYN_INDICATOR_1_3_PHRASE_LEVEL;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.MEMORYN_INDICATOR_1_3_LEVEL;
        }

        public override AdjustmentType AdjustmentType => AdjustmentType.Level;

        protected override void OnParentSet()
        {
            _memoryIndicatorManager = ((TeslaInstrument) m_parentInstrument).MemoryIndicatorMgr;
            // The memory type is resolved before base.OnParentSet runs, so anything the base sets
            // up with m_memoryTypeID sees the resolved memory.
            m_memoryTypeID = _memoryIndicatorManager.GetIndicatorMemoryTypeID(_memoryIndex);
            base.OnParentSet();
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double currentFirmwareValue = Value;
            // A PHRASE_TONE value of 1 selects the tone level. Any other value, including 0,
            // selects the speech phrase level.
            double desiredFirmwareValue = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.MEMORYN_INDICATOR_1_3_PHRASE_TONE, 0) == 1
                ? ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0)
                : ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticSpeechLevelFirmwareParameter, 0);
            int currentPosition = Position;
            int desiredPosition = Taper.FindNearestPositionForValue(desiredFirmwareValue);

            if (currentPosition != desiredPosition)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(desiredPosition);
                    CalculateAndSetPerformanceString(desiredPosition);
                }
                else
                {
                    // Marks the move as a sync so ChangeThingsThatAffectMyself accepts disabled
                    // taper positions. The finally block clears the flag even if the change
                    // throws.
                    m_syncingAdjustment = true;
                    try
                    {
                        SetPositionInternally(desiredPosition);
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
            else if (!trusted && currentFirmwareValue != desiredFirmwareValue)
            {
                m_syncingAdjustment = true;
                try
                {
                    OnSetPositionInternally(
                        new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, desiredPosition,
                            desiredPosition));
                }
                finally
                {
                    m_syncingAdjustment = false;
                }
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Outside a sync, a move to a disabled taper position is cancelled: NewPosition goes
            // back to OldPosition and nothing is written.
            if (!m_syncingAdjustment && !Taper.EnabledStates[e.NewPosition])
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            int newPosition = e.NewPosition;
            bool isToneMode = (int) ParentHIAInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.MEMORYN_INDICATOR_1_3_PHRASE_TONE, 0) == 1;

            m_couldNotAchieveMax = false;
            int maxEnabledPosition = MaxEnabledPosition;

            if (isToneMode)
            {
                // Applies only when moving down to a position at most one step above the highest
                // enabled position, or anywhere below it. For example, with max enabled 10, moving
                // from 12 to 11 qualifies because 11 - 10 = 1. Firmware is probed at the max
                // enabled level, and m_couldNotAchieveMax records whether the read-back lands
                // above that position.
                if (e.OldPosition > newPosition && (newPosition - maxEnabledPosition) <= 1)
                {
                    ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0,
                        Taper[maxEnabledPosition]);
                    double desiredFirmwareValue =
                        ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0);
                    m_couldNotAchieveMax = Taper.FindNearestPositionForValue(desiredFirmwareValue) > maxEnabledPosition;
                }

                // Set the new level and check the result to see if the new level is achievable.
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0,
                    Taper[e.NewPosition]);
                // Firmware may store a different level than requested, so the read-back value
                // decides the position that was actually reached.
                double actualFirmwareValue =
                    ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0);
                int actualPosition = Taper.FindNearestPositionForValue(actualFirmwareValue);

                // if the new position isn't achievable, set the new position to the closest position and re-set the level
                if (newPosition != actualPosition)
                {
                    // Snaps to the reachable position and writes its exact taper value, so
                    // position and firmware agree.
                    e.NewPosition = actualPosition;
                    ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0,
                        Taper[e.NewPosition]);
                }
            }
            else
            {
                // In speech phrase mode. The level is capped at the maximum speech level for the product type.

                ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;
                // For example, a taper value of 90 with a speech maximum of 85 gives 85, which
                // then maps to the nearest taper position.
                double maxSpeechLevel = ParentHIAInstrument.MaxIndicatorSpeechLevelIn_dB(productType);
                double desiredFirmwareValue = Math.Min(Taper[e.NewPosition], maxSpeechLevel);

                // If the max level is different from the original taper max, we need to make sure the new position gets updated
                // to reflect the corrected level in firmware.
                int actualPosition = Taper.FindNearestPositionForValue(desiredFirmwareValue);
                if (newPosition != actualPosition)
                {
                    e.NewPosition = actualPosition;
                }

                // The stored value is the taper value at the corrected position. It can differ
                // from the cap when the cap falls between taper steps.
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticSpeechLevelFirmwareParameter, 0,
                    Taper[e.NewPosition]);
            }

            // These steps run after the final position is settled, so the cue level and
            // performance string reflect any snapping done above.
            AdditionalPositionChangeLogic();
            SetCueIndicatorLevel();
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        public override void SetCueIndicatorLevel()
        {
            // While m_suppressCueLevelUpdate is set, the shared cue-level recomputation is
            // skipped.
            if (!m_suppressCueLevelUpdate)
            {
                CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
            }
        }

        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            // Only the tone level is captured, as index 0, cast to the engineering ParamIdentifier
            // type. The speech phrase level is not part of the token.
            return new VoiceStateToken(Name, new List<ParameterToken>
            {
                new ParameterToken(m_memoryTypeID, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0,
                    ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0))
            });
        }

        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            // Clearing restores the global default tone level from the indicator manager instead
            // of zero.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0,
                ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel);
        }
    }
}
