/*
 * Configures the Balance Home indicator's frequency adjustment for polyphonic pure tones. The
 * constructor picks the firmware parameter identifiers and the BALANCEND_HOME_TONE memory block.
 * The two overrides turn a position into a frequency write and a displayed string.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Home Indicator Frequency Adjustment
    /// </summary>
    public class BalanceHomeIndicatorFrequencyAdjustment : BalanceHomeIndicatorTonesFrequencyAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceHomeIndicatorFrequencyAdjustment()
            : base()
        {
            // These assignments run after base(), so they replace any values the base constructor
            // gave the same fields.
            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_speechIndexParameter = ParamIdentifier.UNKNOWN;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_TONESPEC;
            m_acousticLevelFirmwareParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechLevelParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_CHANIND;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.BALANCEND_HOME_TONE;
        }


        /// <summary>
        /// Takes the frequency at index newPosition in Taper, which must be a List&lt;double&gt;,
        /// and passes it with the BalanceHome indicator and m_memoryTypeID to the shared Tesla
        /// helper.
        /// </summary>
        protected override void SetFrequencyParameters(int newPosition)
        {
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, Zenrovio.Hia.Audiology.Instrument.IndicatorID.BalanceHome, m_memoryTypeID, ((List<double>)Taper)[newPosition]);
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
