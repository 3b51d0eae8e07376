namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task to read the programmer serial number information.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadProgrammerSerialNumberInfo : CommunicationAgent.Task
    {
        private string _programmerSerialNumberInfo;

        /// <summary>
        /// Initializes a new instance of the TaskReadProgrammerSerialNumberInfo class.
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
        public TaskReadProgrammerSerialNumberInfo(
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
        /// <value>Always returns true for this class.</value>
        public override bool IsWriteTask
        {
            // Flagged as a write so a failure aborts the rest of the batch.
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
            // Not locked; the value is meant to be read after the completion callback.
            _programmerSerialNumberInfo = programmingService.GetProgrammerSerialNumber();
        }

        /// <summary>
        /// Gets programmer serial number info.
        /// </summary>
        public string ProgrammerSerialNumber()
        {
            // Null until execution finishes or if it threw.
            return _programmerSerialNumberInfo;
        }
    }
}
