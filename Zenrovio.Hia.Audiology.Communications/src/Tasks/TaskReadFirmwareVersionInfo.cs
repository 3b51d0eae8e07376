namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Communications agent task to read the firmware version information from an instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [Obsolete("Use TaskReadInstrumentFirmwareVersionInfo to get the firmware verson of the connected instrument.See Jordan Lee for more details")]
    public class TaskReadFirmwareVersionInfo : CommunicationAgent.Task
    {
        /// <summary>
        /// Initializes a new instance of the TaskReadFirmwareVersionInfo class.
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        /// <param name="side">The side of the instrument, left or right.</param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadFirmwareVersionInfo(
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
        /// whether this is a hardware write.
        /// </summary>
        /// <value>Always returns true.</value>
        public override bool IsWriteTask
        {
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
        /// Executes the task on the comm thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Uses the agent's instrument for this side rather than the handles passed to the
            // overload with parameters.
            Instrument instrument = CommunicationAgent._instruments[this._side];

            // If the instrument handle is null we have some consistency problems since the task was given to the comm agent.
            if (instrument.HiaAudiologyInstrumentHandle == null)
            {
                // A missing handle means the aid was never connected for this side, so the task
                // fails before touching the service.
                throw new InstrumentNotReadException();
            }

            IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();

            // Updates the shared instrument and does not keep the version on the task.
            instrument.FirmwareVersionInfo = programmingService.GetInstrumentFirmwareVersion(
                instrument.HiaAudiologyInstrumentHandle);
        }
    }
}
