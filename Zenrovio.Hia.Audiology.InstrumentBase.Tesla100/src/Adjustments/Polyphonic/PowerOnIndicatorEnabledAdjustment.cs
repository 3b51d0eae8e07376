using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Power On Beep Enable setting.
    /// </summary>
    public class PowerOnIndicatorEnabledAdjustment : HIAPowerOnBeepTonesEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PowerOnIndicatorEnabledAdjustment()
        {
            // The power-on tone shares the standby-beep enable identifier with the other
            // indicators but sets it in the control area.
            m_enabledFirmwareParameter = ParamIdentifier.ENUM_NRControlStandbyBipEnable;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_CONTROL;
        }
    }
}
