/*
 * Configures the fall-management communication-failure indicator level adjustment for the
 * EnvBiCros memory and points it at the matching frequency adjustment. Whenever a position change
 * is applied, it copies the tone level and the acoustic speech level from EnvBiCros into
 * EnvWorking, so both memories hold the same values.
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
    public class FallManagementCommunicationFailureIndicatorLevelAdjustment :
        HIABeepTonesLevelAdjustmentBase,
        ICrosBiCrosAdjustment
    {
        public FallManagementCommunicationFailureIndicatorLevelAdjustment()
        {
            m_name = "FallManagementCommunicationFailureIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "FallManagementCommunicationFailureIndicatorFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_FMW_CFI_OTGT4;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.P_ORIG_SPEECH_VALUE;
            m_memoryTypeID = MemoryTypeID.EnvBiCros;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes =>
            new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };

        /// <summary>
        /// Runs while a position change is applied; any value already in EnvWorking for these two
        /// parameters is overwritten.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Since FCFI doesn't touch these parameters but the Target Match does, we need to verify that they
            // are the same in EnvWorking (the "FM Only" memory).
            const MemoryTypeID enumFMonly = MemoryTypeID.EnvWorking;

            // Index 0 of the tone level is copied as-is from EnvBiCros to EnvWorking, with no
            // conversion.
            var ToneLevel = ParentHIAInstrument.GetParamValue(
                m_memoryTypeID, m_acousticLevelFirmwareParameter, 0);
            ParentHIAInstrument.SetParamValue(
                enumFMonly, m_acousticLevelFirmwareParameter, 0, ToneLevel);

            // The acoustic speech level is copied the same way; the firmware speech level
            // parameter set in the constructor is not copied here.
            var SpeechLevel = ParentHIAInstrument.GetParamValue(
                m_memoryTypeID, m_acousticSpeechLevelFirmwareParameter, 0);
            ParentHIAInstrument.SetParamValue(
                enumFMonly, m_acousticSpeechLevelFirmwareParameter, 0, SpeechLevel);
        }
    }
}
