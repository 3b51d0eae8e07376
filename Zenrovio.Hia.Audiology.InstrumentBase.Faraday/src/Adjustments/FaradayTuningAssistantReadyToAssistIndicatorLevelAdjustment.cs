/*
 * Sets up the level of the tuning-assistant ready-to-assist alert for the HIA beep-tone level
 * base, which does the position handling. The constructor names the firmware parameters the base
 * works on and the frequency adjustment it pairs with.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Level of the tuning-assistant ready-to-assist alert, kept in EnvBinaural beside its
    /// enabled and frequency adjustments and linked to the frequency adjustment by name.
    /// </summary>
    public class FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment :
        HIABeepTonesLevelAdjustmentBase,
        ICrosBiCrosAdjustment
    {
        public FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment()
        {
            m_name = "TuningAssistantReadyToAssistIndicatorLevel";
            // Must match the frequency adjustment's m_name, since the pairing is by name.
            m_indicatorFrequencyAdjustmentName = "TuningAssistantReadyToAssistIndicatorFrequency";
            // Shared with the frequency adjustment, which names the same acoustic level parameter.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_FMW_TA_RTA_OTGT4;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.P_ORIG_SPEECH_VALUE;
            m_memoryTypeID = MemoryTypeID.EnvBinaural;
        }

        /// <summary>
        /// Iterator yielding hearing-aid-only devices, then BiCros devices.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { yield return CrosBiCrosDeviceType.HearingAidOnly; yield return CrosBiCrosDeviceType.BiCros; }
        }
    }
}
