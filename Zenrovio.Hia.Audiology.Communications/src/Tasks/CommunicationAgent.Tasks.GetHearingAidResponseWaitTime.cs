using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    ///     TaskGetHearingAidResponseWaitTime
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskGetHearingAidResponseWaitTime : CommunicationAgent.Task {
        private uint _hearingAidRespTime;
        private object _lock = new object();

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">current communication agent instance</param>
        public TaskGetHearingAidResponseWaitTime(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent) {
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            // The lock makes the value read on the caller's thread the one stored by the comm
            // thread.
            lock (_lock) {
                 _hearingAidRespTime = programmingService.GetHearingAidResponseWaitTime();
            }
        }

        /// <summary>
        /// Returns 0 until the task has run.
        /// </summary>
        public uint GetHearingAidResponseWaitTime() {
            lock (_lock) {
                return _hearingAidRespTime;
            }
        }
    }
}
