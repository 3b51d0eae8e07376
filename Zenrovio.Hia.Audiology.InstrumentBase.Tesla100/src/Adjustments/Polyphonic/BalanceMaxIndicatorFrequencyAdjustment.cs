/*
 * Configures the Balance Max indicator's frequency adjustment for polyphonic pure tones. The
 * constructor picks the firmware parameter identifiers and the BALANCE_PRESETLIM_TONE memory
 * block. The two overrides turn a position into a frequency write and a displayed string.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Max Indicator Frequency Adjustment
    /// </summary>
    public class BalanceMaxIndicatorFrequencyAdjustment : BalanceMaxIndicatorTonesFrequencyAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceMaxIndicatorFrequencyAdjustment()
            : base()
        {
            // These assignments run after base(), so they replace any values the base constructor
            // gave the same fields.
            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_speechIndexParameter = ParamIdentifier.UNKNOWN;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_TONESPEC;
            m_acousticLevelFirmwareParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechLevelParameter = Engineering.Instrument.ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_CHANIND;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.BALANCE_PRESETLIM_TONE;
        }

        /// <summary>
        /// Takes the frequency at index newPosition in Taper, which must be a List&lt;double&gt;,
        /// and passes it with the BalanceMax indicator and m_memoryTypeID to the shared Tesla
        /// helper.
        /// </summary>
        protected override void SetFrequencyParameters(int newPosition)
        {
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, Zenrovio.Hia.Audiology.Instrument.IndicatorID.BalanceMax, m_memoryTypeID, ((List<double>)Taper)[newPosition]);
        }
        /// <summary>
        /// Uses the same position to index m_performanceStringList, so that list needs an entry for
        /// every position used.
        /// </summary>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
