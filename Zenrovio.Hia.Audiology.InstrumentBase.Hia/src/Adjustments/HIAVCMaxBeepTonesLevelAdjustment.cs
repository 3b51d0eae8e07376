/*
 * Sets up the level adjustment for the volume-control max limit beep. All behaviour comes from the
 * beep-tones level base class; the constructor only supplies the name, tooltip, acoustic
 * parameter, partner frequency adjustment and memory type.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCMaxBeepTonesLevelAdjustment determines the level of the audible tone of the max limit alert.
    /// </summary>
    public class HIAVCMaxBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCMaxBeepTonesLevelAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCMaxBeepTonesLevelAdjustment class.
        /// </summary>
        public HIAVCMaxBeepTonesLevelAdjustment()
        {
            m_name = "VCMaxBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCMaxBeepTonesLevelToolTip);
            // The VC Max frequency adjustment uses the same acoustic parameter, so both address
            // one alert level.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_MAX_ALERT_SPL;
            // Must equal the frequency adjustment's m_name. That adjustment points back here
            // through its m_indicatorLevelAdjustmentName.
            m_indicatorFrequencyAdjustmentName = "VCMaxBeepTonesFrequency";
            // Matches the memory type set on the VC Max enabled and frequency adjustments.
            m_memoryTypeID = MemoryTypeID.LASTTARGET_F1000;
        }
    }
}
