namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using System.Threading;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Pauses the communications thread for the specified amount of milliseconds.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskPause : CommunicationAgent.Task
    {
        /// <summary>
        /// Passed straight to Thread.Sleep: zero yields the thread, -1 (Infinite) blocks the comm
        /// thread forever, and other negatives throw.
        /// </summary>
        private int _pauseMS;

        /// <summary>
        /// Initializes a new instance of the TaskPause class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">Instrument side</param>
        /// <param name="pauseMS">Number of milliseconds to pause the thread for. Pause occurs when executing the task.</param>
        public TaskPause(
            AsyncCallback userCallback, 
            Object stateObject, 
            CommunicationAgent commAgent, 
            Side side, 
            int pauseMS) 
            : base(userCallback, stateObject, commAgent, side)
        {
            _pauseMS = pauseMS;
        }

        /// <summary>
        /// Gets a value indicating
        /// whether we should gather wireless statistics.
        /// </summary>
        public override bool ShouldGatherWirelessStatistics
        {
            // Statistics are gathered even though nothing is sent to the aid during the pause.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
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
            // Blocks the comm thread itself, so every queued task waits for the full pause.
            Thread.Sleep(_pauseMS);
        }
    }
}
