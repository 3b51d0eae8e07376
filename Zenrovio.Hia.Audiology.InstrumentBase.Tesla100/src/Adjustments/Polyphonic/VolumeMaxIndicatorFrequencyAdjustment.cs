using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Sets the pitch of the volume-control maximum tone. Its memory block follows the parent max
    /// indicator and is looked up again on each sync or change.
    /// </summary>
    public class VolumeMaxIndicatorFrequencyAdjustment : TeslaVCMaxBeepTonesFrequencyAdjustment
    {
        #region Constants

        /// <summary>
        /// Parent Indicator
        /// </summary>
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCMax;

        /// <summary>
        /// DEFAULT MEMORY BLOCK
        /// </summary>
        /// <remarks>
        /// This is the value used as the base for memory interpreting initially.
        /// </remarks>
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.DefaultVolumeControlMaximumIndicator;

        /// <summary>
        /// This position is shown whenever the indicator has no block. The name marks it as the 1
        /// kHz step of the taper.
        /// </summary>
        private const int DEFAULT_1000HZ_POSITION = 3;

        #endregion

        public VolumeMaxIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.BeepTonesSoundSound;
            m_speechIndexParameter = ParamIdentifier.BeepTonesSpeechIndex;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.BeepTonesToneSpecIndex;
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)ParamIdentifier.BeepTonesAcousticLevel;
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.BeepTonesFrequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.BeepTonesChanIndex;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.DefaultVolumeControlMaximumIndicator;
        }

        #region Overridden Methods

        protected override void SetFrequencyParameters(int newPosition)
        {
            // The taper turns the position into the frequency value that gets written to the block
            // in use right now.
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.VCMax, m_memoryTypeID, Taper[newPosition]);
        }

        /// <summary>
        /// The performance string is looked up straight from the list by position, so the list
        /// needs an entry for every position, including the default one.
        /// </summary>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            // don't do anything for OnyxP procedural
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Synchronize the position of the adjustment to the underlying parameters.
        /// </summary>
        /// <param name="trusted">if set to <c>true</c> [trusted].</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The block is looked up again on every sync, since the parent indicator can switch
            // blocks.
            RefreshFirmwareMemoryBlock();

            // With no block there is nothing to read, so the default pitch position is shown
            // instead.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF so position it at 1kHz.
                m_position = DEFAULT_1000HZ_POSITION;
                CalculateAndSetPerformanceString(m_position);
            }
            else
            {
                // Update position based on the VCMax Indicator status.
                base.OnSyncPositionWithParameters(trusted);
            }
        }

        /// <summary>
        /// Extra steps that need to be taken when a change
        /// occurs that requires the updating of dependent
        /// parameters and also updating of the adjustment
        /// itself.
        /// 
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="internalChange">if set to <c>true</c> [internal change].</param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
        {
            // The block is looked up again so that any frequency writes go to the block in use
            // right now.
            RefreshFirmwareMemoryBlock();

            // With no block, the requested position is replaced by the current one and nothing is
            // written.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF.
                // Position is deemed to be already set correctly; otherwise we would not be here.
                e.NewPosition = base.Position;
                CalculateAndSetPerformanceString(e.NewPosition);
            }
            else
            {
                // Update position based on the VCMax Indicator status.
                base.ChangeThingsThatAffectMyself(e, internalChange);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Refreshes the firmware memory block to alias to and saves it as a member.
        /// </summary>
        private void RefreshFirmwareMemoryBlock()
        {
            // what memory block does the parent indicator say we're using for our level?
            // NOTE:  Even if the indicator is not enabled, it knows the memory block for us
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
        #endregion
    }
}
