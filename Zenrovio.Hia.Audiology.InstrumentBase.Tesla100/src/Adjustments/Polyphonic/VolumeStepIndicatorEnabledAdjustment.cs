/*
 * Configures the volume control step indicator's enabled switch to use the pure-tone minimum
 * enabled parameter in the PTVolAndTinnCntGen3 memory block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeStepIndicatorEnabledAdjustment : HIAVCIntermediateBeepTonesEnabledAdjustment
    {
        public VolumeStepIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.PureToneIndMinIsEnabledFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTVolAndTinnCntGen3;
        }
    }
}
