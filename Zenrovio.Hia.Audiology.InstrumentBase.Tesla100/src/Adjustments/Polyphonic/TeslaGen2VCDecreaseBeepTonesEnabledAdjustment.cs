/*
 * Controls the enable state for the volume-decrease indicator tone. Before the adjustment syncs
 * from the firmware parameters, and before it handles a position change, it recomputes which
 * memory block to use. The block comes from the parent instrument, for the VCDecrease indicator,
 * with VolumeDecrease as the fallback. The base class then works on that block.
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
    public class TeslaGen2VCDecreaseBeepTonesEnabledAdjustment : HIAVCDecreaseBeepTonesEnabledAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCDecrease;
        /// <summary>
        /// This block is set in the constructor. It is also passed to the helper each time the
        /// block is recomputed.
        /// </summary>
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeDecrease;

        public TeslaGen2VCDecreaseBeepTonesEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.Tesla_TestIndicator_VolumeDecrease_Enable;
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
            // The block is refreshed first, so the base reads the parameter from the block the
            // instrument currently maps.
            RefreshFirmwareMemoryBlock();

            base.OnSyncPositionWithParameters(trusted);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The block is refreshed before the base applies the change, so the write goes to the
            // current block.
            RefreshFirmwareMemoryBlock();

            base.ChangeThingsThatAffectMyself(e);
        }

        private void RefreshFirmwareMemoryBlock()
        {
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
