/*
 * Defines the on/off adjustment for the right-side Tinnitus Home indicator tone, offered for Cros
 * and BiCros devices. The constructor ties the name to one firmware on/off parameter, records the
 * names of the Tinnitus Home frequency and level adjustments, and puts the adjustment in FineTune
 * memory. After the parent is set, the taper is fetched under the same name.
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
    /// Turns the Tinnitus Home indicator tones on and off.
    /// </summary>
    public class TinnitusHomeIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusHomeIndicatorTonesEnabledAdjustment"/> class.
        /// </summary>
        public TinnitusHomeIndicatorTonesEnabledAdjustment()
        {
            m_name = "TinnitusHomeIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_HomeIndicatorTone_OnOff;
            // These must equal the m_name values in the Tinnitus Home frequency and level classes
            // exactly.
            m_frequencyAdjustmentName = "TinnitusHomeIndicatorTonesFrequency";
            m_levelAdjustmentName = "TinnitusHomeIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Tinnitus Home Indicator Tones";
            // The Tinnitus adjustments set FineTune here, while the Balance ones leave the memory
            // type unset.
            m_memoryTypeID = MemoryTypeID.FineTune;
        }

        protected override void OnParentSet()
        {
            // The direct cast throws InvalidCastException if the parent is another instrument
            // type.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
