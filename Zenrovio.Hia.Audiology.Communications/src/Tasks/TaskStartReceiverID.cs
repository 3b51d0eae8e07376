using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    internal class TaskStartReceiverID : CommunicationAgent.Task
    {
        private object _lock = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Left, Right, or Both Audiology side</param>
        public TaskStartReceiverID(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                                    Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        public override void ExecuteBodyOnCommThread()
        {
            lock (_lock)
            {
                if (Side == Side.Binaural)
                {
                    throw new ArgumentException("Invalid side argument for TaskStartReceirverID.");
                }

                var instrument = CommunicationAgent._instruments[Side];
                var handle = instrument.HiaAudiologyInstrumentHandle;
                var service = CommunicationAgent.GetInitializedProgrammingService();

                service.StartReceiverID(handle);
            }
        }
    }
}
