/*
 * Builds one on/off cue adjustment for each of three fall-management indicators, all driving the
 * firmware cues master switch in a memory chosen by indicator. The constructor fixes the name and
 * memory through the two static switches, and OnParentSet later uses that name to fetch the taper,
 * so the constructor must run first. The voice-state token records the switch's current value in
 * that memory, and clearing the voice state writes 0 back to it.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    using System.Collections.Generic;
    using System.Globalization;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    public class FallManagementCueEnabledAdjustment : HIABeepTonesAlertAdjustmentBase, IVoiceParameterTokenizer
    {
    	/// <summary>
    	/// GetName runs before GetMemoryTypeId, so an unsupported indicator throws from GetName and
    	/// no field is set.
    	/// </summary>
    	public FallManagementCueEnabledAdjustment(IndicatorID indicatorId)
        {
            m_name = GetName(indicatorId);
            m_alertFirmwareParameter = ParamIdentifier.CuesMasterSwitch;
            m_memoryTypeID = GetMemoryTypeId(indicatorId);
        }

    	protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void SetCueLevel()
        {
            CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
        }

        /// <summary>
        /// The token holds one parameter: the switch value at index 0 in this indicator's memory,
        /// read live from the parent instrument.
        /// </summary>
        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            return new VoiceStateToken(Name, new List<ParameterToken>
            {
                new ParameterToken(m_memoryTypeID, m_alertFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter))
            });
        }

        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_alertFirmwareParameter, 0d);
        }

        /// <summary>
        /// Each indicator uses its own global memory: CallEmergencyContact uses Global2,
        /// FallDetected uses Global4 and AlertCancelled uses Global3; any other value throws.
        /// </summary>
        private static MemoryTypeID GetMemoryTypeId(IndicatorID indicatorId)
        {
            switch (indicatorId)
            {
                case IndicatorID.FallManagementCallEmergencyContact:
                    return MemoryTypeID.Global2;

                case IndicatorID.FallManagementFallDetected:
                    return MemoryTypeID.Global4;

                case IndicatorID.FallManagementAlertCancelled:
                    return MemoryTypeID.Global3;

                default:
                    throw new System.InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown indicatorID for FallManagementCueEnabledAdjustment: {0}", indicatorId));
            }
        }

        /// <summary>
        /// These names differ from the indicator names: CallEmergencyContact is
        /// "FallManagementAlertSentCueEnabled" and FallDetected is
        /// "FallManagementAlertReceivedCueEnabled", so taper lookups go by these strings.
        /// </summary>
        private static string GetName(IndicatorID indicatorId)
        {
            switch (indicatorId)
            {
                case IndicatorID.FallManagementCallEmergencyContact:
                    return "FallManagementAlertSentCueEnabled";

                case IndicatorID.FallManagementFallDetected:
                    return "FallManagementAlertReceivedCueEnabled";

                case IndicatorID.FallManagementAlertCancelled:
                    return "FallManagementAlertCancelledCueEnabled";

                default:
                    throw new System.InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown indicatorID for FallManagementCueEnabledAdjustment: {0}", indicatorId));
            }
        }
    }
}
