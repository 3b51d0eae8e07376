namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using Zenrovio.Hia.Audiology.Instrument;
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskActivateRAMActive : CommunicationAgent.Task
    {
        public TaskActivateRAMActive(AsyncCallback userCallback, object stateObject, IAudiologyInstrument audiologyInstrument, CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
            AudiologyInstrument = audiologyInstrument;
        }

        // This task is used by WCS. It must be as seamless as possible.
        // WCS does not solely use wireless communication.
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
            IAudiologyInstrumentHandle deviceHandle =
                leftInstrumentHandle ?? rightInstrumentHandle;
            // Uses the fixed memory index 255 instead of a caller-supplied one, which is what
            // separates this task from TaskActivateMemory.
            programmingService.ActivateMemory(deviceHandle, AudiologyInstrument, 255);
        }

        public IAudiologyInstrument AudiologyInstrument { get; private set; }
    }
}
