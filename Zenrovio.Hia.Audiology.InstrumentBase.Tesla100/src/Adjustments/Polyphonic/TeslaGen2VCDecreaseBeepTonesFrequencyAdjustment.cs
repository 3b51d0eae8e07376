/*
 * Sets the frequency of the volume-decrease indicator tone. The constructor wires the tone,
 * speech, level, frequency and channel parameters. OnParentSet loads the taper and its display
 * strings, then enables the adjustment only if there is more than one position to choose from.
 * Applying a position passes the taper value and the current memory block to a shared Tesla
 * helper. Before syncing and before handling a change, the memory block is recomputed from the
 * parent instrument.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TeslaGen2VCDecreaseBeepTonesFrequencyAdjustment : HIAVCDecreaseBeepTonesFrequencyAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCDecrease;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeDecrease;

        public TeslaGen2VCDecreaseBeepTonesFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_ASTonesGenControl;
            m_speechIndexParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_SpeechToneFrequencyIndex;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_ToneSpecificationIndex;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TestIndicator_VolumeDecrease_OutputLevel;
            m_speechLevelParameter = ParamIdentifierAcoustic.TestIndicator_VolumeDecrease_SpeechFrequencyLevel;
            m_frequencyFirmwareParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_CurrentToneFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_CurrentToneChannelIndex;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = DEFAULT_MEMORY_BLOCK;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.Unknown;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.Unknown;

            m_sineGenEnable = 1.0;
            m_uniqueEnable = 0.0;

            m_adjustmentSupportsFrequencies = true;
        }

        #region Overrides
        /// <summary>
        /// The taper must be loaded before the performance strings, because filling the string list
        /// reads this.Taper.
        /// </summary>
        protected override void OnParentSet()
        {
            HIAInstrument parent = ParentInstrument as HIAInstrument;

            this.m_taper = parent.TaperLookup.GetAdjustmentTaper(Name);
            this.m_performanceStringList = parent.TaperLookup.FillPerformanceStringList(Name, this.Taper);
            // This reads element 0, so the string list must not be empty when the parent is set.
            this.m_performanceString = (string)this.PerformanceStringList.GetValue(0);
            m_performanceListFilled = true;

            // A taper with one position has nothing to choose, so the adjustment is disabled. With
            // three positions it is enabled.
            this.SetEnabled(this.Taper.Count > 1);

            // The list is cleared first, so setting the parent again doesn't add more entries. It
            // ends with one false per taper position, for example four entries for a four-position
            // taper.
            m_positionsForVoice.Clear();
            for (int i = 0; i < this.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // The helper receives the memory block that was refreshed before the change, so the
            // frequency is written where the instrument currently maps this indicator.
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(
                ParentHIAInstrument, PARENT_INDICATOR, m_memoryTypeID, (double)m_taper[newPosition]);
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The display text comes straight from the list built in OnParentSet. Position must be
            // within the taper range.
            SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion Overrides

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new List<CrosBiCrosDeviceType>() { 
                    CrosBiCrosDeviceType.HearingAidOnly,
                    CrosBiCrosDeviceType.Receiver
                };
            }
        }

        #endregion

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            RefreshFirmwareParameterBasedOnVCIndex();
            
            base.OnSyncPositionWithParameters(trusted);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
        {
            // The block is refreshed before the base applies the change, so the frequency
            // parameters go to the current block.
            RefreshFirmwareParameterBasedOnVCIndex();

            base.ChangeThingsThatAffectMyself(e, internalChange);
        }

        /// <summary>
        /// This method is public and is an override, so other code can also make the adjustment
        /// re-resolve its block.
        /// </summary>
        public override void RefreshFirmwareParameterBasedOnVCIndex()
        {
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(
                ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
