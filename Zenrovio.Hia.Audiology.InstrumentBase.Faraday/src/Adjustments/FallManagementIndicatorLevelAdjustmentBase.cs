/*
 * Level adjustment for fall-management indicator tones that supports voice-state capture and
 * restore and cue-level updates. It applies only to hearing-aid-only and BiCros setups.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Definition;

    public class FallManagementIndicatorLevelAdjustmentBase : HIABeepTonesLevelAdjustmentBase, IVoiceParameterTokenizer, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Each read returns a new two-element array.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };

        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            // The level parameter is cast to the firmware ParamIdentifier type for the token,
            // while the read uses the uncast field at index 0.
            return new VoiceStateToken(Name, new List<ParameterToken>
            {
                new ParameterToken(m_memoryTypeID, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0))
            });
        }

        /// <summary>
        /// Restores the global tones default level rather than zero, so a cleared indicator stays
        /// audible.
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            var value = ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel;
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0, value);
        }

        public override void SetCueIndicatorLevel()
        {
            // While m_suppressCueLevelUpdate is set, no cue level is written.
            if (!m_suppressCueLevelUpdate)
            {
                CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
            }
        }
    }
}
