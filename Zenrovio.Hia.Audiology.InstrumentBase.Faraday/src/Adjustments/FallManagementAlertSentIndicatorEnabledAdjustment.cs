/*
 * Configures the on/off adjustment for the indicator on a sent fall alert. It names its paired
 * frequency and level adjustments, the AudiblePostEvntTone parameter, the
 * FallAlertSentAudioINDSettings memory type and a translated tooltip text. Behaviour comes from
 * FallManagementIndicatorEnabledAdjustmentBase, so each instance starts disabled.
 */
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertSentIndicatorEnabledAdjustment : FallManagementIndicatorEnabledAdjustmentBase
    {
        public FallManagementAlertSentIndicatorEnabledAdjustment()
        {
            m_name = "FallManagementAlertSentIndicatorEnabled";
            m_frequencyAdjustmentName = "FallManagementAlertSentIndicatorFrequency";
            m_levelAdjustmentName = "FallManagementAlertSentIndicatorLevel";
            m_enabledFirmwareParameter = ParamIdentifier.AudiblePostEvntTone;
            m_memoryTypeID = MemoryTypeID.FallAlertSentAudioINDSettings;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FallManagementAlertReceivedIndicatorEnabled_Tooltip);
        }
    }
}
