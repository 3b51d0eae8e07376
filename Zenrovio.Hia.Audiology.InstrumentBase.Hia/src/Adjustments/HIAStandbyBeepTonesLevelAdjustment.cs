/*
 * Sets up the standby beep level adjustment by naming its acoustic gain and speech-level
 * parameters, the standby frequency adjustment it pairs with, and Type1 memory; the class adds no
 * overrides, so everything else comes from the beep level base class.
 */
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAStandbyBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        public HIAStandbyBeepTonesLevelAdjustment()
        {
            m_name = AudiologyAdjustmentType.StandbyBeepTonesLevel.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAStandbyBeepTonesLevelAdjustmentToolTip);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.STANDBY_BEEP_TMT_PHON_GAIN;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.STANDBY_BEEP_TMT_SPEECH_LEVEL;
            m_speechLevelFirmwareParameter = ParamIdentifier.STANDBY_BEEP_TMT_SPEECH_LEVEL;
            // This name matches the level name that HIAStandbyBeepTonesFrequencyAdjustment sets,
            // so the two adjustments refer to each other.
            m_indicatorFrequencyAdjustmentName = AudiologyAdjustmentType.StandbyBeepTonesFrequency.ToString();
            m_memoryTypeID = MemoryTypeID.Type1;
        }
    }
}
