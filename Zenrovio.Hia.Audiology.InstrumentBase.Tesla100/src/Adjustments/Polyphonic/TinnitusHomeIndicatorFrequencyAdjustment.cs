/*
 * Points the tinnitus home indicator's tone-frequency adjustment at the beep-tone parameters of
 * the TinnitusControlIndicator block, which its enabled and level counterparts also use. The
 * constructor fills the parameter fields that the base class reads. A position change is written
 * through the shared Tesla polyphonic pure-tone helper, and the displayed text comes from a
 * per-position list.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusHomeIndicatorFrequencyAdjustment : TinnitusHomeIndicatorTonesFrequencyAdjustment
    {
        public TinnitusHomeIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.BeepTonesSoundSound;
            m_speechIndexParameter = ParamIdentifier.BeepTonesSpeechIndex;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.BeepTonesToneSpecIndex;
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)ParamIdentifier.BeepTonesAcousticLevel;
            // Only the acoustic level is mapped. The speech level is set to InvalidType instead of
            // a beep-tone speech parameter.
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.BeepTonesFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.BeepTonesChanIndex;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.TinnitusControlIndicator;
        }

        #region Overridden Methods

        protected override void SetFrequencyParameters(int newPosition)
        {
            // The position indexes the taper, so position 2 sends Taper[2]. That value goes to the
            // helper with the TinnitusHome indicator ID and this block.
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.TinnitusHome, m_memoryTypeID, Taper[newPosition]);
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The text is looked up by position index in m_performanceStringList, not calculated
            // from the taper value.
            SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion
    }
}
