/*
 * Sets up the telephone beep-tone level adjustment: the inherited level logic is pointed at the
 * group 2 indicator parameters and paired by name with the telephone frequency adjustment.
 */
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIA Warble Tones Level Adjustment
    /// </summary>
    public class HIATelephoneBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public HIATelephoneBeepTonesLevelAdjustment()
        {
            m_name = "TelephoneBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustmentTelephoneBeepTonesLevel_ToolTip);
            // These are the same VolumeACB_2 and VolumeACB_3 parameters the telephone frequency
            // adjustment uses for its tone and speech levels.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PerimagIndicatorGroup_2_VolumeACB_2;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.PerimagIndicatorGroup_2_VolumeACB_3;
            // Casting between enum types keeps the underlying numeric value of VolumeACB_3.
            m_speechLevelFirmwareParameter = (ParamIdentifier)ParamIdentifierAcoustic.PerimagIndicatorGroup_2_VolumeACB_3;
            // Must equal the frequency adjustment's m_name, which in turn names this class as
            // "TelephoneBeepTonesLevel"; keep both strings in step.
            m_indicatorFrequencyAdjustmentName = "TelephoneBeepTonesFrequency";
        }
    }
}
