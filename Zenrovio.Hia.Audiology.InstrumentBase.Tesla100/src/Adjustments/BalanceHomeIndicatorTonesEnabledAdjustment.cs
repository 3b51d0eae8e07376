/*
 * Defines the on/off adjustment for the left-side Balance Home indicator tone, offered only for
 * BiCros devices. The constructor binds the adjustment name to one firmware on/off parameter and
 * records the names of the companion frequency and level adjustments. Once the parent instrument
 * is set, the taper is looked up under that same name.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Turns the Balance Home indicator tones on and off.
    /// </summary>
    public class BalanceHomeIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BalanceHomeIndicatorTonesEnabledAdjustment"/> class.
        /// </summary>
        public BalanceHomeIndicatorTonesEnabledAdjustment()
        {
            m_name = "BalanceHomeIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Left_Balance_HomeIndicatorTone_OnOff;
            // These two names must equal the m_name values set in
            // BalanceHomeIndicatorTonesFrequencyAdjustment and
            // BalanceHomeIndicatorTonesLevelAdjustment, character for character, to refer to them.
            m_frequencyAdjustmentName = "BalanceHomeIndicatorTonesFrequency";
            m_levelAdjustmentName = "BalanceHomeIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Balance Home Indicator Tones";
        }

        protected override void OnParentSet()
        {
            // The direct cast throws InvalidCastException if the parent is not an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// A new one-element array is built on every read.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.BiCros
        };
    }
}
