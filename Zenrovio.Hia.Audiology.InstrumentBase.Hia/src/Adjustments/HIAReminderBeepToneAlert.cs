/*
 * Sets up the base beep-tone alert adjustment for the reminder tone. It supplies the firmware
 * alert parameter and a tooltip, and loads the taper by name once the parent instrument is set.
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
    /// Controls whether the reminder alert is played.
    /// </summary>
    public class HIAReminderBeepToneAlert : HIABeepTonesAlertAdjustmentBase
    {
        public HIAReminderBeepToneAlert()
        {
            m_name = "ReminderBeepToneAlert";
            m_alertFirmwareParameter = ParamIdentifier.REM_BEEP_TMT_ALERT;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationReminderToneEnableTooltip);
        }

        protected override void OnParentSet()
        {
            // The taper key is m_name, which the constructor sets, and the cast needs an
            // HIAInstrument parent.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
