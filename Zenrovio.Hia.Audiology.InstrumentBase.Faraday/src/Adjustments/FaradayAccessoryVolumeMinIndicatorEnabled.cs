/*
 * Enables or disables the accessory-volume-minimum indicator through the notification-enabled
 * parameter of the global AV min memory block. It links its frequency and level adjustments by
 * name and takes its tooltip base from a translated string. Its taper is loaded from the parent's
 * taper lookup once the parent is set.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeMinIndicatorEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public FaradayAccessoryVolumeMinIndicatorEnabled()
        {
            m_name = "AccessoryVolumeMinIndicatorEnabled";

            m_frequencyAdjustmentName = "AccessoryVolumeMinIndicatorFrequency";
            m_levelAdjustmentName = "AccessoryVolumeMinIndicatorLevel";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_MIN;
            m_enabledFirmwareParameter = ParamIdentifier.NOTIFICATION_ENABLED;

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.kIND_XTM_AccessoryVolumeMinToolTip);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name);
        }
    }
}
