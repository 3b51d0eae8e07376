/*
 * Enables or disables the fall-management communication-failure indicator through the
 * notification-enabled parameter of the fall-management communication memory block. It links its
 * frequency and level adjustments by name and takes its tooltip base from the tone-or-speech
 * string. Its taper is loaded by name from the parent instrument's taper lookup, and only once the
 * parent has been set.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementCommunicationFailureIndicatorEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public FallManagementCommunicationFailureIndicatorEnabledAdjustment()
        {
            m_name = "FallManagementCommunicationFailureIndicatorEnabled";

            m_frequencyAdjustmentName = "FallManagementCommunicationFailureIndicatorFrequency";
            m_levelAdjustmentName = "FallManagementCommunicationFailureIndicatorLevel";

            m_enabledFirmwareParameter = ParamIdentifier.NOTIFICATION_ENABLED;
            m_memoryTypeID = MemoryTypeID.FS_COMM_FALLMANAGEMENT;
            m_ToolTipTextBase =
                AudiologyTranslator.GetString(
                    InspireStringEnums.AudiologyStringKeys.kIND_CF_ToneOrSpeech);
        }

        public IEnumerable<Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // Lists BiCros and Cros as the supported device types, and each read builds a new
                // array.
                return new[] { CrosBiCrosDeviceType.BiCros, CrosBiCrosDeviceType.Cros };
            }
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
