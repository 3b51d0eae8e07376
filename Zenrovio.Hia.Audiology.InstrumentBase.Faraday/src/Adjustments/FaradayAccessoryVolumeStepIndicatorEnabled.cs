/*
 * Enables or disables the accessory-volume-step indicator through the notification-enabled
 * parameter of the global AV step memory block. It links its frequency and level adjustments by
 * name and takes its tooltip base from a translated string. Its taper is loaded from the parent's
 * taper lookup once the parent is set.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeStepIndicatorEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public FaradayAccessoryVolumeStepIndicatorEnabled()
        {
            m_name = "AccessoryVolumeStepIndicatorEnabled";

            m_frequencyAdjustmentName = "AccessoryVolumeStepIndicatorFrequency";
            m_levelAdjustmentName = "AccessoryVolumeStepIndicatorLevel";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STEP;
            m_enabledFirmwareParameter = ParamIdentifier.NOTIFICATION_ENABLED;

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.kIND_XTM_AccessoryVolumeStepToolTip);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
