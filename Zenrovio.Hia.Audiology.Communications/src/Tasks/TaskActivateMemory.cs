namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskActivateMemory : CommunicationAgent.Task
    {
        public TaskActivateMemory(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, IAudiologyInstrument audiologyInstrument, Side side, int memoryIndex)
            : base(userCallback, stateObject, commAgent, side)
        {
            // The index is passed through unchanged to ActivateMemory; no range check is made
            // here.
            this.MemoryIndex = memoryIndex;
            this.AudiologyInstrument = audiologyInstrument;
        }

        //This task is used by WCS. It must be as seamless as possible.
        //WCS does not solely use wireless communication.
        public override bool ShouldGatherWirelessStatistics
        {
            get { return true; }
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // When both handles are present the left one is used; the call is issued once, through
            // that single handle.
            IAudiologyInstrumentHandle deviceHandle =
                leftInstrumentHandle ?? rightInstrumentHandle;
            programmingService.ActivateMemory(deviceHandle, this.AudiologyInstrument, this.MemoryIndex);
        }

        public int MemoryIndex { get; private set; }

        public IAudiologyInstrument AudiologyInstrument { get; private set; }
    }
}
