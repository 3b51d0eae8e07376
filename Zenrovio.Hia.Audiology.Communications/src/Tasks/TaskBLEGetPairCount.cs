using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Gets the count of number of hearing aids paired to the tablet.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    internal class TaskBLEGetPairCount : CommunicationAgent.Task
    {
        private object _lock = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Left, Right, or Both Audiology side</param>
        public TaskBLEGetPairCount(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                                           Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        public int BLEPairCount { get; private set; }

        public override void ExecuteBodyOnCommThread()
        {
            lock (_lock)
            {
                if (Side == Side.Binaural)
                {
                    throw new ArgumentException("Invalid side argument for TaskBLEGetPairCount.");
                }

                var instrument = CommunicationAgent._instruments[Side];
                var handle = instrument.HiaAudiologyInstrumentHandle;
                var service = CommunicationAgent.GetInitializedProgrammingService();
                var instr = instrument.AudiologyInstrument;

                BLEPairCount = service.GetBLEPairCount(handle, instr);
            }
        }
    }
}
