/*
 * Sets up the reminder beep-tone on/off adjustment: the constructor binds it to the
 * REM_BEEP_TMT_ENABLE parameter and to the reminder level adjustment, and OnParentSet loads its
 * taper once an instrument is attached.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAReminderBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIAReminderBeepToneEnabled()
        {
            m_name = AudiologyAdjustmentType.ReminderBeepTonesEnabled.ToString();
            m_enabledFirmwareParameter = ParamIdentifier.REM_BEEP_TMT_ENABLE;
            m_frequencyAdjustmentName = "";
            m_levelAdjustmentName = AudiologyAdjustmentType.ReminderBeepTonesLevel.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAReminderBeepToneEnabledToolTip);
        }

        protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so the name set in the constructor decides which
            // taper this adjustment gets.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
