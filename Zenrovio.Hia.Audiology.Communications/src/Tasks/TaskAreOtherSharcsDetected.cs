namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    // DO NOT MODIFY CLASS (IT IS NOT THREAD SAFE)
    public class TaskAreOtherSharcsDetected : CommunicationAgent.Task
    {
        /// <summary>
        /// Stays false until the task has run once; the lock keeps readers from seeing it while it
        /// is being written.
        /// </summary>
        private bool _otherSharcsDetected;
        private object _lock = new object();

        public TaskAreOtherSharcsDetected(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
        {
        }

        public override bool IsWriteTask
        {
            get { return false; }

        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        public bool AreOtherSharcsDetected
        {
            get
            {
                lock (_lock)
                {
                    return _otherSharcsDetected;
                }
            }
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Important to use lock here because CommunicationAgent allows multi threaded access to this method
            lock (_lock)
            {
                _otherSharcsDetected = programmingService.AreOtherSharcsDetected();
            }
        }
    }
}
