/*
 * Sets up the standby beep-tone on/off adjustment, bound to STBY_BEEP_TMT_ENABLE and to the
 * standby frequency and level adjustments, and loads its taper by name when an instrument is
 * attached.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Start = Zenrovio.Hia.Engineering;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAStandbyBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        public HIAStandbyBeepTonesEnabledAdjustment()
        {
            m_name = AudiologyAdjustmentType.StandbyBeepTonesEnabled.ToString();
            m_enabledFirmwareParameter = ParamIdentifier.STBY_BEEP_TMT_ENABLE;
            m_frequencyAdjustmentName = AudiologyAdjustmentType.StandbyBeepTonesFrequency.ToString();
            m_levelAdjustmentName = AudiologyAdjustmentType.StandbyBeepTonesLevel.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAStandbyBeepTonesEnabledAdjustmentToolTip);
            // Unlike the reminder enabled adjustment, this one sets m_memoryTypeID explicitly to
            // Type1, as do the standby frequency and level adjustments.
            m_memoryTypeID = MemoryTypeID.Type1;
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
