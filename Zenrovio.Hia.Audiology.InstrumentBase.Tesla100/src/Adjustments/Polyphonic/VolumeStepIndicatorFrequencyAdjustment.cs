/*
 * Configures the tone frequency adjustment for the volume control step indicator, using the
 * pure-tone minimum parameter identifiers in the PTVolAndTinnCntGen3 block. A chosen frequency is
 * written to every block that MemoryBlocksToWrite yields. The performance text comes straight from
 * a prebuilt list indexed by position.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeStepIndicatorFrequencyAdjustment : HIAVCIntermediateBeepTonesFrequencyAdjustment
    {
        public VolumeStepIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.PureToneIndMinAsToneFirmwareParameter;
            m_speechIndexParameter = ParamIdentifier.SpeechIndexFirmwareParameter;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PureToneIndMinToneSpecificationIndexFirmwareParameter;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            // Assigns -1 cast to the enum, as the other frequency adjustments in this folder do.
            m_speechLevelParameter = (ParamIdentifierAcoustic)(-1);
            m_frequencyFirmwareParameter = ParamIdentifier.PureToneIndMinFrequencyFirmwareParameter;
            m_chanIndexFirmwareParameter = ParamIdentifier.PureToneIndMinChanIndexFirmwareParameter;
            m_indicatorAlertAdjustmentName = string.Empty;
            // Unlike the tinnitus step adjustment, no mirror block is assigned here.
            m_memoryTypeID = MemoryTypeID.PTVolAndTinnCntGen3;
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // Every block receives the same Taper[newPosition] value under the VCIntermediate
            // indicator ID. An empty block list writes nothing.
            foreach (MemoryTypeID memoryBlock in MemoryBlocksToWrite)
            {
                // The volume control step tone ID is used for every block.
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument,
                                                                                                IndicatorID.VCIntermediate,
                                                                                                memoryBlock,
                                                                                                Taper[newPosition]);
            }
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // position must be a valid index into m_performanceStringList.
            base.SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
