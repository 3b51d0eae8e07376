/*
 * Sets up the on/off adjustment of the shutdown tone. The constructor names the Power_Off enable
 * parameter and the paired frequency and level adjustments. OnParentSet loads the taper by name,
 * and the beep tone enabled base supplies all other behaviour.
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
    /// Switches the shutdown tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIAShutdownToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIAShutdownToneEnabled()
        {
            m_name = "ShutdownToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.Power_Off_ToneEnable;
            m_frequencyAdjustmentName = "ShutdownToneFrequency";
            m_levelAdjustmentName = "ShutdownToneLevel";
            // Unlike the self-diagnostic tones, the tool tip is the shutdown indicator name, not
            // the generic beep tone tooltip.
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Shutdown);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
