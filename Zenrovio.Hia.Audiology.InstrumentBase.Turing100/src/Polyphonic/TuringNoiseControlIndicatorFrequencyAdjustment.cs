/*
 * A frequency adjustment for the noise control indicator tone in the system tonal signaling
 * memory. It binds the base class to the AS_TONE, speech index, tone specification index, output
 * and speech output level, frequency and channel parameters. At construction it looks up, once,
 * where the noise control warble tone sits in the TST and how many tones it has. It then uses
 * those two values to limit the warble frequencies it reports.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringNoiseControlIndicatorFrequencyAdjustment : HIANoiseControlLockBeepToneFrequency
    {
        /// <summary>
        /// Both are fixed at construction from IndicatorID.NoiseControl with the WarbleTone
        /// presentation and are never recomputed.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex;
        private readonly int _tstWarbleToneCount;

        public TuringNoiseControlIndicatorFrequencyAdjustment()
            : base()
        {
            _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.NoiseControl, IndicatorPresentationType.WarbleTone);
            _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.NoiseControl, IndicatorPresentationType.WarbleTone);

            m_memoryTypeID = MemoryTypeID.SYSTEM2_0_TONAL_SIGNALING_MEMORYTYPEID;
            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_speechIndexParameter = ParamIdentifier.SPEECH_INDEX;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.TONE_SPECIFICATION_INDEX;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechLevelParameter = ParamIdentifierAcoustic.SPEECH_OUTPUT_LEVEL;
            m_frequencyFirmwareParameter = ParamIdentifier.TONE_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.CHAN_INDEX;
        }

        /// <summary>
        /// Gets all of the warble frequencies for the desired warble tone.
        /// Base implementation gets all warbles in the tone specification
        /// Turing Noise Control frequency indicator only needs to get the warbles in its own spec
        /// </summary>
        /// <returns></returns>
        public override int[] GetWarbleToneFrequencies()
        {
            // Passing this indicator's own index and count reads only its warble entries rather
            // than every warble in the tone specification.
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }
    }
}
