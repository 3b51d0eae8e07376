/*
 * Sets up the base beep-tone alert adjustment for the self-diagnostic fail tone. It supplies the
 * firmware alert parameter and a tooltip, and loads the taper by name when the parent instrument
 * is set.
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
    /// Controls whether the self-diagnostic fail alert is played.
    /// </summary>
    public class HIASelfDiagFailBeepToneAlert : HIABeepTonesAlertAdjustmentBase
    {
        public HIASelfDiagFailBeepToneAlert()
        {
            m_name = "SelfDiagFailBeepToneAlert";
            m_alertFirmwareParameter = ParamIdentifier.SD_FAIL_BEEP_TONE_ALERT;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }

        protected override void OnParentSet()
        {
            // The taper key is the m_name set in the constructor, and the cast needs the parent to
            // be an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
