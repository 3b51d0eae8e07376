namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Xml;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Task to retrieve programmer statistics from the programmer.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetWirelessProgrammerStatistics : CommunicationAgent.Task
    {
        /// <summary>
        /// Initialised to an empty document so the first lock has an object and a read before
        /// execution returns an empty document instead of null.
        /// </summary>
        private XmlDocument _programmerStats = new XmlDocument();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskGetWirelessProgrammerStatistics(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this is a write task.
        /// </summary>
        /// <value>Always returns false.</value>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if the task should abort if a communications failure is encountered.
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
            // Unlike the channel data task, the service call runs while the lock is held, so a
            // reader blocks for the whole programmer round trip.
            lock (_programmerStats)
            {
                // The field is reassigned inside a lock taken on its old value, so later readers
                // lock on the new document; the lock serialises only callers that obtained the
                // same reference.
                _programmerStats = programmingService.GetWirelessProgrammerStatistics();
            } 
        }

        /// <summary>
        /// Returns the programmer's statistics.
        /// </summary>
        /// <returns>the XML document of the statistics</returns>
        public XmlDocument GetProgrammerStatistics()
        {
            // Returns the shared document reference, not a copy.
            lock (_programmerStats)
            {
                return _programmerStats;
            }
        }
    }
}
