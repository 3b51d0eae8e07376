using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task to write an instrument write transaction to the instrument.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class TaskWriteTransaction : CommunicationAgent.Task
    {
        #region Fields

        /// <summary>
        /// The write transaction to execute
        /// </summary>
        protected IInstrumentWriteTransaction _writeTransaction;

        /// <summary>
        /// Should mute output be performed before writing to RAM.
        /// </summary>
        protected bool bMuteBeforeWrite;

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
        /// Construct a Task to write a Write Transaction
        /// </summary>
        /// <param name="userCallback">the user callback</param>
        /// <param name="stateObject">the user state object</param>
        /// <param name="commAgent">the hearing instrument agent reference</param>
        /// <param name="writeTransaction">the instrument write transaction that will be committed</param>
        /// <param name="initiator">Who initiated or requested the task</param>
        public TaskWriteTransaction(AsyncCallback userCallback,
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
            _writeTransaction = writeTransaction;
            // Defaults to no mute, so a run without pre-processing writes plainly.
            bMuteBeforeWrite = false;
        }

        /// <summary>
        /// Determines whether or not a mute should be performed before writing any values to ram.
        /// </summary>
        /// <param name="rightInstrument">the right instrument, can be null</param>
        /// <param name="leftInstrument">the left instrument, can be null</param>
        /// <remarks>
        /// NOTE: this is based upon the fact that the firmware data will be synchronized on the main thread prior to
        /// execution of the body of the task.
        /// </remarks>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            // The mute decision depends on which memory the front end is currently viewing. It is
            // taken on the main thread, after firmware data has been synchronized.
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);
            // Left is preferred when both are given. At least one instrument must be non-null, or
            // the call below throws.
            Instrument instrument = leftInstrument != null ? leftInstrument : rightInstrument;

            // return the index of the memory section that is currently being viewed on the front end
            int index = this.CommunicationAgent.GetFeatureCommandAgent(Side).CurrentMemoryIndex;
            
            // Retrieve a value of whether or not we should perform a mute before writing
            bMuteBeforeWrite = instrument.FirmwareDefinitionSupport.MuteBeforeWrite(index);
        }
        #endregion

        #region Task Method Overrides


        /// <summary>
        /// Executes the body of this task on the CommThread.
        /// </summary>
        /// <param name="programmingService">hardware programmer reference</param>
        /// <param name="rightInstrumentHandle">the right instrument</param>
        /// <param name="leftInstrumentHandle">the left instrument</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            IAudiologyInstrumentHandle hiaAudiologyInstrument = leftInstrumentHandle != null ? leftInstrumentHandle : rightInstrumentHandle;

            // The lock spans OnBeforeWrite, the write and OnAfterWrite, so no other programmer
            // call can interleave. If the write throws, OnAfterWrite is skipped and the using
            // block still releases the lock.
            using (programmingService.CreateLock())
            {
                programmingService.OnBeforeWrite(hiaAudiologyInstrument);
                if (bMuteBeforeWrite)
                {
                    programmingService.WriteTransactionWithMute(hiaAudiologyInstrument, _writeTransaction);
                }
                else
                {
                    programmingService.WriteTransaction(hiaAudiologyInstrument, _writeTransaction);
                }
                programmingService.OnAfterWrite(hiaAudiologyInstrument);
            }
        }


        #endregion
    }
}
