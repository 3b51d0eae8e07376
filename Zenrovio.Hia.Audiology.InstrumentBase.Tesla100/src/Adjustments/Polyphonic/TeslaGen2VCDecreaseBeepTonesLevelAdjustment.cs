/*
 * Sets the output level of the volume-decrease indicator tone through an acoustic level parameter.
 * Before syncing from the firmware parameters, and before handling a position change, it
 * recomputes the memory block from the parent instrument for the VCDecrease indicator, falling
 * back to VolumeDecrease. The inherited level logic then reads and writes that block. It applies
 * to hearing-aid-only and receiver devices.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TeslaGen2VCDecreaseBeepTonesLevelAdjustment : HIAVCDecreaseBeepTonesLevelAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCDecrease;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeDecrease;

        public TeslaGen2VCDecreaseBeepTonesLevelAdjustment()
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
            // The block must be refreshed first, or the base would read the level from a block
            // left over from an earlier mapping.
            RefreshFirmwareMemoryBlock();
            
            base.OnSyncPositionWithParameters(trusted);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The base applies the change to m_memoryTypeID, so the block is refreshed before the
            // base runs.
            RefreshFirmwareMemoryBlock();

            base.ChangeThingsThatAffectMyself(e);
        }

        private void RefreshFirmwareMemoryBlock()
        {
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
