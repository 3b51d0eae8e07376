namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    public class TaskClearSelfLearning : CommunicationAgent.Task
    {
        IInstrumentWriteTransaction _writeTransaction;

        public TaskClearSelfLearning(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        public override bool IsWriteTask
        {
            get { return true; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        // This need not be scheduleLocked since nothing mutating is happening to common structures.
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);
            // Only one transaction is built, from the left instrument if present, and it covers
            // Side; at least one instrument must be non-null.
            Instrument lrInstrument = leftInstrument ?? rightInstrument;
            _writeTransaction = lrInstrument.FirmwareDefinitionSupport.ClearSelfLearning(Side, lrInstrument.HiaAudiologyInstrumentHandle);
        }

        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, 
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // use whichever handle is left, if only one is available use it, otherwise prefer left instrument over right
            IAudiologyInstrumentHandle audiologyInstrumentHandle =
                leftInstrumentHandle ?? rightInstrumentHandle;

            // The lock is held only for the write, so that nothing interleaves with the replay of
            // the transaction.
            using (programmingService.CreateLock())
            {
                programmingService.WriteTransaction(audiologyInstrumentHandle, _writeTransaction);
            }
        }
    }
}
