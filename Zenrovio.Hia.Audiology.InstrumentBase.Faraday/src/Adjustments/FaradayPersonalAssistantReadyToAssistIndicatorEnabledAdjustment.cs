/*
 * Enables the personal-assistant ready-to-assist alert. The names it links to match the m_name
 * values set in the ready-to-assist frequency and level adjustments. When the parent is set, the
 * taper is loaded by this adjustment's name before the base handling runs.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Enables the personal-assistant ready-to-assist alert, stored in EnvBinaural, and names
    /// its frequency and level adjustments.
    /// </summary>
    public class FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment :
        HIABeepTonesEnabledAdjustmentBase,
        ICrosBiCrosAdjustment
    {
        public FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment()
        {
            m_name = "PersonalAssistantReadyToAssistIndicatorEnabled";
            m_frequencyAdjustmentName = "PersonalAssistantReadyToAssistIndicatorFrequency";
            m_levelAdjustmentName = "PersonalAssistantReadyToAssistIndicatorLevel";
            // The firmware parameter that holds the on/off state for this alert.
            m_enabledFirmwareParameter = ParamIdentifier.P_FMW_ENABLE_PA_RTA_BINAURAL;
            m_memoryTypeID = MemoryTypeID.EnvBinaural;
            // No string key names this alert's tooltip, so the base's tooltip stands.
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { yield return CrosBiCrosDeviceType.HearingAidOnly; yield return CrosBiCrosDeviceType.BiCros; }
        }

        protected override void OnParentSet()
        {
            // Assigned before base.OnParentSet so that the base handling runs with the taper
            // already loaded.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
            base.OnParentSet();
        }
    }
}
