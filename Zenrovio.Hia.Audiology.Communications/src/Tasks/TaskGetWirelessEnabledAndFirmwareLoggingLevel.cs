namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// A task to retrieve the relevant wireless firmware logging data from the instrument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetWirelessEnabledAndFirmwareLoggingLevel : CommunicationAgent.Task
    {
        /// <summary>
        /// Both fields are written together under one lock on this instance, so a reader holding
        /// the same lock sees a matching pair from a single execution.
        /// </summary>
        private bool _loggingEnabled;
        private UInt16 _firmwareLoggingLevel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskGetWirelessEnabledAndFirmwareLoggingLevel(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Gets whether wireless logging is enabled or not.
        /// </summary>
        public bool LoggingEnabled
        {
            get
            {
                // Locks on the task instance itself, the same monitor the comm thread holds while
                // writing both fields, so a reader never sees one field updated and the other
                // stale.
                lock (this)
                {
                    return _loggingEnabled;
                }
            }
        }

        /// <summary>
        /// Gets the level of logging present in the aid.
        /// </summary>
        /// <remarks>This value is a valid value if LoggingEnabled is true.</remarks>
        public UInt16 FirmwareLoggingLevel
        {
            // Until the task has executed this returns zero, which cannot be told apart from a
            // real level of zero; check LoggingEnabled and completion first.
            get
            {
                lock (this)
                {
                    return _firmwareLoggingLevel;
                }
            }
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
            get { return false; }
        }

        /// <summary>
        /// Main body of the task.
        /// </summary>
        /// <param name="programmingService">Reference to the Programming Service</param>
        /// <param name="rightInstrumentHandle">Right side instrument handle or Null</param>
        /// <param name="leftInstrumentHandle">Left side instrument handle or Null</param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            lock (this)
            {
                // Both values are read from the service inside one lock, so the pair reflects the
                // same moment as seen by the getters.
                _loggingEnabled = programmingService.IsWirelessFirmwareLoggingEnabled;

                _firmwareLoggingLevel = programmingService.WirelessFirmwareLoggingLevel;
            }
        }
    }
}
