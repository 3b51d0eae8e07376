/*
 * Defines the level adjustment for the right-side Tinnitus Home indicator tone, for Cros and
 * BiCros devices and stored in FineTune memory. It shares its acoustic level parameter with the
 * Tinnitus Home frequency adjustment, and finds that adjustment by name through
 * m_indicatorFrequencyAdjustmentName. That name must match that class's m_name exactly.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Adjusts the Tinnitus Home indicator tones level.
    /// </summary>
    public class TinnitusHomeIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusHomeIndicatorTonesLevelAdjustment"/> class.
        /// </summary>
        public TinnitusHomeIndicatorTonesLevelAdjustment()
        {
            m_name = "TinnitusHomeIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseInjectVolume3_Right;
            m_indicatorFrequencyAdjustmentName = "TinnitusHomeIndicatorTonesFrequency";
            m_memoryTypeID = MemoryTypeID.FineTune;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
