namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task to signal the end of a task list.  This task does nothing so it can
    /// be used if the only thing to do is notify the completion of a set of tasks.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskNoOperationCompletionMarker : CommunicationAgent.Task
    {
        /// <summary>
        /// Initializes a new instance of the TaskNoOperationCompletionMarker class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskNoOperationCompletionMarker(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Gets a value indicating whether it is a write task.
        /// </summary>
        /// <value>Always returns false.</value>
        public override bool IsWriteTask
        {
            // This task touches no instrument or programmer, so all failure flags are false; it
            // must not end or abort the batch it marks the end of.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the entire set of tasks is aborted on a programmer failure.
        /// </summary>
        public override bool AbortOnProgrammerFailure
        {
            // Overridden so a programmer failure earlier in the batch does not stop the completion
            // notification from being delivered.
            get { return false; }
        }

        /// <summary>
        /// The actual task implementation, executed by the communications agent o the comms thread.
        /// Does nothing.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
        }
    }
}
