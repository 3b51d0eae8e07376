/*
 * Sets the level adjustment of the personal-assistant communication-failure alert. The constructor
 * fills only the fields the level base reads: its own name, the linked frequency adjustment's
 * name, the acoustic level parameter, the speech-level parameters and the memory type.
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
    /// Level of the personal-assistant communication-failure alert, kept in EnvBinaural beside its
    /// enabled and frequency adjustments and linked to the frequency adjustment by name.
    /// </summary>
    public class FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment :
        HIABeepTonesLevelAdjustmentBase,
        ICrosBiCrosAdjustment
    {
        public FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment()
        {
            m_name = "PersonalAssistantCommunicationFailureIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorFrequency";
            // The acoustic level parameter written for this alert's level.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_FMW_CFI_OTGT4;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.P_ORIG_SPEECH_VALUE;
            m_memoryTypeID = MemoryTypeID.EnvBinaural;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // An iterator, so each enumeration yields the same two device types again.
            get { yield return CrosBiCrosDeviceType.HearingAidOnly; yield return CrosBiCrosDeviceType.BiCros; }
        }
    }
}
