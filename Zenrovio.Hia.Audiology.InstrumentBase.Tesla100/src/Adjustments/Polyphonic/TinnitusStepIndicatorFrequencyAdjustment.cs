/*
 * Configures the tone frequency adjustment for the tinnitus step indicator. It uses the same
 * pure-tone minimum parameter identifiers as the minimum indicator adjustments, and only the
 * memory blocks differ: a PTMaxA2Gen3 main block with a PTTinnA2Gen3 mirror. The frequency
 * override writes one value to each block that MemoryBlocksToWrite yields. The performance string
 * comes from a prebuilt list.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusStepIndicatorFrequencyAdjustment : TinnitusStepIndicatorTonesFrequencyAdjustment
    {
        public TinnitusStepIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.PureToneIndMinAsToneFirmwareParameter;
            m_speechIndexParameter = ParamIdentifier.SpeechIndexFirmwareParameter;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PureToneIndMinToneSpecificationIndexFirmwareParameter;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            // Assigns -1 cast to the enum, the same value the other frequency adjustments in this
            // folder assign.
            m_speechLevelParameter = (ParamIdentifierAcoustic)(-1);
            m_frequencyFirmwareParameter = ParamIdentifier.PureToneIndMinFrequencyFirmwareParameter;
            m_chanIndexFirmwareParameter = ParamIdentifier.PureToneIndMinChanIndexFirmwareParameter;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.PTMaxA2Gen3;
	        m_mirrorMemoryTypeID = MemoryTypeID.PTTinnA2Gen3;
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // Taper[newPosition] is read inside the loop, so every block receives the same
            // frequency. If MemoryBlocksToWrite is empty, nothing is written.
            foreach (MemoryTypeID memoryBlock in MemoryBlocksToWrite)
            {
                // The tinnitus step tone ID is used for every block, including the mirror.
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument,
                                                                                                IndicatorID.TinnitusStep,
                                                                                                memoryBlock,
                                                                                                Taper[newPosition]);
            }
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // position must be a valid index into m_performanceStringList, because no frequency
            // text is recomputed here.
            base.SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
