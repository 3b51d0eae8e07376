/*
 * Configures the phone-alert indicator's frequency adjustment in the CELL_PHONE_ALERT_TONE memory
 * block. Unlike the balance tones, it sets SPEECH_INDEX and SPEECH_OUTPUT_LEVEL as its speech
 * parameters. The constructor looks up, once, the phone alert's speaker-tone specification index
 * and tone count in the TST. GetWarbleToneFrequencies then uses those two numbers to fetch
 * frequencies from the parent instrument.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Cell Phone Indicator Frequency Adjustment
    /// </summary>
    public class CellPhoneIndicatorFrequencyAdjustment : HIAPhoneAlertIndicatorToneFrequency
    {
        /// <summary>
        /// Both fields are readonly and are filled only in the constructor, so they stay fixed for
        /// the object's lifetime.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex;
        private readonly int _tstWarbleToneCount;

        /// <summary>
        /// Constructor
        /// </summary>
        public CellPhoneIndicatorFrequencyAdjustment()
            : base()
        {
            // Both lookups use the PhoneAlertIndicator ID with SPEAKER presentation and need no
            // parent instrument. This lets them run in the constructor.
            _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(Zenrovio.Hia.Audiology.Instrument.IndicatorID.PhoneAlertIndicator, IndicatorPresentationType.SPEAKER);
            _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(Zenrovio.Hia.Audiology.Instrument.IndicatorID.PhoneAlertIndicator, IndicatorPresentationType.SPEAKER);

            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_speechIndexParameter = ParamIdentifier.SPEECH_INDEX;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_TONESPEC;
            m_acousticLevelFirmwareParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechLevelParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.SPEECH_OUTPUT_LEVEL;
            m_frequencyFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_CHANIND;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.CELL_PHONE_ALERT_TONE;
        }

        /// <summary>
        /// Passes ParentInstrument, the stored tone count and the stored specification index to the
        /// shared helper, and returns the helper's array unchanged.
        /// </summary>
        public override int[] GetWarbleToneFrequencies()
        {
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);

        }
    }
}
