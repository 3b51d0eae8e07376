using System;
using System.Reflection;
using System.Xml;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Get the battery and wireless signal strengths.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    public class TaskGetWirelessAidStatistics : CommunicationAgent.Task
    {
        private XmlDocument _aidStats = new XmlDocument();
        string _aidAddress = string.Empty;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Left, Right, or Both Audiology side</param>
        public TaskGetWirelessAidStatistics(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        /// <summary>
        /// Do preprocessing that needs to occur in main thread.
        /// </summary>
        public override void PreProcessOnMainThread()
        {
            var hia = CommunicationAgent._instruments[Side].AudiologyInstrument as HIAInstrument;
            _aidAddress = hia.InstrumentAddress;
        }
        /// <summary>
        /// Executes the body on the comm thread passing the programming service.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                        IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            var instrument = CommunicationAgent._instruments[Side];
            var instr = instrument.AudiologyInstrument;
            var handle = leftInstrumentHandle ?? rightInstrumentHandle;

            lock (_aidStats)
            {
                _aidStats = programmingService.GetWirelessAidStatistics(handle, instr, _aidAddress);
            }
        }
        /// <summary>
        /// Gets the aidStats.
        /// </summary>
        public XmlDocument GetAidStatistics()
        {
            lock (_aidStats)
            {
                // return results
                return _aidStats;
            }
        }
    }
}
