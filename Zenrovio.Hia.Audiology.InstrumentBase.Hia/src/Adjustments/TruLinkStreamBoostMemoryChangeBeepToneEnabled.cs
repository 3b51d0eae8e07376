using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Switches the StreamBoost memory change tone on or off, played when the wireless remote
    /// toggles between memories 4 and 5; its frequency and level are the adjustments named here.
    /// </summary>
    public class TruLinkStreamBoostMemoryChangeBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public TruLinkStreamBoostMemoryChangeBeepToneEnabled()
        {
            m_name = "TruLinkStreamBoostMemoryChangeBeepToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.StreamBoostBeep_Enable;
            m_frequencyAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            m_levelAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.StreamBoost_Memory_Change_Tone_Help_Text);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
