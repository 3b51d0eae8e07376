namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Xml;
    using Zenrovio.Hia.Audiology.Communications;

    /// <summary>
    /// Task to retrieve Channel data from the programming channel.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetWirelessProgrammerChannelData : CommunicationAgent.Task
    {
        /// <summary>
        /// Starts as an empty document so the lock below always has a non-null target and callers
        /// that read before execution get an empty document rather than null.
        /// </summary>
        private XmlDocument _programmerChannelData = new XmlDocument();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion</param>
        /// <param name="stateObject">User supplied state object</param>
        /// <param name="commAgent">Communication Agent</param>
        public TaskGetWirelessProgrammerChannelData(
            AsyncCallback userCallback, 
            Object stateObject, 
            CommunicationAgent commAgent) : base(userCallback, stateObject, commAgent)
        {
        }

        /// <summary>
        /// Determines whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets value that determine whether we should abort on write failure.
        /// </summary>
        /// <remarks>This is always false for this class.</remarks>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, 
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // The service call runs outside the lock so a slow programmer read does not block
            // readers of the previous document.
            XmlDocument newProgrammerChannelData = programmingService.GetWirelessProgrammerChannelData();

            // The lock is taken on the current document and the field is then replaced, so later
            // readers lock the new object while a reader may still hold the old one; the lock only
            // guards the reference swap.
            lock (_programmerChannelData)
            {
                _programmerChannelData = newProgrammerChannelData;
            }
        }

        /// <summary>
        /// Getter for the channel data class object returned by the commlib.
        /// </summary>
        /// <returns>Class object containing the wireless programmer channel data</returns>
        public XmlDocument GetProgrammerChannelData()
        {
            // Returns the shared document itself, so callers that modify it change what other
            // readers see.
            lock (_programmerChannelData)
            {
                return _programmerChannelData;
            }

        }
    }
}
