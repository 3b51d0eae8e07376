/*
 * Configures the volume control step indicator's level adjustment to use the pure-tone minimum
 * acoustic level parameter in the PTVolAndTinnCntGen3 memory block, and sets no mirror block.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeStepIndicatorLevelAdjustment : HIAVCIntermediateBeepTonesLevelAdjustment
    {
        public VolumeStepIndicatorLevelAdjustment()
            : base()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
            m_memoryTypeID = MemoryTypeID.PTVolAndTinnCntGen3;
        }
    }
}
