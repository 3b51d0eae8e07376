using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Sets the loudness of the volume-control maximum tone in whichever block the parent max
    /// indicator currently uses.
    /// </summary>
    public class VolumeMaxIndicatorLevelAdjustment : HIAVCMaxBeepTonesLevelAdjustment, ICrosBiCrosAdjustment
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

        public VolumeMaxIndicatorLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)ParamIdentifier.BeepTonesAcousticLevel;
            m_memoryTypeID = MemoryTypeID.DefaultVolumeControlMaximumIndicator;
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Left and right are the CROS/BiCROS device types listed as supported.
        /// </summary>
        public System.Collections.Generic.IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.Receiver, CrosBiCrosDeviceType.Transmitter }; }
        }

        #endregion

        /// <summary>
        /// Synchronize the position of the adjustment to the underlying parameters.
        /// </summary>
        /// <param name="trusted">if set to <c>true</c> [trusted].</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The block is looked up again on every sync, since the parent indicator can switch
            // blocks.
            RefreshFirmwareMemoryBlock();

            // With no block, the position shown is the taper step closest to the global default
            // tone level, so the displayed value may only approximate that default.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF.
                m_position = this.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel); // unit accuracy only on max value
                this.CalculateAndSetPerformanceString(m_position);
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
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The block is looked up again so that level writes go to the block in use right now.
            RefreshFirmwareMemoryBlock();

            // With no block, the request is rejected by putting back the current position, and
            // nothing is written.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // The VCMax Indicator is OFF.
                // Position is deemed to be already set correctly; otherwise we would not be here.
                e.NewPosition = base.Position;
                this.CalculateAndSetPerformanceString(e.NewPosition);
            }
            else
            {
                base.ChangeThingsThatAffectMyself(e);
            }
        }

        /// <summary>
        /// Refreshes the firmware memory block to alias to and saves it as a member.
        /// </summary>
        private void RefreshFirmwareMemoryBlock()
        {
            // what memory block does the parent indicator say we're using for our level?
            // NOTE:  Even if the indicator is not enabled, it knows the memory block for us
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
