using Zenrovio.Hia.Audiology.Instrument;
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task to write an instrument write transaction but only if the checksums are not stored properly
    /// </summary>
    internal class TaskChecksumDependentWriteTransaction : TaskWriteTransaction
    {
        #region Constructor
        /// <summary>
        /// Construct a Task to write a Write Transaction
        /// </summary>
        /// <param name="userCallback">the user callback</param>
        /// <param name="stateObject">the user state object</param>
        /// <param name="commAgent">the hearing instrument agent reference</param>
        /// <param name="writeTransaction">the instrument write transaction that will be committed</param>
        /// <param name="initiator">who requested or initiated this method</param>
        public TaskChecksumDependentWriteTransaction(AsyncCallback userCallback,
                                        object stateObject,
                                        CommunicationAgent commAgent,
                                        IInstrumentWriteTransaction writeTransaction,
                                        InstrumentOperationInitiator initiator)
            : base(userCallback, stateObject, commAgent, writeTransaction, initiator)
        {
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
            // Unlike the base class, the handle is chosen by Side rather than left-first. The
            // checksum is therefore verified on the ear the transaction targets.
            IAudiologyInstrumentHandle hiaAudiologyInstrument = this.Side == Side.Right ? rightInstrumentHandle : leftInstrumentHandle;
            IAudiologyInstrument audiologyInstrument = this._commAgent.GetAudiologyInstrument(Side);

            // The write happens only when the stored checksum does not match for the transaction's
            // content types. A match means no write and no before or after write callbacks. The
            // mute decision made in the base pre-processing still applies.
            if (!programmingService.VerifyChecksum(hiaAudiologyInstrument, audiologyInstrument, _writeTransaction.Instructions.ContentTypes))
            {
                // no need to perform a lock here, this is handled further down in the stack
                base.ExecuteBodyOnCommThread(programmingService, rightInstrumentHandle, leftInstrumentHandle);
            }
        }
        #endregion
    }
}
