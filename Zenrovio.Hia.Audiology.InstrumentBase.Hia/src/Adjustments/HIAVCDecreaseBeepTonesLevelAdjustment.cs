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
    /// HIAVCDecreaseBeepTonesLevelAdjustment determines the level of the audible tone of the VC Decrease alert.
    /// </summary>
    public class HIAVCDecreaseBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCDecreaseBeepTonesLevelAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCDecreaseBeepTonesLevelAdjustment class.
        /// </summary>
        public HIAVCDecreaseBeepTonesLevelAdjustment()
        {
            // The frequency name must match the decrease frequency adjustment's m_name for the two
            // to be paired.
            m_name = "VCDecreaseBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCDecreaseBeepTonesLevelToolTip);
            // This is the same acoustic parameter as the decrease frequency adjustment.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VC_DEC_ALERT_SPL;
            m_indicatorFrequencyAdjustmentName = "VCDecreaseBeepTonesFrequency";
        }
    }
}
