namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    // DO NOT MODIFY CLASS (IT IS NOT THREAD SAFE)
    internal class TaskBLECheckAndFixInvalidPairingData : CommunicationAgent.Task
    {
        private object _lock = new object();

        public TaskBLECheckAndFixInvalidPairingData(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side) : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask
        {
            get { return true; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        public override void ExecuteBodyOnCommThread()
        {
            // Must be [sort of] thread safe. Thread collision is prevented by the business logic, but as a failsafe
            // only allow one thread at a time to do this.
            lock (_lock)
            {
                // Pairing data is checked and repaired for one instrument at a time, so Both is
                // rejected.
                if (Side == Side.Binaural)
                {
                    throw new ArgumentException("Invalid side argument for TaskBLECheckAndFixInvalidPairingData.");
                }

                Instrument instrument = CommunicationAgent._instruments[Side];
                IAudiologyInstrumentHandle instrumentHandle = instrument.HiaAudiologyInstrumentHandle;

                IAudiologyInstrument audiologyInstrument = instrument.AudiologyInstrument;
                IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();
                programmingService.CheckAndFixInvalidBLEPairingData(instrumentHandle, audiologyInstrument);
            }
        }
    }
}
