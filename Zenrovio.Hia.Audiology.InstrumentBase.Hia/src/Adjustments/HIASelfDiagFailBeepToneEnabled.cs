/*
 * Sets up the on/off adjustment of the self-diagnostic fail tone. The constructor names the
 * firmware enable parameter and the frequency and level adjustments that belong with it.
 * Everything else comes from the beep tone enabled base, except OnParentSet, which loads the taper
 * by name.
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
    /// Switches the self-diagnostic fail tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIASelfDiagFailBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIASelfDiagFailBeepToneEnabled()
        {
            // The name is the key OnParentSet uses to find the taper, and it has the plural
            // "Tones".
            m_name = "SelfDiagFailBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.SD_FAIL_BEEP_TMT_ENABLE;
            m_frequencyAdjustmentName = "SelfDiagFailBeepToneFrequency";
            m_levelAdjustmentName = "SelfDiagFailBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }

        protected override void OnParentSet()
        {
            // If the parent is not an HIAInstrument, this cast throws InvalidCastException.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
