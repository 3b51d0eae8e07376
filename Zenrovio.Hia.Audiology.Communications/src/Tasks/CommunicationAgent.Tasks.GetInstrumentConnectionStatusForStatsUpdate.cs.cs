using System;
using System.Reflection;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    /// GetInstrumentConnectionStatusForStatsUpdate
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TastGetInstrumentConnectionStatusForStatsUpdate : CommunicationAgent.Task {
        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        public TastGetInstrumentConnectionStatusForStatsUpdate(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side) {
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


        /// <summary>
        ///     GetInstrumentConnectionStatusForStatsUpdate
        /// </summary>
        /// <param name="programmingService">the programming service to use</param>
        /// <param name="rightInstrumentHandle">a right instrument handle</param>
        /// <param name="leftInstrumentHandle">a left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
                // The result is discarded; the call only touches the connection, and a failure is
                // logged at debug level and not rethrown, so the task always completes.
                try {
        // Note: Purposely ignore after try.
                    programmingService.IsInstrumentConnected(Side);
                } catch (Exception) {
                    BasicLogManager.GetLogger(GetType())
                        .SwallowedExceptionDebug((int) LogMetrics.CommsSkipOnUIThread,
                            "Isstrument is not connected. No special action is required for statistics update.");
                }
        }
    }
}
