/*
 * Sets up the level adjustment for the volume-control min limit beep. All behaviour comes from the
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
    /// HIAVCMinBeepTonesLevelAdjustment determines the level of the audible tone of the min limit alert.
    /// </summary>
    public class HIAVCMinBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCMinBeepTonesLevelAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCMinBeepTonesLevelAdjustment class.
        /// </summary>
        public HIAVCMinBeepTonesLevelAdjustment()
        {
            m_name = "VCMinBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCMinBeepTonesLevelToolTip);
            // The VC Min frequency adjustment uses the same acoustic parameter, so both address
            // one alert level.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_MIN_ALERT_SPL;
            // Must equal the frequency adjustment's m_name. That adjustment points back here
            // through its m_indicatorLevelAdjustmentName.
            m_indicatorFrequencyAdjustmentName = "VCMinBeepTonesFrequency";
            // Matches the memory type set on the VC Min enabled and frequency adjustments.
            m_memoryTypeID = MemoryTypeID.LASTTARGET_F1000;
        }
    }
}
