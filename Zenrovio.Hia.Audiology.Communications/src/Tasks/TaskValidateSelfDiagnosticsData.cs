using System;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;


namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task that validates the consistency between updated instrument configurations and the self-diagnostics data
    /// stored on the instruments.
    /// </summary>
    public class TaskValidateSelfDiagnosticsData : CommunicationAgent.Task
    {
        #region Constructor

        /// <summary>
        /// Construct a task to validate configuration consistency
        /// </summary>
        /// <param name="userCallback">the user callback</param>
        /// <param name="stateObject">the user state</param>
        /// <param name="commAgent">the hearing instrument agent reference</param>
        /// <param name="side">the instrument side to process</param>
        public TaskValidateSelfDiagnosticsData(AsyncCallback userCallback,
                                                object stateObject,
                                                CommunicationAgent commAgent,
                                                Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        #endregion

        #region Task Method Overrides

        /// <summary>
        /// True if this task wishes to be regarded as a write task. In the context, a write task
        /// indicates that the new instrument configuration should be parsed and applied to the HardwareProgrammer 
        /// configuration prior to executing the body of this task.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                // Not a write task, so no new configuration is applied before the check runs. The
                // check only reads what is stored on the instrument.
                return false;
            }
        }

        /// <summary>
        /// True if this task should be cancelled if it is a write task and a failure occurs on either instrument.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Executes the body of this task on the HIA CommThread.
        /// </summary>
        /// <param name="programmingService">hardware programmer reference</param>
        /// <param name="rightInstrumentHandle">the right instrument handler</param>
        /// <param name="leftInstrumentHandle">the left instrument handler</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                     IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // The left handle wins when both are given. The Side passed with it tells the service
            // which ear is being checked.
            IAudiologyInstrumentHandle audiologyInstrument = leftInstrumentHandle != null ? leftInstrumentHandle : rightInstrumentHandle;
            programmingService.ValidateSelfCheckIsConsistent(this.Side, audiologyInstrument);
        }
        
        #endregion
    }
}
