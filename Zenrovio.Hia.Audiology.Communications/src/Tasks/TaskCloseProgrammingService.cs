namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskCloseProgrammingService : CommunicationAgent.Task
    {
        private readonly bool _keepProgrammerOpen;
        private IProgrammingService _newProgrammingService;

        public TaskCloseProgrammingService(
            CommunicationAgent commAgent
            , AsyncCallback userCallback
            , object stateObject
            , bool keepProgrammerOpen)
            : base(userCallback, stateObject, commAgent)
        {
            _keepProgrammerOpen = keepProgrammerOpen;
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false so that closing still runs after a programmer failure, which is exactly
        /// when it is needed.
        /// </summary>
        public override bool AbortOnProgrammerFailure
        {
            get { return false; }
        }

        public override void ExecuteBodyOnCommThread()
        {
            // Make sure that all calls are done thru currentprogramming service, which points to main programming service 
            // as well as the diagnostic programming service, needed so that programmer failure is cleared inside of SCP
            IProgrammingService programmingService = CommunicationAgent.GetCurrentProgrammingService();

            if (CommunicationAgent.IsMultiThreaded)
            {
                // In multi-threaded mode the failure mode is cleared by programmer serial before
                // closing, so later tasks on that programmer are not blocked.
                var programmingSerial = ProgrammerHandleParser.ParseHandle(CommunicationAgent.ProgrammerHandle, false).SerialNumber;
                TaskExecutive.Instance.ClearProgrammerFailureMode(programmingSerial);
            }

            if (null != programmingService)
            {
                if (_keepProgrammerOpen)
                {
                    // Keeps the programmer connection open and hands back a replacement service,
                    // which callers read from NewProgrammingService.
                    _newProgrammingService = programmingService.DisposeButKeepProgrammerOpen();
                }
                else
                {
                    programmingService.Close();
                }
            }
        }

        public override void PostProcessOnMainThread()
        {
            // Cleanup runs even when no programming service existed.
            CommunicationAgent.CloseProgrammingServiceCleanup(false);
        }

        /// <summary>
        /// Null unless keepProgrammerOpen was true and a service existed to dispose.
        /// </summary>
        public IProgrammingService NewProgrammingService
        {
            get { return _newProgrammingService; }
        }
    }
}
