/*
 * Handles the tone level of the volume control minimum indicator and reports HearingAidOnly and
 * Bicros as its supported CROS device types. Each sync or change attempt first resolves the memory
 * block again from the parent instrument. A Default block shows the global default tone level and
 * refuses changes, and any other block is handled by the base class.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeMinIndicatorLevelAdjustment : HIAVCMinBeepTonesLevelAdjustment, ICrosBiCrosAdjustment
    {
        private const IndicatorID PARENT_INDICATOR = IndicatorID.VCMin;
        private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VCGlobalGen3;

        public VolumeMinIndicatorLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
        }

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A fresh array is built on each read, with the same two entries as the enabled
                // adjustment for this indicator.
                return new[]
                {
                    CrosBiCrosDeviceType.HearingAidOnly,
                    CrosBiCrosDeviceType.Bicros,
                };
            }
        }

        #endregion

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            RefreshFirmwareMemoryBlock();

            if (m_memoryTypeID == MemoryTypeID.Default)
            {
                // Snaps the global default level to the nearest taper position. When no taper step
                // matches that level exactly, the shown position is the closest step instead.
                m_position = Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel);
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
                // The attempted level is discarded by putting the current Position back.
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
            // The result depends on ParentInstrument, so it is recomputed on each call rather than
            // kept from construction.
            m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
        }
    }
}
