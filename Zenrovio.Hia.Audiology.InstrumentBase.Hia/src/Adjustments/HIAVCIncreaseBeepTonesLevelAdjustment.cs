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

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCIncreaseBeepTonesLevelAdjustment determines the level of the audible tone of the VC Increase alert.
    /// </summary>
    public class HIAVCIncreaseBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCIncreaseBeepTonesLevelAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCIncreaseBeepTonesLevelAdjustment class.
        /// </summary>
        public HIAVCIncreaseBeepTonesLevelAdjustment()
        {
            // Must match the increase frequency adjustment's m_name for the two to be paired.
            m_name = "VCIncreaseBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCIncreaseBeepTonesLevelToolTip);
            // The same acoustic parameter as the increase frequency adjustment.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_INC_ALERT_SPL;
            m_indicatorFrequencyAdjustmentName = "VCIncreaseBeepTonesFrequency";
        }
    }
}
