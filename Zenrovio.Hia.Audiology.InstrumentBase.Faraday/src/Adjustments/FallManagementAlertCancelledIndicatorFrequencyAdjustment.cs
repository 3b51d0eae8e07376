/*
 * Sets up the frequency adjustment for the fall-management alert-cancelled indicator: the
 * constructor passes that indicator ID to the base class, then fills inherited fields with the
 * adjustment name, the linked level adjustment name, the firmware parameter identifiers and the
 * memory block.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementAlertCancelledIndicatorFrequencyAdjustment : FallManagementIndicatorFrequencyAdjustmentBase
    {
        public FallManagementAlertCancelledIndicatorFrequencyAdjustment()
            : base(IndicatorID.FallManagementAlertCancelled)
        {
            m_name = "FallManagementAlertCancelledIndicatorFrequency";
            // Frequency choices are turned off for this indicator, although frequency parameters
            // are still set.
            m_adjustmentSupportsFrequencies = false;
            // Must match the level name given in
            // FallManagementAlertCancelledIndicatorEnabledAdjustment.
            m_indicatorLevelAdjustmentName = "FallManagementAlertCancelledIndicatorLevel";

            // All seven parameter identifiers set here are from the HEMI group; the two level
            // values use ParamIdentifierAcoustic, not ParamIdentifier.
            m_frequencyFirmwareParameter = ParamIdentifier.HEMIFrequencyHzId;
            m_chanIndexFirmwareParameter = ParamIdentifier.HEMIBandId;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.HEMILevel;
            m_asToneParameter = ParamIdentifier.HEMIAutoSetToneId;
            m_speechIndexParameter = ParamIdentifier.HEMIToneIndexId;
            m_speechLevelParameter = ParamIdentifierAcoustic.HEMIToneLevel;
            m_memoryTypeID = MemoryTypeID.SettingsSP2MediumResolution;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.HEMIToneSpecificationIndexId;
        }
    }
}
