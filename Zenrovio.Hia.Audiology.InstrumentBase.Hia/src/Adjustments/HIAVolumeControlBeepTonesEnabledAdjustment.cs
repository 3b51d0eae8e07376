/*
 * Sets up the volume control beep tone on/off adjustment. The constructor points the shared base
 * class at its sync firmware parameter and its paired frequency and level adjustments, and
 * OnParentSet loads the taper and picks the tooltip.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Beep Tone adjustment
    /// </summary>
    public class HIAVolumeControlBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        /// <summary>  </summary>
        public HIAVolumeControlBeepTonesEnabledAdjustment()
        {
            m_name = "VolumeControlBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.FIRM_VOL_CONTROL_BEEP_ID;
            m_frequencyAdjustmentName = "VolumeControlBeepTonesFrequency";
            m_levelAdjustmentName = "VolumeControlBeepTonesLevel";
            m_ToolTipTextBase = string.Empty;
            m_memoryTypeID = MemoryTypeID.Sync;
        }

        /// <summary>
        /// </summary>
        protected override void OnParentSet()
        {
            HIAInstrument instr = (HIAInstrument)m_parentInstrument;
            // The taper is looked up by name. The tooltip stays empty until this runs and then
            // depends on the fail and reminder feature.
            m_taper = instr.TaperLookup.GetAdjustmentTaper(m_name);

            m_ToolTipTextBase = instr.Definition.SupportsAudiologyFeature(AudiologyFeature.FailAndReminderFeature)
                ? AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationReminderToneEnableTooltip)
                : AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }
    }
}
