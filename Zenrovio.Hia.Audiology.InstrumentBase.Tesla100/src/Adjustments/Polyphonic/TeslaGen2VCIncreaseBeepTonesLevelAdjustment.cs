/*
 * Sets the output level of the volume-increase indicator tone. Its memory block is recomputed
 * before each sync and before each change. When the instrument maps no block, the helper returns
 * -1. In that case a sync places the position at the taper entry nearest the global tones default
 * level, and a change request is held at the current position. Neither path reads or writes
 * firmware. Otherwise the inherited level logic runs on the resolved block.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TeslaGen2VCIncreaseBeepTonesLevelAdjustment : HIAVCIncreaseBeepTonesLevelAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCIncrease;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeIncrease;

        public TeslaGen2VCIncreaseBeepTonesLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TestIndicator_VolumeDecrease_OutputLevel;
            m_memoryTypeID = DEFAULT_MEMORY_BLOCK;
        }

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
            RefreshFirmwareMemoryBlock();
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // With no block to read, the position is set to the taper entry nearest the global
                // default level. It is assigned directly, so the base sync and its parameter read
                // are skipped.
                m_position = this.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel);
                CalculateAndSetPerformanceString(m_position);
            }
            else
            {
                base.OnSyncPositionWithParameters(trusted);
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshFirmwareMemoryBlock();
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // Setting NewPosition back to Position cancels the move. The performance string
                // still updates, so the display matches the position that was kept.
                e.NewPosition = Position;
                CalculateAndSetPerformanceString(e.NewPosition);
            }
            else
            {
                base.ChangeThingsThatAffectMyself(e);
            }
        }

        private void RefreshFirmwareMemoryBlock()
        {
            // DEFAULT_MEMORY_BLOCK is passed in each time, so the helper decides between it and
            // the -1 result checked above.
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(
                ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
