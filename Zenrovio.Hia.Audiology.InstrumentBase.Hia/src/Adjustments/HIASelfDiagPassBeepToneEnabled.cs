/*
 * Sets up the on/off adjustment of the self-diagnostic pass tone. The constructor names the FIN
 * enable parameter and the paired frequency and level adjustments. OnParentSet then loads the
 * taper by name, and the beep tone enabled base supplies the rest.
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
    /// Switches the self-diagnostic pass tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIASelfDiagPassBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIASelfDiagPassBeepToneEnabled()
        {
            // Like the fail tone, the name has the plural "Tones", and OnParentSet uses it as the
            // taper lookup key.
            m_name = "SelfDiagPassBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.SELF_DIAG_FIN_BEEP_TMT_ENABLE;
            m_frequencyAdjustmentName = "SelfDiagPassBeepToneFrequency";
            m_levelAdjustmentName = "SelfDiagPassBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
