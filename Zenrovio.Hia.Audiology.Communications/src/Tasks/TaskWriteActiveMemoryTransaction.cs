using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task to write an instrument write transaction to the ACTIVE memory.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskWriteActiveMemoryTransaction : CommunicationAgent.Task
    {
        #region Fields

        /// <summary>
        /// The write transaction to execute
        /// </summary>
        private IInstrumentWriteTransaction _writeTransaction;

        #endregion


        #region Properties


        /// <summary>
        /// When true wireless statistics of the task will be gathered
        /// </summary>
        public override bool ShouldGatherWirelessStatistics => true;

        /// <summary>
        /// Determines if this is a write task.
        /// Write transactions are write tasks so we will always return true
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                // A write task has the new configuration applied to the programmer before the body
                // runs.
                return true;
            }
        }
        /// <summary>
        /// Since we are performing a write operation, we always should abort if the write fails
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                // When either instrument fails the write, the task is cancelled.
                return true;
            }
        }

        /// <summary>
        /// Gets the write transaction being prepared for the task.
        /// </summary>
        public IInstrumentWriteTransaction Transaction
        {
            get
            {
                return _writeTransaction;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Construct a Task to write the active memory
        /// </summary>
        /// <param name="userCallback">the user callback</param>
        /// <param name="stateObject">the user state object</param>
        /// <param name="commAgent">the hearing instrument agent reference</param>
        /// <param name="writeTransaction">the instrument write transaction that will be committed</param>
        /// <param name="initiator">Who initiated or requested the task</param>
        public TaskWriteActiveMemoryTransaction(AsyncCallback userCallback,
                                        object stateObject,
                                        CommunicationAgent commAgent,
                                        IInstrumentWriteTransaction writeTransaction,
                                        InstrumentOperationInitiator initiator)
            : base(userCallback,
                    stateObject,
                    commAgent,
                    initiator,
                    writeTransaction.Instructions.Side,
                    writeTransaction.Instructions.WriteOption == InstrumentWriteOptions.Volatile ? InstrumentOperation.WriteToVolatileOnly : InstrumentOperation.WriteToVolatileAndNonVolatile)
        {
            // The base call reads Side and the operation kind from the transaction's instructions,
            // so writeTransaction must not be null. A Volatile option maps to WriteVolatileMemory,
            // and every other option maps to WritePersistMemory.
            _writeTransaction = writeTransaction;
        }

        #endregion

        #region Task Method Overrides


        /// <summary>
        /// Executes the body of this task on the CommThread.
        /// </summary>
        /// <param name="programmingService">hardware programmer reference</param>
        /// <param name="rightInstrumentHandle">the right instrument handle</param>
        /// <param name="leftInstrumentHandle">the left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // The left handle is preferred when both are given.
            IAudiologyInstrumentHandle audiologyInstrument = leftInstrumentHandle != null ? leftInstrumentHandle : rightInstrumentHandle;

            programmingService.WriteActiveMemoryTransaction(audiologyInstrument, _writeTransaction);
        }


        #endregion
    }
}
