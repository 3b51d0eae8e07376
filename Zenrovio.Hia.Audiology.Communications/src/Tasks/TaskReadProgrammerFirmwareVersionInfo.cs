namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// A task for reading the programmer firmware version.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadProgrammerFirmwareVersionInfo : CommunicationAgent.Task
    {
        private string _programmerFirmwareVersionInfo;
        /// <summary>
        /// A private lock so the value can be read safely from the caller's thread after the comm
        /// thread writes it.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the TaskReadProgrammerFirmwareVersionInfo class.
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
        public TaskReadProgrammerFirmwareVersionInfo(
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
            // Flagged as a write, so a failure aborts the whole batch even though nothing is
            // written.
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
            lock (lockObj)
            { 
                // The service call is made while the lock is held, so readers block until the
                // programmer answers.
                _programmerFirmwareVersionInfo = programmingService.GetProgrammerFirmwareVersion();
            }
        }

        /// <summary>
        /// Gets programmer firmware version.
        /// </summary>
        public string ProgrammerFirmwareVersion()
        {
            // Returns null if the task has not run or the read failed.
            lock (lockObj) 
            { 
                return _programmerFirmwareVersionInfo; 
            }
        }
    }
}
