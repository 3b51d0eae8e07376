namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task for mute.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskMute : CommunicationAgent.Task
    {
        private bool _muteOn;

        /// <summary>
        /// Initializes a new instance of the TaskMute class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side of the instrument.</param>
        /// <param name="muteOn">if set to <c>true</c> [mute on].</param>
        public TaskMute(AsyncCallback userCallback, Object stateObject, CommunicationAgent commAgent, Side side, bool muteOn) 
            : base(userCallback, stateObject, commAgent, side)
        {
            _muteOn = muteOn;
        }

        /// <summary>
        /// Gets a value indicating
        /// whether [mute on].
        /// </summary>
        public bool MuteOn
        {
            get { return _muteOn; }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether we should gather wireless statistics.
        /// </summary>
        public override bool ShouldGatherWirelessStatistics
        {
            // Mute is treated as an aid exchange whose wireless statistics are worth collecting.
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
            // Don't abort on a failure because it isn't critical.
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
            // The left handle is used first; when both are set, the right aid is handled as well.
            IAudiologyInstrumentHandle handle = leftInstrumentHandle ?? rightInstrumentHandle;
            programmingService.MuteOutput(handle, _muteOn);
            if (leftInstrumentHandle != null && rightInstrumentHandle != null)
            {
                programmingService.MuteOutput(rightInstrumentHandle, _muteOn);
            }
        }
    }
}
