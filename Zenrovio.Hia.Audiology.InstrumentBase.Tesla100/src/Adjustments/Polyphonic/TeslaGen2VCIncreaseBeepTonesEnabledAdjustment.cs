/*
 * Controls the enable state for the volume-increase indicator tone. Its memory block is recomputed
 * before each sync and before each change. When the instrument maps no block, the helper returns
 * -1 and the base logic is skipped. In that case a sync forces position 0, and a requested change
 * is turned back to the current position. Both paths update the display string without touching
 * firmware. Otherwise the inherited enable logic runs on the resolved block.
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
    public class TeslaGen2VCIncreaseBeepTonesEnabledAdjustment : HIAVCIncreaseBeepTonesEnabledAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCIncrease;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VolumeIncrease;

        public TeslaGen2VCIncreaseBeepTonesEnabledAdjustment()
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

        #region Overrides
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            RefreshFirmwareMemoryBlock();
            // -1 cast to MemoryTypeID marks that no block is mapped for this indicator, so there
            // is nothing to read.
            if (m_memoryTypeID == (MemoryTypeID)(-1))
            {
                // Without a block the position is set directly to 0, and the base sync is never
                // called.
                m_position = 0;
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
                // The request is reset to the current position, so the change is rejected and only
                // the display text is refreshed.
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
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
        #endregion Overrides
    }
}
