using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// VCHI Enabled ON/OFF
    ///     For Polyphonic Indicators, this Adjustment handles the ON/OFF state of the VCHI tones.
    /// </summary>
    public class VolumeHomeIndicatorEnabledAdjustment : HIAVolumeControlBeepTonesEnabledAdjustment, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Sets the on/off state of the volume-control home tone using the shared chime
        /// master-enable parameter, held in the volume-control indicator block.
        /// </summary>
        public VolumeHomeIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.VCChimeMasterEnable;
            m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the supported CROS\BiCROS device types.
        /// </summary>
        /// <value>
        /// The supported device types.
        /// </value>
        public System.Collections.Generic.IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // Left and right are the CROS/BiCROS device types listed as supported. A new array is
            // built on every read.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.Receiver, CrosBiCrosDeviceType.Transmitter }; }
        }

        #endregion
    }
}
