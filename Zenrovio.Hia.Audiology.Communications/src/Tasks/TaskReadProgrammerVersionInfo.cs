namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// The task read programmer version info.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class TaskReadProgrammerVersionInfo : CommunicationAgent.Task
    {
        /// <summary>
        /// Holds the dictionary the service returned, keyed by component name, not a copy.
        /// </summary>
        private Dictionary<String, Version> _programmerVersionInfo;
        private object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the TaskReadProgrammerVersionInfo class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskReadProgrammerVersionInfo(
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
            // Treated as a write, so a failure aborts the rest of the batch.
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
        /// Executes the task.
        /// </summary>
        /// <param name="programmingService">The programming service.</param>
        /// <param name="rightInstrumentHandle">The right instrument handle if we are programming both sides, otherwise null.</param>
        /// <param name="leftInstrumentHandle">The left instrument handle if we are programming both sides, otherwise null.</param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            lock (lockObj)
            {
                // The service is called while the lock is held, so readers block until the
                // programmer replies.
                _programmerVersionInfo = programmingService.GetProgrammerVersionInfo();
            }
        }

        /// <summary>
        /// Programmer version info.
        /// </summary>
        /// <returns>
        /// The Programmer Version
        /// </returns>
        public Dictionary<String, Version> ProgrammerVersionInfo()
        {
            lock (lockObj)
            {
                // Returns the same dictionary instance, so changes made by a caller are visible to
                // every other caller.
                return _programmerVersionInfo;
            }
        }
    }
}
