namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Communications agent task to read the instrument firmware version information from an instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadInstrumentFirmwareVersionInfo : CommunicationAgent.Task
    {
        /// <summary>
        /// Initializes a new instance of the TaskReadInstrumentFirmwareVersionInfo class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side of the instrument, left or right.</param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadInstrumentFirmwareVersionInfo(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side,
            InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.Read)
        {
        }

        /// <summary>
        /// Gets a value indicating whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// Executes the task on the comm thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Reads the instrument from the agent's table for this side; the table must contain an
            // entry for both sides.
            Instrument instrument = CommunicationAgent._instruments[this._side];

            // If the instrument handle is null we have some consistency problems since the task was given to the comm agent.
            if (instrument.HiaAudiologyInstrumentHandle == null)
            {
                // Fails fast when the side has no handle, so the service is never called with
                // null.
                throw new InstrumentNotReadException();
            }

            IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();

            // The result goes onto the shared instrument; callers read it there, not from this
            // task.
            instrument.FirmwareVersionInfo = programmingService.GetInstrumentFirmwareVersion(
                instrument.HiaAudiologyInstrumentHandle);
        }
    }
}
