/*
 * Configures the Balance Step indicator's frequency adjustment. The constructor fixes the firmware
 * parameter identifiers but sets no memory block. OnParentSet picks the block once the parent
 * instrument is known, depending on whether it supports NFMI WiCros. SetFrequencyParameters then
 * writes the chosen Taper frequency into every block that MemoryBlocksToWrite yields.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Balance Step Indicator Frequency Adjustment
    /// </summary>
    public class BalanceStepIndicatorFrequencyAdjustment : BalanceStepIndicatorTonesFrequencyAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceStepIndicatorFrequencyAdjustment()
            : base()
        {
            m_asToneParameter = ParamIdentifier.AS_TONE;
            m_speechIndexParameter = ParamIdentifier.UNKNOWN;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_TONESPEC;
            m_acousticLevelFirmwareParameter = Engineering.Instrument.ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_speechLevelParameter = Engineering.Instrument.ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_RESERVED_SPEECH_PURETONE_CHANIND;
            m_indicatorAlertAdjustmentName = string.Empty;
        }

        ///<summary> Called from abstract method of base class, unless base class is passed parameter while base class
        /// constructor is getting invoked.
        /// Should not set any member of this class.    
        protected override void OnParentSet()
        {
            // With NFMI WiCros support the block is PUML_TONE. Otherwise it is MULTI_PUML_TONE,
            // with MULTI_PUMR_TONE as the mirror.
            m_memoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.PUML_TONE : MemoryTypeID.MULTI_PUML_TONE;
            // In the WiCros case the mirror is NULL_MEMORY_ID instead of a second tone block.
            m_mirrorMemoryTypeID = IAudiologyInstrumentExtensions.SupportsNFMIWiCros(m_parentInstrument) ? MemoryTypeID.NULL_MEMORY_ID : MemoryTypeID.MULTI_PUMR_TONE;

            // The base call comes after both IDs are assigned, so whatever it does with them sees
            // this instrument's choice.
            base.OnParentSet();
        }
        protected override void SetFrequencyParameters(int newPosition)
        {
            // Every block from MemoryBlocksToWrite gets the same frequency, read from Taper at
            // newPosition. An empty sequence writes nothing, and a position outside Taper throws.
            foreach (MemoryTypeID iMemory in MemoryBlocksToWrite)
            {
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, Zenrovio.Hia.Audiology.Instrument.IndicatorID.BalanceStep, iMemory, ((List<double>)Taper)[newPosition]);
            }
        }
        protected override void CalculateAndSetPerformanceString(int position)
        {
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
