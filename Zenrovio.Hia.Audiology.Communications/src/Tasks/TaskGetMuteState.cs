using System.Reflection;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    class TaskGetMuteState : CommunicationAgent.Task
    {
	    /// <summary>
	    /// Stays false until the body has run.
	    /// </summary>
	    private bool _muteState;
	    private bool _currentStateFlag;

        public TaskGetMuteState(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent ,
            Side side,
            bool currentStateFlag)
            : base(userCallback, stateObject , commAgent , side )
        {
			_muteState = false;
			_currentStateFlag = currentStateFlag;
        }

        /// <summary>
        /// Opts this read into wireless statistics gathering, unlike the other read tasks here.
        /// </summary>
        public override bool ShouldGatherWirelessStatistics => true;

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// This method reads the current state of the mute flag (maintained actively ... may be locally set without programming service query) 
        /// or reads the last state of the mute flag (maintained by programming service ... remote instrument possibly muted without HiTrain knowledge) 
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Only one side is expected; the left handle is used when both are given.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;

            // True asks for the state kept up to date locally; false asks for the last state the
            // programming service recorded, which can differ if the aid was muted elsewhere.
            if (_currentStateFlag)
            {
                _muteState = programmingService.GetMuteState(instrumentHandle);
            }
            else
            {
                _muteState = programmingService.GetLastMuteState(instrumentHandle);
            }
        }


        public bool MuteState
        {
            get { return _muteState; }
        }
    }
}
