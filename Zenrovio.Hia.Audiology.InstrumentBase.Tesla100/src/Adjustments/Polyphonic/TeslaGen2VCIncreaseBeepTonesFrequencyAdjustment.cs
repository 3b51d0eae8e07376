/*
 * Sets the volume-up indicator tone pitch by indexing a taper with the position and passing that
 * value to a shared Tesla helper, which writes it into a memory block. The block is re-resolved
 * before every sync and every position change. OnParentSet loads the taper, builds the matching
 * display strings and sizes the voice flags, so it must run before any sync, change or frequency
 * write, since all of them index those lists. When the block helper returns -1, sync shows a fixed
 * position and changes are refused.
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
    /// <summary>
    /// Volume-up tone pitch. It uses the same setup as the volume-down pitch, plus a fallback
    /// position for when no block resolves.
    /// </summary>
    public class TeslaGen2VCIncreaseBeepTonesFrequencyAdjustment : HIAVCIncreaseBeepTonesFrequencyAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCIncrease;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeIncrease;
        /// <summary>
        /// Used only when no block resolves. It must be below Taper.Count: with a three-position
        /// taper, index 3 would be out of range.
        /// </summary>
        private const int DEFAULT_1000HZ_POSITION = 3;

        public TeslaGen2VCIncreaseBeepTonesFrequencyAdjustment()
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

            // Both enable parameters are Unknown, so these fixed values take their place: 1.0 for
            // the sine generator and 0.0 for the unique tone.
            m_sineGenEnable = 1.0;
            m_uniqueEnable = 0.0;

            m_adjustmentSupportsFrequencies = true;
        }

        #region Overrides
        protected override void OnParentSet()
        {
            // A parent that is not an HIAInstrument gives null here, and the next line then
            // throws.
            HIAInstrument parent = ParentInstrument as HIAInstrument;

            this.m_taper = parent.TaperLookup.GetAdjustmentTaper(Name);
            // The strings come from the same taper, so index N matches position N. Entry 0 is read
            // next, so an empty taper fails there.
            this.m_performanceStringList = parent.TaperLookup.FillPerformanceStringList(Name, this.Taper);
            this.m_performanceString = (string)this.PerformanceStringList.GetValue(0);
            m_performanceListFilled = true;

            // A taper with a single position leaves nothing to choose, so the adjustment is
            // disabled.
            this.SetEnabled(this.Taper.Count > 1);

            // Clearing first means a second parent set rebuilds the list instead of appending, so
            // its length always equals the taper count.
            m_positionsForVoice.Clear();
            for (int i = 0; i < this.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // This reads m_memoryTypeID, so the block must be refreshed first;
            // ChangeThingsThatAffectMyself does that before it calls the base.
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(
                ParentHIAInstrument, PARENT_INDICATOR, m_memoryTypeID, (double)m_taper[newPosition]);
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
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
            // The refresh comes first so that the -1 check and the base sync both use the block in
            // use now.
            RefreshFirmwareParameterBasedOnVCIndex();
            // Without a memory block nothing can be read, so the position falls back to
            // DEFAULT_MEMORY_BLOCK's pitch constant, DEFAULT_1000HZ_POSITION (3). This must be a
            // valid index into both the taper and the string list.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The field is set directly, so the change path in ChangeThingsThatAffectMyself
                // does not run.
                m_position = DEFAULT_1000HZ_POSITION;
                CalculateAndSetPerformanceString(m_position);
            }
            else
            {
                base.OnSyncPositionWithParameters(trusted);
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
        {
            RefreshFirmwareParameterBasedOnVCIndex();
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The change is refused by keeping the current position, and the base write is
                // skipped.
                e.NewPosition = Position;
                CalculateAndSetPerformanceString(e.NewPosition);
            }
            else
            {
                base.ChangeThingsThatAffectMyself(e, internalChange);
            }
        }

        /// <summary>
        /// This is public so that other code can re-resolve the block when the volume control setup
        /// changes.
        /// </summary>
        public override void RefreshFirmwareParameterBasedOnVCIndex()
        {
            // A result of -1 means no block; both sync and change check for that value.
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(
                ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
