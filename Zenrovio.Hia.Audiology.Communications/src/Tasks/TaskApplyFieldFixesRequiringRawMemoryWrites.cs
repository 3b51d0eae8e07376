/*
 * Asks the programming service to apply field fixes that need raw memory writes to one instrument.
 * It uses the handle and audiology instrument that the communication agent holds for that side.
 * The task counts as a write task whose failure aborts the run, and all of its body runs under a
 * lock held by this task instance.
 */
namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    // DO NOT MODIFY CLASS (IT IS NOT THREAD SAFE)
    internal class TaskApplyFieldFixesRequiringRawMemoryWrites : CommunicationAgent.Task
    {
        /// <summary>
        /// Created per instance, so it serializes only threads that run this same task object, not
        /// other instances of the class.
        /// </summary>
        private object _lock = new object();

        public TaskApplyFieldFixesRequiringRawMemoryWrites(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask
        {
            get { return true; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        public override void ExecuteBodyOnCommThread()
        {
            // Must be thread safe, multiple threads could enter.
            lock (_lock)
            {
                // Binaural is rejected because the lookup below indexes the agent's instruments by
                // one side only. The throw happens before any device call.
                if (Side == Side.Binaural)
                {
                    throw new ArgumentException("Invalid side argument for TaskApplyFieldFixesRequiringRawMemoryWrites.");
                }

                Instrument instrument = CommunicationAgent._instruments[Side];
                IAudiologyInstrumentHandle instrumentHandle = instrument.HiaAudiologyInstrumentHandle;

                // Fetched inside the lock, so each entering thread gets the initialized service
                // only after the previous one has finished its write.
                IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
                IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;

                programmingService.ApplyFieldFixesRequiringRawMemoryWrites(instrumentHandle, audiologyInstrument);
            }
        }
    }
}
