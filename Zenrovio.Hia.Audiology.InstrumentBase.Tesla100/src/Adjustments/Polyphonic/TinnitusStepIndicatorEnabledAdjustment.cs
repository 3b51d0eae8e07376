/*
 * Configures the tinnitus step indicator's enabled switch with the pure-tone minimum enabled
 * parameter. PTMaxA2Gen3 is the main block and PTTinnA2Gen3 its mirror.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusStepIndicatorEnabledAdjustment : TinnitusStepIndicatorTonesEnabledAdjustment
    {
        public TinnitusStepIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PureToneIndMinIsEnabledFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTMaxA2Gen3;
	        m_mirrorMemoryTypeID = MemoryTypeID.PTTinnA2Gen3;
        }
    }
}
