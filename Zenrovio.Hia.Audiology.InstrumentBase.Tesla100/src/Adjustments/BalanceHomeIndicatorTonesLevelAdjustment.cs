/*
 * Defines the level adjustment for the left-side Balance Home indicator tone, offered only for
 * BiCros devices. It names its acoustic level parameter, the same one the Balance Home frequency
 * adjustment sets. It points to that frequency adjustment by the name in
 * m_indicatorFrequencyAdjustmentName, which must match that class's m_name exactly.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Adjusts the Balance Home indicator tones level.
    /// </summary>
    public class BalanceHomeIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BalanceHomeIndicatorTonesLevelAdjustment"/> class.
        /// </summary>
        public BalanceHomeIndicatorTonesLevelAdjustment()
        {
            m_name = "BalanceHomeIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseInjectVolume3_Left;
            m_indicatorFrequencyAdjustmentName = "BalanceHomeIndicatorTonesFrequency";
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.BiCros
        };
    }
}
