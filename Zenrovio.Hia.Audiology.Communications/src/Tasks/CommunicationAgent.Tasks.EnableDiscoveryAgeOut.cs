using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    [Obfuscation(Exclude = true)]
    public class TaskEnableDiscoveryAgeOut : CommunicationAgent.Task {
        private bool _ageOut;

        public TaskEnableDiscoveryAgeOut(bool ageOut, System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent) : base(userCallback, stateObject, commAgent) {
            _ageOut = ageOut;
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
            programmingService.EnableDiscoveryAgeOut(_ageOut);
        }
    }
}
