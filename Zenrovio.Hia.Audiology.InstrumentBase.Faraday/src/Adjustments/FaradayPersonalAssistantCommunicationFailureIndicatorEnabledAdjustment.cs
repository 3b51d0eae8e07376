/*
 * Configures the personal-assistant communication-failure indicator on/off adjustment for the
 * EnvBinaural memory. It links its frequency and level adjustments, its binaural enable parameter
 * and its tooltip text.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment :
        HIABeepTonesEnabledAdjustmentBase,
        ICrosBiCrosAdjustment
    {
        public FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment()
        {
            m_name = "PersonalAssistantCommunicationFailureIndicatorEnabled";
            m_frequencyAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorFrequency";
            m_levelAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorLevel";
            m_enabledFirmwareParameter = ParamIdentifier.P_FMW_ENABLE_CFI_BINAURAL;
            m_memoryTypeID = MemoryTypeID.EnvBinaural;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.BeepTonesCommunicationFailurePA);
        }

        /// <summary>
        /// An iterator, so each enumeration yields the same two device types afresh.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { yield return CrosBiCrosDeviceType.HearingAidOnly; yield return CrosBiCrosDeviceType.BiCros; }
        }

        protected override void OnParentSet()
        {
            // The taper is looked up by Name and assigned before the base OnParentSet runs.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
            base.OnParentSet();
        }
    }
}
