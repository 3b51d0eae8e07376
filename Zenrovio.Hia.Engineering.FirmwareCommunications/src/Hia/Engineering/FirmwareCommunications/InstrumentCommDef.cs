using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// What an orchestrator (real-ear measurement) needs to talk to one instrument: its handle, the
    /// protocol, its firmware data and the commands and measurements of the protocol for it. A step
    /// that fails on the instrument stores its exception here, which makes the instrument invalid
    /// for the later steps while the other instrument carries on.
    /// </summary>
    public class InstrumentCommDef
    {
        private readonly InstrumentHandle m_InstrumentHandle;
        private readonly IFirmwareProtocol m_FirmwareProtocol;
        private readonly IFirmwareData m_FirmwareData;
        private readonly IFirmwareCommands m_FirmwareCommands;
        private readonly IFirmwareMeasurements m_FirmwareMeasurements;

        /// <summary>
        /// Commands and measurements are fetched only when a protocol is given; without one they stay
        /// null and the instrument is not valid.
        /// </summary>
        public InstrumentCommDef(InstrumentHandle instrumentHandle, IFirmwareProtocol firmwareProtocol, IFirmwareData firmwareData)
        {
            m_InstrumentHandle = instrumentHandle;
            m_FirmwareProtocol = firmwareProtocol;
            m_FirmwareData = firmwareData;
            if (firmwareProtocol != null)
            {
                m_FirmwareCommands = firmwareProtocol.GetFirmwareCommands(instrumentHandle);
                m_FirmwareMeasurements = firmwareProtocol.GetMeasurementsFirmware(instrumentHandle);
            }
        }

        public InstrumentHandle InstrumentHandle
        {
            get { return m_InstrumentHandle; }
        }

        public IFirmwareProtocol FirmwareProtocol
        {
            get { return m_FirmwareProtocol; }
        }

        public IFirmwareData FirmwareData
        {
            get { return m_FirmwareData; }
        }

        /// <summary>
        /// The firmware data as a firmware definition; other firmware data throw.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get
            {
                FirmwareDefinition definition = m_FirmwareData as FirmwareDefinition;
                if (definition == null)
                {
                    throw new EngineeringException("InstrumentCommDef: the firmware data is not a firmware definition");
                }
                return definition;
            }
        }

        public IFirmwareCommands FirmwareCommands
        {
            get { return m_FirmwareCommands; }
        }

        public IFirmwareMeasurements FirmwareMeasurements
        {
            get { return m_FirmwareMeasurements; }
        }

        /// <summary>
        /// The real-ear measurement object file named in the firmware configuration entry.
        /// </summary>
        public string REMFirmware
        {
            get { return m_FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware; }
        }

        /// <summary>
        /// The failure of the instrument in the current run, or null.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// True while handle, protocol, firmware data and commands are present and no step has
        /// failed on the instrument.
        /// </summary>
        public bool IsInstrumentValid()
        {
            return m_InstrumentHandle != null &&
                   m_FirmwareProtocol != null &&
                   m_FirmwareData != null &&
                   m_FirmwareCommands != null &&
                   Exception == null;
        }
    }
}
