namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task to read the programmer hardware version information.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadProgrammerHardwareVersionInfo : CommunicationAgent.Task
    {
        private string _programmerHardwareVersionInfo;

        /// <summary>
        /// Initializes a new instance of the TaskReadProgrammerHardwareVersionInfo class.
        /// </summary>
        /// <param name="userCallback">
        /// User supplied callback delegate to invoke upon completion.
        /// </param>
        /// <param name="stateObject">
        /// User supplied state object.
        /// </param>
        /// <param name="commAgent">
        /// The communication agent.
        /// </param>
        public TaskReadProgrammerHardwareVersionInfo(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Gets a value indicating
        /// whether this is a hardware write.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire
        /// set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// Executes the task body.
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
            // Stored without a lock, unlike the firmware version task; callers should read it only
            // after completion has been signalled.
            _programmerHardwareVersionInfo = 
                programmingService.GetProgrammerHardwareVersion();
        }

        /// <summary>
        /// Gets the programmer hardware version.
        /// </summary>
        public string ProgrammerHardwareVersion()
        {
            // Null until the task has run successfully.
            return _programmerHardwareVersionInfo;
        }
    }
}
