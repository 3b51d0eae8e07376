namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using log4net;

    /// <summary>
    /// Communications agent task to read an instrument read transaction.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskReadTransaction : CommunicationAgent.Task
    {
        /// <summary>
        /// The _log.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CommunicationAgent));
        
        /// <summary>
        /// The read transaction to perform on an instrument.
        /// </summary>
        protected IInstrumentReadTransaction _readTransaction;

        /// <summary>
        /// true if we should generate read data, otherwise false.
        /// </summary>
        protected bool _generateReadData;

        /// <summary>
        /// Initializes a new instance of the TaskReadTransaction class.
        /// </summary>
        /// <param name="userCallback">
        /// User supplied callback delegate to invoke upon completion.
        /// </param>
        /// <param name="stateObject">
        /// User supplied state object.
        /// </param>
        /// <param name="commAgent">
        /// Communication Agent.
        /// </param>
        /// <param name="readTransaction">
        /// The read transaction to perform.
        /// </param>
        /// <param name="initiator">
        /// The initiator of the instrument operation.
        /// </param>
        public TaskReadTransaction(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            IInstrumentReadTransaction readTransaction,
            InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, initiator, readTransaction.Instructions.Side, InstrumentOperation.Read)
        {
            // The read transaction must not be null; the base constructor call already
            // dereferences it to get the side.
            this._readTransaction = readTransaction;

            // If we get a boolean value in the userData and it's true that's how we know we should generate read data.
            this._generateReadData = stateObject is Boolean && ((Boolean)stateObject);
        }

        /// <summary>
        /// Gets a value indicating
        /// whether we should gather wireless statistics.
        /// </summary>
        public override bool ShouldGatherWirelessStatistics
        {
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
            get { return true; } 
        }

        /// <summary>
        /// Gets the read transaction.
        /// </summary>
        public IInstrumentReadTransaction ReadTransaction
        {
            get { return this._readTransaction; }
        }

        /// <summary>
        /// The task implementation that will execute on the communications agen thread.  Applies the
        /// read transaction to the instrument.
        /// </summary>
        /// <param name="programmingService">The programming service.</param>
        /// <param name="rightInstrumentHandle">The right instrument handle if we are programming both sides, otherwise null.</param>
        /// <param name="leftInstrumentHandle">The left instrument handle if we are programming both sides, otherwise null.</param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, 
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            // One service lock covers the generation attempt and any fallback read, so no other
            // task can run between them.
            using (programmingService.CreateLock())
            {
                bool successfulRead = false;
                if (_generateReadData)
                {
                    // When generation succeeds the aid is not read at all.
                    successfulRead = programmingService.ApplyGeneratedData(instrumentHandle, this._readTransaction, true);

                    if (!successfulRead)
                    {
                        LogInfoEntry("Data Generation Failed, reading from aid.");
                    }
                }

                // Runs when generation was not requested or reported failure; a generation call
                // that throws skips this read and fails the task.
                if (!successfulRead)
                {
                    programmingService.ReadTransaction(
                        instrumentHandle, 
                        this._readTransaction, 
                        this.CommunicationAgent.ChecksumOnRead);
                }
            }           
        }

        /// <summary>
        /// The log info entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        private void LogInfoEntry(string message)
        {
            // Checked first so the message string is not built when info logging is off.
            if (_log.IsInfoEnabled) 
            {
                _log.Info("TaskReadTransaction:" + message);
            }
        }
    }
}
