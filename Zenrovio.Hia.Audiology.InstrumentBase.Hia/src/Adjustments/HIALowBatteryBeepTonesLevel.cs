/*
 * Configures the beep-tone level base for the low battery warning with its acoustic tone and
 * speech level parameters and the name of its frequency companion.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Level of the low battery warning.
    /// </summary>
    public class HIALowBatteryBeepTonesLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIALowBatteryBeepTonesLevel()
        {
            m_name = "LowBatteryBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_LowBattery);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.LowBatteryWarningLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel;
            // The acoustic speech level identifier is reused here, cast to ParamIdentifier, so
            // this field and the acoustic speech level field carry one numeric value.
            m_speechLevelFirmwareParameter = (ParamIdentifier)ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel;
            m_indicatorFrequencyAdjustmentName = "LowBatteryBeepTonesFrequency";
        }
    }
}
