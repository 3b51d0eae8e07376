/*
 * Handles the enabled switch of the volume control minimum indicator and reports HearingAidOnly
 * and Bicros as its supported CROS device types. Before each sync or change attempt, it resolves
 * the memory block again from the parent instrument. When that gives Default, the switch shows as
 * disabled and position changes are refused. Any other block passes the call to the base class.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeMinIndicatorEnabledAdjustment : HIAVCMinBeepTonesEnabledAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCMin;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VCGlobalGen3;

        public VolumeMinIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PureToneIndMinIsEnabledFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
        }

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new two-entry array is built on every read, and no other CrosBiCrosDeviceType
                // value is listed.
                return new[]
                {
                    CrosBiCrosDeviceType.HearingAidOnly,
                    CrosBiCrosDeviceType.Bicros,
                };
            }
        }

        #endregion

        #region private methods

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // This runs first because the block is computed from ParentInstrument each time and
            // the branch below tests it.
            RefreshFirmwareMemoryBlock();

            if (m_memoryTypeID == MemoryTypeID.Default)
            {
                m_position = 0; // disabled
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
            if (m_memoryTypeID == MemoryTypeID.Default)
            {
                // Putting the current Position back into NewPosition cancels the attempted change
                // while the block is Default.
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
            // Replaces the constructor's VCGlobalGen3 with whatever block the helper picks for
            // VCMin. VCGlobalGen3 is passed in as the fallback.
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }

        #endregion private methods
    }
}
