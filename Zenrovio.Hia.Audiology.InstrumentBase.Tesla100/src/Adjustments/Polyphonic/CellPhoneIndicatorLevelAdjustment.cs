/*
 * Binds the phone-alert level adjustment to the CELL_PHONE_ALERT_TONE block. It names an acoustic
 * output level, an acoustic speech output level and a firmware broadband speech level parameter.
 * AdditionalPositionChangeLogic is overridden with an empty body, so whatever extra work the base
 * class would do there on a position change does not happen.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Cell Phone Indicator Level Adjustment
    /// </summary>
    public class CellPhoneIndicatorLevelAdjustment : HIAPhoneAlertIndicatorToneLevel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CellPhoneIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SPEECH_OUTPUT_LEVEL;
            m_speechLevelFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_BROADBAND_SPEECH_LEVEL;
            m_memoryTypeID = MemoryTypeID.CELL_PHONE_ALERT_TONE;
        }

        /// <summary>
        /// CellPhone Indicator is not required to change SpeechLevel
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {

        }

    }
}
