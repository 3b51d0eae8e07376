/*
 * Ties the volume-control home indicator's level adjustment to the beep-tone acoustic level in the
 * VCGlobalGen3 block, which the home enabled and frequency adjustments also use. It reports both
 * CROS receiver and transmitter as supported device types.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class VolumeHomeIndicatorLevelAdjustment : HIAVolumeControlBeepTonesLevelAdjustment, ICrosBiCrosAdjustment
    {
        public VolumeHomeIndicatorLevelAdjustment()
        {
            // The cast is needed because the level field holds a ParamIdentifierAcoustic.
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)ParamIdentifier.BeepTonesAcousticLevel;
            m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
        }

        #region ICrosBiCrosAdjustment Members

        public System.Collections.Generic.IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // A new array holding Receiver and Transmitter is built on every read.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.Receiver, CrosBiCrosDeviceType.Transmitter }; }
        }

        #endregion
    }
}
