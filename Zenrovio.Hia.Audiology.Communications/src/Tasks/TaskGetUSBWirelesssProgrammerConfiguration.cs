using System;
using System.Reflection;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Gets the USB Wirelesss Programmer Configuration.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    public class TaskGetUSBWirelesssProgrammerConfiguration : CommunicationAgent.Task
    {
        private XmlDocument _usbWirelessProgrammerConfig = new XmlDocument();

        /// <summary>
        /// Constructor.
        /// </summary>
        public TaskGetUSBWirelesssProgrammerConfiguration(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        /// <summary>
        /// Executes the body on the comm thread passing the programming service.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                        IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            var usbWirelessProgrammerConfig = programmingService.GetUSBWirelesssProgrammerConfiguration();
            lock (_usbWirelessProgrammerConfig)
            {
                _usbWirelessProgrammerConfig = usbWirelessProgrammerConfig;
            }
        }

        public XmlDocument USBWirelessProgrammerConfiguration
        {
            get
            {
                lock (_usbWirelessProgrammerConfig)
                {
                    // return results
                    return _usbWirelessProgrammerConfig;
                }
            }
        }
    }
}
