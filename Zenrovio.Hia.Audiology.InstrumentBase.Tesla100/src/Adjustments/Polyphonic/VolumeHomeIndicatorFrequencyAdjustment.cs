/*
 * Sets up the volume-control home indicator's tone-frequency adjustment on the beep-tone
 * parameters of the VCGlobalGen3 block, the block its enabled and level counterparts use. The
 * constructor supplies the parameter fields that the Tesla volume-control base reads. A position
 * change becomes a taper value that goes to the shared polyphonic pure-tone helper, and the label
 * is taken from a per-position list.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeHomeIndicatorFrequencyAdjustment : TeslaVolumeControlBeepTonesFrequencyAdjustment
    {
        public VolumeHomeIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.BeepTonesSoundSound;
            m_speechIndexParameter = ParamIdentifier.BeepTonesSpeechIndex;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.BeepTonesToneSpecIndex;
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)ParamIdentifier.BeepTonesAcousticLevel;
            // The speech level is left as InvalidType, and only the acoustic level is mapped to a
            // beep-tone parameter.
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.BeepTonesFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.BeepTonesChanIndex;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
        }

        #region Overridden Methods

        protected override void SetFrequencyParameters(int newPosition)
        {
            // The indicator ID passed here is VCProgrammed. Position n sends Taper[n] with the
            // VCGlobalGen3 block, so position 1 sends Taper[1].
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.VCProgrammed, m_memoryTypeID, Taper[newPosition]);
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // don't do anything for OnyxP procedural
            SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion
    }
}
