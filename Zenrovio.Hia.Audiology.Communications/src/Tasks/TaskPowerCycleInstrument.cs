namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Communications agent task to power cycle hearing aids.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskPowerCycleInstrument : CommunicationAgent.Task
    {
        /// <summary>
        ///  Initializes a new instance of the TaskPowerCycleInstrument class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side of the instrument to power cycle.</param>
        public TaskPowerCycleInstrument(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side) 
            : base(userCallback, stateObject, commAgent, side)
        {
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
            // Acts by side rather than by handle, so it does not depend on the handle arguments
            // being set.
            programmingService.PowerCycleInstrument(this._side);
        }
    }
}
