/*
 * Configures the inherited fall-management indicator adjustment for the alert-cancelled indicator.
 * The constructor sets this adjustment's name, the names of its companion frequency and level
 * adjustments, the firmware parameter and memory block it works on, and the translated tooltip
 * text.
 */
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertCancelledIndicatorEnabledAdjustment : FallManagementIndicatorEnabledAdjustmentBase
    {
        public FallManagementAlertCancelledIndicatorEnabledAdjustment()
        {
            m_name = "FallManagementAlertCancelledIndicatorEnabled";
            m_frequencyAdjustmentName = "FallManagementAlertCancelledIndicatorFrequency";
            m_levelAdjustmentName = "FallManagementAlertCancelledIndicatorLevel";

            m_enabledFirmwareParameter = ParamIdentifier.FallManagementAlertCancelledIndicatorEnabledId;
            m_memoryTypeID = MemoryTypeID.SettingsSP2MediumResolution;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FallManagementAlertCanceleldIndicator);
        }
    }
}
