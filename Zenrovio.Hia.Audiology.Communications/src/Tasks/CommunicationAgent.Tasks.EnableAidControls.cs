using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    ///     TaskEnableAidControls
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskEnableAidControls : CommunicationAgent.Task {
        private readonly bool _enable;

       /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
       /// <param name="side">The side of this task</param>
        /// <param name="enable">TRUE if enable, FALSE if disable</param>
        public TaskEnableAidControls(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, bool enable)
            : base(userCallback, stateObject, commAgent, side) {
            _enable = enable;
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
            // Only one instrument is switched: the left when present, else the right.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            programmingService.EnableAidControls(instrumentHandle, _enable);
        }
    }
}
