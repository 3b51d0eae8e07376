/*
 * Defines the level adjustment of the shutdown tone by naming its power-down beep level, its
 * speech level parameters and the paired shutdown frequency adjustment. All behaviour comes from
 * the beep tone level base.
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
    /// Level of the shutdown tone.
    /// </summary>
    public class HIAShutdownToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIAShutdownToneLevel()
        {
            m_name = "ShutdownToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Shutdown);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PowerDownBeepLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel;
            // The cast reuses the acoustic identifier's numeric value as a ParamIdentifier,
            // whereas the fail tone level names a separate ParamIdentifier member.
            m_speechLevelFirmwareParameter = (ParamIdentifier)ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel;
            m_indicatorFrequencyAdjustmentName = "ShutdownToneFrequency";
        }
    }
}
