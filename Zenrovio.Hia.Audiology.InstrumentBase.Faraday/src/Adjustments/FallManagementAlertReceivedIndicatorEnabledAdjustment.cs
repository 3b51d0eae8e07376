/*
 * Configures the on/off adjustment for the indicator on a received fall alert. It names its paired
 * frequency and level adjustments, the AudiblePostEvntTone parameter, the
 * FallAlertReceivedAudioINDSettings memory type and a translated tooltip text. Behaviour comes
 * from FallManagementIndicatorEnabledAdjustmentBase, so each instance starts disabled.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Text;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertReceivedIndicatorEnabledAdjustment : FallManagementIndicatorEnabledAdjustmentBase
    {
        public FallManagementAlertReceivedIndicatorEnabledAdjustment()
        {
            m_name = "FallManagementAlertReceivedIndicatorEnabled";
            m_frequencyAdjustmentName = "FallManagementAlertReceivedIndicatorFrequency";
            m_levelAdjustmentName = "FallManagementAlertReceivedIndicatorLevel";
            m_enabledFirmwareParameter = ParamIdentifier.AudiblePostEvntTone;
            m_memoryTypeID = MemoryTypeID.FallAlertReceivedAudioINDSettings;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FallManagementAlertReceivedIndicatorEnabled_Tooltip);
        }
    }
}
