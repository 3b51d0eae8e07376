/*
 * Enables or disables the accessory-volume-maximum indicator through the notification-enabled
 * parameter of the global AV max memory block. It links its frequency and level adjustments by
 * name and takes its tooltip base from a translated string. Its taper is loaded from the parent's
 * taper lookup once the parent is set.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeMaxIndicatorEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public FaradayAccessoryVolumeMaxIndicatorEnabled()
        {
            m_name = "AccessoryVolumeMaxIndicatorEnabled";

            m_frequencyAdjustmentName = "AccessoryVolumeMaxIndicatorFrequency";
            m_levelAdjustmentName = "AccessoryVolumeMaxIndicatorLevel";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_MAX;
            m_enabledFirmwareParameter = ParamIdentifier.NOTIFICATION_ENABLED;

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.kIND_XTM_AccessoryVolumeMaxToolTip);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name);
        }
    }
}
