/*
 * Changes the product line ID stored in one instrument's audiology identity and writes it to the
 * device. On the main thread, PreProcessOnMainThread edits the identity object and captures a
 * write transaction for that content, covering volatile and non-volatile storage. The comm thread
 * later sends that captured transaction through the programming service. The transaction property
 * is the only state the two steps share, so pre-processing must run first, or the body writes
 * nothing.
 */
namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology.Instrument;

    [Obfuscation(Exclude = true)]
    // DO NOT RENAME CLASS (IT IS CALLED BY REFLECTION BY TASKEXECUTIVE.CS)
    internal class TaskChangeManufacturer : CommunicationAgent.Task
    {
        public TaskChangeManufacturer(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, int productLineID)
            : base(userCallback, stateObject, commAgent, side)
        {
            // Held until pre-processing applies it to the identity; nothing reaches the device at
            // construction.
            ProductLineID = productLineID;
        }

        public override bool IsWriteTask
        {
            get { return true; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        public override void PreProcessOnMainThread()
        {
            Instrument instrument = CommunicationAgent._instruments[Side];

            IAudiologyIdentityMda identityV0 = instrument.AudiologyIdentity;
            // The access mode is ReadOnly while ProductLineId is assigned and is switched to
            // ReadWrite only afterwards, before the transaction is captured.
            identityV0.AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;

            // The cast to the V1 interface throws InvalidCastException if the identity object does
            // not implement it, and then no transaction is captured.
            IAudiologyIdentityMdaV1 identity = (IAudiologyIdentityMdaV1)identityV0;
            identity.ProductLineId = ProductLineID;

            identityV0.AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;

            // Limits the capture to the identity content of this task's side.
            WriteTransactionInstructions writeTransactionInstructions = new WriteTransactionInstructions(Side, InstrumentContentTypes.AudiologyIdentityMda, InstrumentWriteOptions.VolatileAndNonVolatile);
            WriteTransactionAudiologyIdentityMda = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrument.HiaAudiologyInstrumentHandle, writeTransactionInstructions);
            // The invariant culture keeps the logged number free of locale-specific formatting.
            BasicLogManager.GetLogger(this.GetType()).Info("TaskChangeManufacturer: ProductLineID=" + ProductLineID.ToString(CultureInfo.InvariantCulture));
        }

        public override void ExecuteBodyOnCommThread()
        {
            Instrument instrument = CommunicationAgent._instruments[Side];

            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();

            // This is null when pre-processing did not run or the capture returned null. In that
            // case the task completes without any device write.
            if (WriteTransactionAudiologyIdentityMda != null)
            {
                programmingService.WriteTransaction(instrument.HiaAudiologyInstrumentHandle, WriteTransactionAudiologyIdentityMda);
            }
        }
        private int ProductLineID { get; set; }
        private IInstrumentWriteTransaction WriteTransactionAudiologyIdentityMda { get; set; }
    }
}
