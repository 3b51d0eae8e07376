namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;

    /// <summary>
    /// The task programmer recovery.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskProgrammerRecovery : CommunicationAgent.Task
    {
        /// <summary>
        /// Initializes a new instance of the TaskProgrammerRecovery class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskProgrammerRecovery(
              AsyncCallback userCallback,
              Object stateObject,
              CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Gets a value indicating
        /// whether it is a write task.
        /// Always returns false for this class.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire
        /// set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Executes the body.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Captured before recovery, because the close below replaces the agent's current
            // service.
            IProgrammingService programmingService = this.CommunicationAgent.GetCurrentProgrammingService();
            if (this.CommunicationAgent.IsMultiThreaded)
            {
                // In multi-threaded mode the failure mode kept for this programmer's serial number
                // is cleared first, so later tasks are not rejected while it reconnects.
                TaskExecutive.Instance.ClearProgrammerFailureMode(
                    ProgrammerHandleParser.ParseHandle(
                        this.CommunicationAgent.ProgrammerHandle, 
                        false).SerialNumber);
            }

            // With no current service there is nothing to close, and a fresh one is still created
            // below.
            if (programmingService != null)
            {
                programmingService.Close();

                this.CommunicationAgent.CloseProgrammingServiceCleanup(true);
            }

            // Creates a new initialised service; if this fails the programmer stays closed and the
            // exception propagates.
            this.CommunicationAgent.GetInitializedProgrammingService();
        }  
    }
}
