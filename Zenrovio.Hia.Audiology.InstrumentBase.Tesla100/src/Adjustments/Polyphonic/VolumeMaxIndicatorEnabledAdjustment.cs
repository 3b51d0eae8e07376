using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Tesla 3 VCMax Indicator
    /// 
    /// This adjustment handles the VC Max indicator ON/OFF status.
    /// </summary>
    public class VolumeMaxIndicatorEnabledAdjustment : HIAVCMaxBeepTonesEnabledAdjustment, ICrosBiCrosAdjustment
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

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public VolumeMaxIndicatorEnabledAdjustment()
        {
            // Sets the on/off state of the volume-control maximum tone. The memory block set here
            // is only a starting value, because every sync or change looks up the block again.
            m_enabledFirmwareParameter = ParamIdentifier.VCChimeMasterEnable;
            m_memoryTypeID = MemoryTypeID.DefaultVolumeControlMaximumIndicator;
        }

        #endregion

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the supported CROS\BiCROS device types.
        /// </summary>
        /// <value>
        /// The supported device types.
        /// </value>
        public System.Collections.Generic.IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // Left and right are the CROS/BiCROS device types listed as supported.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.Receiver, CrosBiCrosDeviceType.Transmitter }; }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Syncronize the position of the adjustment to the underlying parameters.
        /// </summary>
        /// <param name="trusted"></param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The block is looked up again on every sync, since the parent indicator can switch
            // blocks between calls.
            RefreshFirmwareMemoryBlock();

            // A block id of -1 means the max indicator has no block, so the position is forced to
            // 0 and nothing is read from the instrument.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF.
                m_position = 0;
                base.CalculateAndSetPerformanceString(m_position);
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
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The block is looked up again before acting, so any parameter writes go to the block
            // in use right now.
            RefreshFirmwareMemoryBlock();

            // With no block there is nothing to write, so the request is rejected by putting back
            // the current position.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF.
                // Position is deemed to be already set correctly; otherwise we would not be here.
                e.NewPosition = base.Position;
                base.CalculateAndSetPerformanceString(e.NewPosition);
            }
            else
            {
                base.ChangeThingsThatAffectMyself(e);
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
