namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task to read the bootloader firmware version information from an instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadBootloaderFirmwareVersionInfo : CommunicationAgent.Task
    {
        private Version _bootloaderVersionInfo;

        /// <summary>
        /// Initializes a new instance of the TaskReadBootloaderFirmwareVersionInfo class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side to connect to.</param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadBootloaderFirmwareVersionInfo(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side,
            InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.Read)
        {
        }

        /// <summary>
        /// Gets a value indicating
        /// whether this is a hardware write.
        /// </summary>
        /// <value>Always returns true.</value>
        public override bool IsWriteTask
        {
            // Marked as a write even though it only reads a version, which puts it under
            // write-failure handling and abort.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// Executes the task on the comm thread.
        /// </summary>
        /// <param name="programmingService">The programming service to use.</param>
        /// <param name="rightInstrumentHandle">The right side instrument handle if we are programming both sides, otherwise null.</param>
        /// <param name="leftInstrumentHandle">The left side instrument handle if we are programming both sides, otherwise null.</param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // The left handle wins when both are set, so only one aid is read per task.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            // Written without a lock; callers must read VersionInfo only after completion.
            this._bootloaderVersionInfo = programmingService.GetBootloaderFirmwareVersion(instrumentHandle);
        }

        /// <summary>
        /// Gets version info.
        /// </summary>
        public Version VersionInfo
        {
            get { return this._bootloaderVersionInfo; }
        }
    }
}
