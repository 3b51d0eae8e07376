/*
 * Defines the alert adjustment of the self-diagnostic pass tone. The constructor sets its name and
 * firmware alert parameter, and OnParentSet loads its taper by that name from the instrument's
 * taper lookup. All other behaviour comes from the beep tone alert base.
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
    /// Controls whether the self-diagnostic pass alert is played.
    /// </summary>
    public class HIASelfDiagPassBeepToneAlert : HIABeepTonesAlertAdjustmentBase
    {
        public HIASelfDiagPassBeepToneAlert()
        {
            m_name = "SelfDiagPassBeepToneAlert";
            // The pass tone adjustments use the FIN parameters, for both alert and enable.
            m_alertFirmwareParameter = ParamIdentifier.SELF_DIAG_FIN_BEEP_TONE_ALERT;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
