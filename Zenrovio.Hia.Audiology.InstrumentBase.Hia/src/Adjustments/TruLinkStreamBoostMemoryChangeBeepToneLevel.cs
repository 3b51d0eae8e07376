using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Level of the StreamBoost memory change tone, played when the wireless remote toggles
    /// between memories 4 and 5.
    /// </summary>
    public class TruLinkStreamBoostMemoryChangeBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public TruLinkStreamBoostMemoryChangeBeepToneLevel()
        {
            m_name = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            m_indicatorFrequencyAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.StreamBoostBeepLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.StreamBoostSpeechLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.StreamBoostSpeechLevel;
        }
    }
}
