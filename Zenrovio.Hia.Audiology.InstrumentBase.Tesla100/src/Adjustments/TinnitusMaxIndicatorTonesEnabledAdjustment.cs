/*
 * Defines the on/off adjustment for the right-side Tinnitus Max indicator tone, offered for Cros
 * and BiCros devices and kept in FineTune memory. The constructor ties the name to one firmware
 * on/off parameter and records the names of the Tinnitus Max frequency and level adjustments. Once
 * the parent is set, the taper is loaded under the same name.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Turns the Tinnitus Max indicator tones on and off.
    /// </summary>
    public class TinnitusMaxIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusMaxIndicatorTonesEnabledAdjustment"/> class.
        /// </summary>
        public TinnitusMaxIndicatorTonesEnabledAdjustment()
        {
            m_name = "TinnitusMaxIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_MaxIndicatorTone_OnOff;
            // These strings must exactly match the m_name of the Tinnitus Max frequency adjustment
            // and of the level adjustment named here.
            m_frequencyAdjustmentName = "TinnitusMaxIndicatorTonesFrequency";
            m_levelAdjustmentName = "TinnitusMaxIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Tinnitus Max Indicator Tones";
            m_memoryTypeID = MemoryTypeID.FineTune;
        }

        protected override void OnParentSet()
        {
            // The direct cast throws InvalidCastException if the parent is not an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
