using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    /// Enables/Disables the datalogging feature in EEPROM. See also TaskConfigureAidTelemetry
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskEnableDataLogInEEPROM : CommunicationAgent.Task {
        /// <summary>
        /// Converted to 1 or 0 for the firmware setting.
        /// </summary>
        private bool _dataLogOn;
        private IInstrumentWriteTransaction _writeTransaction;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="dataLogOn">Yes/No flag</param>
        public TaskEnableDataLogInEEPROM(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side, bool dataLogOn)
            : base(userCallback, stateObject, commAgent, side) {
            _dataLogOn = dataLogOn;
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>
        ///     This is for communication diagnostic purpose only. A diag tracking system would need to
        ///     know
        /// </remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        /// <summary>
        ///     PreProcessOnMainThread - Do pre-processing work that must be done on the same thread as the
        ///     programming jig.
        /// </summary>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument) {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);

            var instrument = leftInstrument ?? rightInstrument;

            // The firmware call takes a double, so the flag becomes 1 for on and 0 for off.
            double enableDataLog = _dataLogOn ? 1 : 0;
            // The firmware support reports which content types it changed, and only those are
            // captured for writing.
            InstrumentContentTypes contentTypeMask =
                instrument.FirmwareDefinitionSupport.EnableDataLogInEEPROM(enableDataLog);

            // capture write transactions
            var wTOptions =
                new WriteTransactionInstructions(Side, contentTypeMask, InstrumentWriteOptions.VolatileAndNonVolatile);
            // Must run after EnableDataLogInEEPROM so the capture holds the new setting.
            _writeTransaction =
                instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                    instrument.HiaAudiologyInstrumentHandle, wTOptions);
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;

            // Written to both volatile and non-volatile memory as captured above.
            programmingService.WriteTransaction(instrumentHandle, _writeTransaction);
        }
    }

    /// <summary>
    /// Enables/Disables the datalogging feature in RAM. See also TaskConfigureAidTelemetry
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskEnableDataLogInRAM : CommunicationAgent.Task {
        private bool _dataLogOn;
        /// <summary>
        /// Stays null for firmware S1, where the RAM state is not changed; that null is still
        /// passed on the comm thread.
        /// </summary>
        private IInstrumentWriteTransaction _writeTransaction;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="dataLogOn">Yes/No flag</param>
        public TaskEnableDataLogInRAM(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side, bool dataLogOn)
            : base(userCallback, stateObject, commAgent, side) {
            _dataLogOn = dataLogOn;
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        /// <summary>
        ///     PreProcessOnMainThread - Do pre-processing work that must be done on the same thread as the
        ///     programming jig.
        /// </summary>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument) {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);

            var instrument = leftInstrument ?? rightInstrument;

            // do not change dataLog status in RAM for Firmware S1
            if (instrument.AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.S1) {
                // 1 for on and 0 for off, the double the firmware call expects.
                double enableDataLog = _dataLogOn ? 1 : 0;
                instrument.FirmwareDefinitionSupport.EnableDataLogInRAM(enableDataLog);

                // capture write transactions
                var wTOptions = new WriteTransactionInstructions(Side, InstrumentContentTypes.GlobalParameters,
                    InstrumentWriteOptions.Volatile);
                // Only GlobalParameters are captured and only to volatile memory, so the setting
                // does not survive a restart of the aid.
                _writeTransaction =
                    instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                        instrument.HiaAudiologyInstrumentHandle, wTOptions);
            }
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            // The on/off flag is passed along with the transaction, which may be null for S1.
            programmingService.EnableDataLogInRAM(_dataLogOn, instrumentHandle, _writeTransaction);
        }
    }
}
