/*
 * Configures the tinnitus step indicator's level adjustment to use the pure-tone minimum acoustic
 * level parameter. PTMaxA2Gen3 is the main block and PTTinnA2Gen3 its mirror.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class TinnitusStepIndicatorLevelAdjustment : TinnitusStepIndicatorTonesLevelAdjustment
    {
        public TinnitusStepIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTMaxA2Gen3;
	        m_mirrorMemoryTypeID = MemoryTypeID.PTTinnA2Gen3;
        }
    }
}
