namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Task to read the instrument hybrid.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadInstrumentHybrid : CommunicationAgent.Task
    {
        /// <summary>
        /// Initializes a new instance of the TaskReadInstrumentHybrid class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side to connect to.</param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadInstrumentHybrid(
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
        /// whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// a value indicating
        /// whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Reads the side's instrument from the agent's shared table, not from per-call
            // handles.
            Instrument instrument = CommunicationAgent._instruments[this._side];

            // If the instrument handle is null we have some consistency problems since the task was given to the comm agent.
            if (instrument.HiaAudiologyInstrumentHandle == null)
            {
                // A null handle means the side is not connected; the task fails instead of calling
                // the service.
                throw new InstrumentNotReadException();
            }

            IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
            // The hybrid is stored on the instrument and is not exposed by this task.
            instrument.Hybrid = programmingService.GetInstrumentHybrid(instrument.HiaAudiologyInstrumentHandle);
        }
    }
}
