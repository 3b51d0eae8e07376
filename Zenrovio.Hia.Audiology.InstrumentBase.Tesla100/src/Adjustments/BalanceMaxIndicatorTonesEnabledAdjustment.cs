/*
 * Defines the on/off adjustment for the left-side Balance Max indicator tone, offered only for
 * BiCros devices. The constructor ties the name to one firmware on/off parameter and records the
 * names of the matching Max frequency and level adjustments. After the parent instrument is set,
 * the taper is fetched under that same name.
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
    /// Turns the Balance Max indicator tones on and off.
    /// </summary>
    public class BalanceMaxIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BalanceMaxIndicatorTonesEnabledAdjustment"/> class.
        /// </summary>
        public BalanceMaxIndicatorTonesEnabledAdjustment()
        {
            m_name = "BalanceMaxIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Left_Balance_MaxIndicatorTone_OnOff;
            // These must match the m_name strings of the Balance Max frequency and level
            // adjustment classes exactly.
            m_frequencyAdjustmentName = "BalanceMaxIndicatorTonesFrequency";
            m_levelAdjustmentName = "BalanceMaxIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Balance Max Indicator Tones";
        }

        protected override void OnParentSet()
        {
            // The direct cast throws InvalidCastException when the parent is not an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.BiCros
        };
    }
}
