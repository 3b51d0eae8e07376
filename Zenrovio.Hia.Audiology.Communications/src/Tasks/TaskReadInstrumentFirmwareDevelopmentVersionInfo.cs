namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Communications agent task to read the firmware development version information from an instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadInstrumentFirmwareDevelopmentVersionInfo : CommunicationAgent.Task
    {
        private Version _versionInfo;

        /// <summary>
        /// A private lock object rather than this instance, so external locks on the task cannot
        /// block the comm thread.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the TaskReadInstrumentFirmwareDevelopmentVersionInfo class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side of the instrument, left or right.</param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadInstrumentFirmwareDevelopmentVersionInfo(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side,
            InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.Read)
        {
        }

        /// <summary>
        /// Gets a value indicating whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// A method override to execute the task body on the comm thread.
        /// </summary>
        /// <param name="programmingService">
        /// The programming service.
        /// </param>
        /// <param name="rightInstrumentHandle">
        /// The right instrument handle.
        /// </param>
        /// <param name="leftInstrumentHandle">
        /// The left instrument handle.
        /// </param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // The left handle wins when both are set, so a task covering both sides reads only the
            // left aid.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            // The service call runs inside the lock, so a reader waits for the whole read to
            // finish.
            lock (lockObj)
            {
                _versionInfo = programmingService.GetInstrumentFirmwareDevelopmentVersion(instrumentHandle);
            }
        }

        /// <summary>
        /// Gets development version info.
        /// </summary>
        public Version DevelopmentVersionInfo
        {
            // Null until the task has executed successfully.
            get
            {
                lock (lockObj)
                {
                    return _versionInfo;
                }
            }
        }
    }
}
