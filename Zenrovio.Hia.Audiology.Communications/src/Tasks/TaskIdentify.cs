namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.HardwareProgrammer;

    /// <summary>
    /// A task for identifying an instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class TaskIdentify : CommunicationAgent.Task
    {
        /// <summary>
        /// Null until ExecuteBodyOnCommThread completes without throwing.
        /// </summary>
        private IAudiologyIdentityMda _MDA;

        /// <summary>
        /// Initializes a new instance of the TaskIdentify class.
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
        /// <param name="side">
        /// Identify left, right or both sides.
        /// </param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskIdentify(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side,
            InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.Identify)
        {
            _MDA = null;
        }

        /// <summary>
        /// Gets a value indicating
        /// whether this is a write task.
        /// Always returns false for this class.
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
            get { return true; }
        }

        /// <summary>
        /// Executes the body.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            Instrument instrument = CommunicationAgent._instruments[_side];
            // An error recorded while the instrument was being detected is raised here so
            // identification never proceeds on an instrument that failed detection.
            if (instrument.ExceptionDuringDetect != null)
            {
                throw instrument.ExceptionDuringDetect;
            }

            IFittingMda fittingMDA = null;
            Version firmwareVersionInfo;

            try
            {
                // Holds the current service's lock for the identify, mute-state read and product
                // family check so no other operation interleaves with them.
                using (CommunicationAgent.GetCurrentProgrammingService().CreateLock())
                {
                    IAudiologyIdentityMda audiologyMda = CommunicationAgent.GetInitializedProgrammingService().Identify(
                        instrument.HiaAudiologyInstrumentHandle,
                        out fittingMDA,
                        out firmwareVersionInfo,
                        CommunicationAgent.FirmwareDefinitionTypeToUse);
                    // The identity and mute state are stored on the instrument before the product
                    // family check, so a rejected family still leaves them set when the exception
                    // is thrown.
                    instrument.AudiologyIdentity = audiologyMda;
                    instrument.InitialMuteState =
                        CommunicationAgent.GetInitializedProgrammingService().GetLastMuteState(instrument.HiaAudiologyInstrumentHandle);

                    if (audiologyMda != null)
                    {
                        // The cast assumes every non-null identity implements
                        // IAudiologyIdentityMdaV1; any other implementation throws
                        // InvalidCastException here.
                        int productFamilyId = ((IAudiologyIdentityMdaV1)audiologyMda).ProductFamilyId;
                        foreach (NoLongerSupportedProductFamilyIDs noLongerSupportedProductFamilyId in Enum.GetValues(typeof(NoLongerSupportedProductFamilyIDs)))
                        {
                            if (productFamilyId == (int)noLongerSupportedProductFamilyId)
                            {
                                throw new UnrecognizedCircuitException("This is a ProductFamilyID that we no longer support.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only programmer failures mark the side as not connected; other exceptions leave
                // the connection status unchanged. A task for both sides changes neither status.
                if (ex is Zenrovio.Hia.Audiology.Communications.ProgrammerException)
                {
                    Instrument leftInstrument = CommunicationAgent._instruments[Side.Left];
                    Instrument rightInstrument = CommunicationAgent._instruments[Side.Right];

                    if (Side.Right == Side)
                    {
                        rightInstrument.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                    }
                    else if (Side.Left == Side)
                    {
                        leftInstrument.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                    }
                }

                // Re-throw.
                throw;
            }

            instrument.FittingMda = fittingMDA;
            instrument.FirmwareVersionInfo = firmwareVersionInfo;
            // The firmware configuration is read only once per instrument and kept across later
            // identifies.
            if (instrument.FirmwareConfig == null)
            {
                instrument.FirmwareConfig =
                    CommunicationAgent.GetInitializedProgrammingService().GetFirmwareConfiguration(instrument.HiaAudiologyInstrumentHandle);
            }

            // Taken from the instrument rather than the local variable, so MDA matches the
            // identity stored there.
            this._MDA = instrument.AudiologyIdentity;
        }

        /// <summary>
        /// Gets MDA.
        /// </summary>
        public IAudiologyIdentityMda MDA
        {
            get { return _MDA; }
        }
    }
}
