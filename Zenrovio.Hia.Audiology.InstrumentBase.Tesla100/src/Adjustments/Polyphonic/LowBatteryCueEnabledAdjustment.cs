/*
 * Keeps the low-battery cue alert in MEMORY1 and mirrors its value into the low-battery alert
 * memory, and also into the left and right NFMI low-battery memories when the instrument is an
 * NFMI receiver. Both overrides read the MEMORY1 value at call time and copy it outward, so the
 * mirrors end up with whatever MEMORY1 holds when they run. SetCueLevel first recomputes the
 * MEMORY1 cue level and then copies that level the same way. The voice-state token covers the same
 * set of memories, and ClearVoiceState zeroes that same set.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class LowBatteryCueEnabledAdjustment : HIALowBatteryBeepTonesAlert, IVoiceParameterTokenizer
    {
        /// <summary>
        /// MEMORY1 is fixed as the source memory, so every mirror copy below reads from it.
        /// </summary>
        public LowBatteryCueEnabledAdjustment()
        {
            m_alertFirmwareParameter = ParamIdentifier.MEMORY1_INDICATOR_1_3_CUE_ALERT_ALERT;
            m_memoryTypeID = MemoryTypeID.MEMORY1;
        }

        /// <summary>
        /// Copies the alert value already stored in MEMORY1 into LOW_BATT_ALERT. It does not use
        /// the event's positions, so a mirror is only current if MEMORY1 was written before this
        /// runs.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var instrument = (HIAInstrument) ParentInstrument;
            instrument.SetParamValue(MemoryTypeID.LOW_BATT_ALERT, m_alertFirmwareParameter,
                instrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter));
            // NFMI receivers keep separate left and right low-battery copies, and each gets the
            // same MEMORY1 value.
            if (ParentInstrument.IsNFMIReceiver())
            {
                instrument.SetParamValue(MemoryTypeID.NFMI_LEFT_LOW_BATT_ALERT, m_alertFirmwareParameter,
                    instrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter));
                instrument.SetParamValue(MemoryTypeID.NFMI_RIGHT_LOW_BATT_ALERT, m_alertFirmwareParameter,
                    instrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter));
            }
        }

        protected override void SetCueLevel()
        {
            var instrument = (HIAInstrument) ParentInstrument;

            // The MEMORY1 level must be recomputed before the copies below, or they would spread
            // the stale level.
            CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
            instrument.SetParamValue(MemoryTypeID.LOW_BATT_ALERT, ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL,
                instrument.GetParamValue(m_memoryTypeID, ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL));
            if (ParentInstrument.IsNFMIReceiver())
            {
                instrument.SetParamValue(MemoryTypeID.NFMI_LEFT_LOW_BATT_ALERT,
                    ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL,
                    instrument.GetParamValue(m_memoryTypeID, ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL));

                instrument.SetParamValue(MemoryTypeID.NFMI_RIGHT_LOW_BATT_ALERT,
                    ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL,
                    instrument.GetParamValue(m_memoryTypeID, ParamIdentifier.MEMORY1_INDICATOR_1_3_LEVEL));
            }
        }

        /// <summary>
        /// The root token holds the MEMORY1 and LOW_BATT_ALERT alert values, each at index 0. A
        /// child token with the two NFMI values is added only for NFMI receivers, so the token's
        /// shape depends on the instrument type.
        /// </summary>
        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            var tokenMemory1 = new VoiceStateToken(Name, new List<ParameterToken>
            {
                new ParameterToken(m_memoryTypeID, m_alertFirmwareParameter, 0,
                    ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter)),
                new ParameterToken(MemoryTypeID.LOW_BATT_ALERT, m_alertFirmwareParameter, 0,
                    ParentHIAInstrument.GetParamValue(MemoryTypeID.LOW_BATT_ALERT, m_alertFirmwareParameter))
            });

            if (ParentInstrument.IsNFMIReceiver())
            {
                tokenMemory1.AddChildToken(new VoiceStateToken(Name, new List<ParameterToken>
                {
                    new ParameterToken(MemoryTypeID.NFMI_LEFT_LOW_BATT_ALERT, m_alertFirmwareParameter, 0,
                        ParentHIAInstrument.GetParamValue(MemoryTypeID.NFMI_LEFT_LOW_BATT_ALERT,
                            m_alertFirmwareParameter)),
                    new ParameterToken(MemoryTypeID.NFMI_RIGHT_LOW_BATT_ALERT, m_alertFirmwareParameter, 0,
                        ParentHIAInstrument.GetParamValue(MemoryTypeID.NFMI_RIGHT_LOW_BATT_ALERT,
                            m_alertFirmwareParameter))
                }));
            }

            return tokenMemory1;
        }

        /// <summary>
        /// Zeroes the alert in exactly the memories that GetCurrentStateToken captures for this
        /// instrument type.
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_alertFirmwareParameter, 0);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.LOW_BATT_ALERT, m_alertFirmwareParameter, 0);
            if (ParentInstrument.IsNFMIReceiver())
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.NFMI_LEFT_LOW_BATT_ALERT, m_alertFirmwareParameter, 0);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.NFMI_RIGHT_LOW_BATT_ALERT, m_alertFirmwareParameter, 0);
            }
        }
    }
}
