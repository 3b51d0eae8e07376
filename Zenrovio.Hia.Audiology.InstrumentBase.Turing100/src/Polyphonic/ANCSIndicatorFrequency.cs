using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class ANCSIndicatorFrequency : HIATuringANCSBeepToneFrequency
    {
        /// <summary>
        /// Index and count of the notification tone in the tone specification table, read once per
        /// instance.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.ANCSAlert, IndicatorPresentationType.WarbleTone);
        private readonly int _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.ANCSAlert, IndicatorPresentationType.WarbleTone);

        public ANCSIndicatorFrequency()
            : base()
        {
            m_frequencyFirmwareParameter = ParamIdentifier.TONE_FREQUENCY;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechIndexParameter = ParamIdentifier.SPEECH_INDEX;
            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_chanIndexFirmwareParameter = ParamIdentifier.CHAN_INDEX;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.TONE_SPECIFICATION_INDEX;
            // Frequency is read from and written to the binaural tone memory only.
            m_memoryTypeID = MemoryTypeID.TURING_ANCS_TONE_BINAURAL;
        }

        /// <summary>
        /// Gets all of the warble frequencies for the desired warble tone.
        /// Base implementation gets all warbles in the tone specification
        /// ANCS frequency indicator only needs to get the warbles in its own spec
        /// </summary>
        /// <returns></returns>
        public override int[] GetWarbleToneFrequencies()
        {
            // Returns only the notification tone's warbles, not every warble in the tone
            // specification.
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }
    }
}
