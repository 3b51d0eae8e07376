/*
 * Sets up the beep-tone enable base for the low battery warning: the firmware flag it switches,
 * the names of its companion frequency and level adjustments, and a translated tooltip.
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
    /// Switches the low battery tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIALowBatteryBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        public HIALowBatteryBeepTonesEnabledAdjustment()
        {
            m_name = "LowBatteryBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED;
            m_frequencyAdjustmentName = "LowBatteryBeepTonesFrequency";
            m_levelAdjustmentName = "LowBatteryBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_LowBattery);
        }

        protected override void OnParentSet()
        {
            // The taper is looked up under the adjustment's own name, which the constructor has
            // already set by the time this runs.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
