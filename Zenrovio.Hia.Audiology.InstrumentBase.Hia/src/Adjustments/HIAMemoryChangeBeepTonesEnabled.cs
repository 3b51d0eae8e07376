/*
 * Sets up the base beep-tone enable adjustment for the memory change tone. The constructor fills
 * the base class's fields with the firmware enable parameter and the names of the sibling
 * frequency and level adjustments. Once the parent instrument is attached, OnParentSet loads the
 * taper by name.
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
    /// Switches the memory change tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIAMemoryChangeBeepTonesEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIAMemoryChangeBeepTonesEnabled()
        {
            m_name = "MemoryChangeBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.MEM_T_BEEP_ENABLE;
            m_frequencyAdjustmentName = "MemoryChangeBeepTonesFrequency";
            m_levelAdjustmentName = "MemoryChangeBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceMemoryChange);
        }

        protected override void OnParentSet()
        {
            // The lookup key is m_name, so the constructor must set it before the parent is
            // attached, and the cast needs the parent to be an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
