using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Engineering;
using InspireStringEnums;
using System.Diagnostics;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Framework.Logging;
using log4net;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(CommunicationAgent));

        static private IProgrammerDetector _programmerDetector = ProgrammerDetectorFactory.Create();

        private string recoveryProgrammerHandle { get; set; }

        #region Events

        public class InstrumentAttachedEventArgs : EventArgs
        {
            public IAudiologyInstrument AttachedInstrument { get; internal set; }
            public Side ToSide { get; internal set; }
        };

        #endregion Events

        #region Write Tasking

        #region Write Active Memory Transaction

        #region Start called from Inspire app
        /// <summary>
        /// Starts an asynchronous operation to execute a write transaction.
        /// </summary>
        /// <param name="writeTransaction">An instance of an IInstrumentWriteTransaction that hold the write instructions and the data to be written.</param>
        /// <param name="userCallback">User-defined call back procedure to be called when the write transaction is completed.</param>
        /// <param name="stateObject">App user defined state information that is maintained for the application with the returned IAsyncResult.</param>
        /// <returns>A task instance which stores the state of the async call. EndWriteActiveMemoryTransaction MUST be called with this task instance
        /// as the parameter prior to releasing the IAsyncResult from managed memory.</returns>
        #endregion
        protected IAsyncResult BeginWriteActiveMemoryTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            // This overload tags the write as Consumer-initiated; calledExternally only decides
            // whether the communications service must be running.
            return BeginWriteActiveMemoryTransaction(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }

        /// <summary>
        /// The main-thread preprocessing runs before the task is queued or executed, so the worker
        /// thread never sees a task whose setup is unfinished.
        /// </summary>
        protected IAsyncResult BeginWriteActiveMemoryTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            // test preconditions
            TestPreconditions(calledExternally);

            // create the task object
            Task task = new TaskWriteActiveMemoryTransaction(userCallback, stateObject, this, writeTransaction, initiator);
            ((TaskWriteActiveMemoryTransaction)task).PreProcessOnMainThread(); // this main thread work must be complete prior to thread execution.

            // Run the task, either Asynchronously or Synchronously.
            if (IsMultiThreaded)
            {
                // When multi-threaded the task is only queued here; completion and any exception
                // are collected later by EndWriteActiveMemoryTransaction.
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                // Single-threaded agents run the task to completion on the calling thread, so the
                // End call finds it already finished.
                task.Execute();
            }

            // return the task to the caller Synchronously or put in a callback queue if Asynchronous
            return task;
        }

        ///<Summary>
        /// Ends an asynchronous operation to execute an IInstrumentWriteTransaction defined for a particular Communication Agent. Blocks if the operation is not complete.
        ///</Summary>
        public void EndWriteActiveMemoryTransaction(IAsyncResult ar)
        {
            // With no argument the service check follows IsMultiThreaded, so a single-threaded
            // agent can end a task without the service running.
            TestPreconditions();

            // Only a result returned by BeginWriteActiveMemoryTransaction passes this cast;
            // results from other Begin calls are rejected with ArgumentException.
            TaskWriteActiveMemoryTransaction task = ar as TaskWriteActiveMemoryTransaction;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskWriteActiveMemoryTransaction");
            }

            if (IsMultiThreaded)
            {
                // Blocks until the worker thread signals completion; single-threaded tasks have
                // already finished by the time Begin returned.
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                // Rethrows a newly built copy of the worker's exception on the caller's thread
                // instead of the original object.
                task.ThrowException();
            }
        }

        #endregion Write Active Memory Transaction

        #endregion Write Tasking Calls

        #region Read Tasking Calls

        #region Brand Methods

        #region Start called from Inspire App, FittingsMan
        /// <summary>
        /// Begins the process of discovering the audiology and engineering instrument setting on an instrument. The instrument memory is read
        /// determine the instrument type and classes to allow subsequent Read and Write instrument operations using those classes.
        /// </summary>
        /// <param name="side">The instrument side to be set. Both, left or right, may be specified for a binaural instrument.</param>
        /// <param name="audiologyIdentityMda">The IMDA structure if the instrument has been previously discovered and this is "brand by proxy" or null if this is the first branding operation.</param>
        /// <param name="fittingMda">The FMDA structure if the instrument has been previously discovered and this is "brand by proxy" or null if this is the first branding operation.</param>
        /// <param name="userCallback">User-defined call back procedure to be called when the request is completed.</param>
        /// <param name="stateObject">App user defined state information that is maintained for the application with the returned IAsyncResult.</param>
        /// <returns>A task instance which stores the state of the async call. EndBrand MUST be called with this task instance as the parameter
        /// prior to releasing the IAsyncResult from managed memory.</returns>
        /// 
        /// MethodMembers:Inspire:Task:Brand
        /// <seealso cref="BrandMethods"/>
        #endregion
        public IAsyncResult BeginBrand(Side side, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda, bool MdasOnly, IEngineeringIdentityMda engineeringIdentityMda, AsyncCallback userCallback, object stateObject)
        {
            // The public entry point always demands a running communications service, because
            // calledExternally is passed as true.
            return BeginBrand(side, audiologyIdentityMda, fittingMda, MdasOnly, engineeringIdentityMda, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        protected IAsyncResult BeginBrand(Side side, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda, bool MdasOnly, IEngineeringIdentityMda engineeringIdentityMda, AsyncCallback userCallback, object stateObject, bool calledExternaly)
        {
            // Internal callers choose whether the service must be running, while the initiator
            // stays Consumer.
            return BeginBrand(side, audiologyIdentityMda, fittingMda, MdasOnly, engineeringIdentityMda, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternaly);
        }

        #region Start called by Calibration Window
        /// <summary>
        /// Begins the process of discovering the audiology and engineering instrument setting on an instrument. The instrument memory is read
        /// determine the instrument type and classes to allow subsequent Read and Write instrument operations using those classes.
        /// </summary>
        /// <param name="side">The instrument side to be set. Both, left or right, may be specified for a binaural instrument.</param>
        /// <param name="audiologyIdentityMda">The IMDA structure if the instrument has been previously discovered and this is "brand by proxy" or null if this is the first branding operation.</param>
        /// <param name="fittingMda">The FMDA structure if the instrument has been previously discovered and this is "brand by proxy" or null if this is the first branding operation.</param>
        /// <param name="userCallback">User-defined call back procedure to be called when the request is completed.</param>
        /// <param name="stateObject">App user defined state information that is maintained for the application with the returned IAsyncResult.</param>
        /// <param name="initiator">The initiator for why the Brand was called.</param>
        /// <param name="calledExternally">Whether this was called externally</param>
        /// <returns>A task instance which stores the state of the async call. EndBrand MUST be called with this task instance as the parameter
        /// prior to releasing the IAsyncResult from managed memory.</returns>
        /// 
        /// MethodMembers:Inspire:Task:Brand
        /// <seealso cref="BrandMethods"/>
        #endregion
        protected IAsyncResult BeginBrand(Side side, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda,
            bool MdasOnly, IEngineeringIdentityMda engineeringIdentityMda, AsyncCallback userCallback,
            object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            // Unlike the write and GATT paths, branding has no main-thread preprocessing step
            // before it is queued.
            TestPreconditions(calledExternally);

            // Create the task object
            Task task = new TaskBrand(userCallback, stateObject, this, side, initiator, audiologyIdentityMda, fittingMda, MdasOnly, engineeringIdentityMda);

            // Run the task, either Asynchronously or Synchronously.
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            // return the task to the caller Synchronously or put in a callback queue if Asynchronous
            return task;
        }

        #region End called from Inspire App, FittingsMan Projects

        /// <summary>
        /// Ends an asynchronous operation to discover the audiology and engineering instrument setting on an instrument. Blocks if the operation is not complete.
        /// </summary>
        public IAudiologyInstrument EndBrand(IAsyncResult ar)
        {
            TestPreconditions();

            TaskBrand task = ar as TaskBrand;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskBrand");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            // The result is read from the instrument table for the task's side, so it reflects
            // whatever the brand task stored there; a Side missing from the table fails at this
            // lookup.
            return _instruments[task.Side].AudiologyInstrument;
        }

        #endregion End called from Inspire

        #endregion Brand Methods

        #endregion Read Tasking Calls

        #region GATT Methods




        #region Update Volume Control Level (external methods called by consumer application, Inspire)

        /// <summary>
        /// Updates the GATT server on a hearing aid with a new volume control level. The call is synchronous and blocks until the operation is complete.
        /// </summary>
        /// <param name="side">The instrument side to refresh.</param>
        /// <param name="level">New level to set.</param>
        /// 
        /// MethodMembers:Inspire:Task:UpdateVolumeControlLevel
        /// <seealso cref="GATTMethods"/>
        public void GATTUpdateVolumeControlLevel(int level, Side side)
        {
            // Begin followed at once by End makes this call synchronous: in multi-threaded mode
            // End blocks until the worker has finished.
            TestPreconditions();

            // No callback or state object is needed because the caller waits for the result
            // directly.
            IAsyncResult result = BeginGATTUpdateVolumeControlLevel(level, side, null, null);
            EndGATTUpdateVolumeControlLevel(result);
        }

        /// <summary>
        /// Begins the process of setting of the GATT volume control level. The call is asynchronous. To complete the operation an application must call
        /// EndGATTUpdateVolumeControlLevel().See the help topic on events and delegates.
        /// </summary>
        /// 
        /// MethodMembers:Inspire:Task:UpdateVolumeControlLevel
        /// <seealso cref="GATTMethods"/>
        public IAsyncResult BeginGATTUpdateVolumeControlLevel(int level, Side side, AsyncCallback userCallback, object stateObject)
        {
            // Public callers always require a running communications service.
            return BeginGATTUpdateVolumeControlLevel(level, side, userCallback, stateObject, true);
        }

        protected IAsyncResult BeginGATTUpdateVolumeControlLevel(int level, Side side, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            // test preconditions
            this.TestPreconditions(calledExternally);

            // create the task object
            Task task = new TaskRefreshGATTVolumeControl(userCallback, stateObject, this, level, side);
            ((TaskRefreshGATTVolumeControl)task).PreProcessOnMainThread(); // this main thread work must be complete prior to thread execution.

            // Run the task, either Asynchronously or Synchronously.
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            // return the task to the caller Synchronously or put in a callback queue if Asynchronous
            return task;

        }

        /// <summary>
        /// automatically called
        /// </summary>
        public void EndGATTUpdateVolumeControlLevel(IAsyncResult result)
        {
            TestPreconditions();

            // Only a TaskRefreshGATTVolumeControl from the matching Begin call is accepted.
            TaskRefreshGATTVolumeControl task = result as TaskRefreshGATTVolumeControl;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGATTUpdateVolumeControlLevel");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }
        #endregion Update Volume Control Level


        #region Update MemoryEnable

        /// <summary>
        /// Updates the GATT server on a hearing aid with the MemoryEnable settings. The call is synchronous and blocks until the operation is complete.
        /// </summary>
        /// <param name="enable">New enable state to set.</param>
        /// <param name="memoryIndex">Memory index to update.</param>
        /// <param name="side">The instrument side to refresh.</param>
        /// 
        /// MethodMembers:Inspire:Task:UpdateMemoryEnable
        /// <seealso cref="GATTMethods"/>
        public void GATTUpdateMemoryEnable(bool enable, int memoryIndex, Side side)
        {
            // Same Begin/End pairing as the volume call, so this blocks until the memory-enable
            // update has finished.
            TestPreconditions();

            IAsyncResult result = BeginGATTUpdateMemoryEnable(enable, memoryIndex, side, null, null);
            EndGATTUpdateMemoryEnable(result);
        }

        /// <summary>
        /// Begins the process of setting of the GATT memory enable state. The call is asynchronous. To complete the operation an application must call
        /// EndGATTUpdateMemoryEnable().See the help topic on events and delegates.
        /// </summary>
        /// 
        /// MethodMembers:Inspire:Task:UpdateMemoryEnable
        /// <seealso cref="GATTMethods"/>
        public IAsyncResult BeginGATTUpdateMemoryEnable(bool enable, int memoryIndex, Side side, AsyncCallback userCallback, object stateObject)
        {
            return BeginGATTUpdateMemoryEnable(enable, memoryIndex, side, userCallback, stateObject, true);
        }

        protected IAsyncResult BeginGATTUpdateMemoryEnable(bool enable, int memoryIndex, Side side, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            // test preconditions
            this.TestPreconditions(calledExternally);

            // create the task object
            Task task = new TaskRefreshGATTMemoryEnable(userCallback, stateObject, this, enable, memoryIndex, side);
            ((TaskRefreshGATTMemoryEnable)task).PreProcessOnMainThread(); // this main thread work must be complete prior to thread execution.

            // Run the task, either Asynchronously or Synchronously.
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            // return the task to the caller Synchronously or put in a callback queue if Asynchronous
            return task;
        }

        /// <summary>
        /// automatically called
        /// </summary>
        public void EndGATTUpdateMemoryEnable(IAsyncResult result)
        {
            TestPreconditions();

            // Only a TaskRefreshGATTMemoryEnable from the matching Begin call is accepted.
            TaskRefreshGATTMemoryEnable task = result as TaskRefreshGATTMemoryEnable;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGATTUpdateMemoryEnable");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }
        #endregion Update MemoryEnable



        #endregion GATT Methods

        /// <summary>
        /// This method calls a programming service to write a transaction to an instrument. 
        /// </summary>
        /// <param name="transactionInstructions">The instructions needed to perform the write operation.</param>
        /// <returns>Hia Instrument write transaction</returns>
        public IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(WriteTransactionInstructions transactionInstructions)
        {

            // The lookup is keyed by the side named in the instructions, so that side must already
            // be present in the instrument table.
            IFirmwareDefinitionSupport firmwareDefinitionSupport = _instruments[transactionInstructions.Side].FirmwareDefinitionSupport;
            IInstrumentWriteTransaction instrumentTransaction = null;
            IAudiologyInstrumentHandle audiologyInstrumentHandle = _instruments[transactionInstructions.Side].HiaAudiologyInstrumentHandle;
            try
            {
                // When the side has no firmware definition support this returns null instead of
                // throwing, so callers must handle a null transaction.
                if (firmwareDefinitionSupport != null)
                    instrumentTransaction = firmwareDefinitionSupport.CaptureInstrumentWriteTransaction(audiologyInstrumentHandle, transactionInstructions);
            }
            catch (InvalidOperationException ex)
            {
                // Rethrowing the caught exception variable resets its stack trace to this line.
                throw ex;
            }


            return instrumentTransaction;
        }

        public void ProcessFailedTransaction(IInstrumentWriteTransaction writeTransaction)
        {
            // Restoring state is skipped completely when no initialized programming service is
            // available.
            IProgrammingService programmingService = this.GetInitializedProgrammingService();

            if (programmingService != null)
            {
                Side side = writeTransaction.Instructions.Side;
                IAudiologyInstrumentHandle audiologyInstrumentHandle = _instruments[side].HiaAudiologyInstrumentHandle;

                // Without firmware definition support there is nothing to restore for that side,
                // so the failed transaction is ignored.
                if (_instruments[side].FirmwareDefinitionSupport != null)
                {
                    _instruments[side].FirmwareDefinitionSupport.RestoreInstrumentStateGivenFailedTransaction(audiologyInstrumentHandle, writeTransaction);
                }
            }
        }

        private void ProcessFailedTransactionCallback(IAsyncResult ar)
        {
            // Only a TaskWriteTransaction can carry the failed transaction that has to be rolled
            // back.
            TaskWriteTransaction task = ar as TaskWriteTransaction;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskWriteTransaction");
            }
            this.ProcessFailedTransaction(task.Transaction);
        }

        /// <summary>
        /// Static so this check can run without an agent instance; it throws rather than returning
        /// false.
        /// </summary>
        protected internal static void TestServicePreconditions()
        {
            // check to ensure that the CommunicationMaster PCL service is running.
            if (!CommunicationsService.IsRunning)
            {
                throw new InvalidOperationException("The communications service is not running. You must call CommunicationsService.StartupCommunications() prior to this call.");
            }
        }

        protected internal void TestPreconditions()
        {
            // The service is required only when the agent is multi-threaded.
            TestPreconditions(IsMultiThreaded);
        }

        /// <summary>
        /// The disposed check always runs first; the service check runs only when
        /// comServiceRequired is true.
        /// </summary>
        protected internal void TestPreconditions(bool comServiceRequired)
        {
            // check to see if this agent is already disposed.
            if (_isDisposed)
            {
                // The programmer handle is included in the message to show which agent was used
                // after disposal.
                throw new ObjectDisposedException(GetType().Name, "Agent is disposed. " + "ProgrammerHandle: \"" + ProgrammerHandle + "\"");
            }

            if (comServiceRequired)
            {
                TestServicePreconditions();
            }
        }

        protected internal void TestMultiThreadedImplementation()
        {
            if (!IsMultiThreaded)
            {
                throw new InvalidOperationException("Method cannot be executed because CommunicationAgent was not created in multi-threaded state..");
            }
        }

        protected internal static IProgrammerDetector GetProgrammerDetector()
        {
            return _programmerDetector;
        }

        /// <summary>
        /// Returns null, not the input, when the handle has no "HIPRO"; a null or empty input also
        /// yields null. Example: "HIPRO-1" becomes "TurboHiPro-1".
        /// </summary>
        public static string CovertHiProProgrammerHandle(string programmerHandle)
        {
            string PLMProgrammerHandle = null;
            if (!string.IsNullOrEmpty(programmerHandle) && programmerHandle.Contains("HIPRO"))
            {
                PLMProgrammerHandle = programmerHandle.Replace("HIPRO", "TurboHiPro");
            }

            return PLMProgrammerHandle;
        }

        /// <summary>
        /// The reverse conversion returns the input unchanged when it has no "TurboHiPro", so null
        /// stays null. Example: "TurboHiPro-1" becomes "HIPRO-1".
        /// </summary>
        public static string CovertTurboHiProProgrammerHandle(string turboProgrammerHandle)
        {
            string standardProgrammerHandle = turboProgrammerHandle;
            if (!string.IsNullOrEmpty(turboProgrammerHandle) &&
                turboProgrammerHandle.Contains("TurboHiPro"))
            {
                standardProgrammerHandle = turboProgrammerHandle.Replace("TurboHiPro", "HIPRO");
            }

            return standardProgrammerHandle;
        }

        #region functional methods

        /// <summary>
        /// This method retrieves the Receiver Physical ID for the requested side.  It will return Unknown if
        /// the IDType is not Resistive.  This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        ///     return the contained data
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        /// <returns>A receiver ID value containing the elemental resistances, order or resistances, and ID Value.</returns>
        public ReceiverIDResults GetResistiveIDResults(Side side, ReceiverIDCatalog ridCatalog, bool ignoreReadyCheck)
        {
            // These blocking helpers pass IsMultiThreaded explicitly, which gives the same check
            // as the parameterless TestPreconditions.
            TestPreconditions(IsMultiThreaded);

            ReceiverIDResults receiverData = null;

            TaskGetReceiverID task = new TaskGetReceiverID(null, null, this, side, ridCatalog, ignoreReadyCheck);

            bool startSucceeded = true;

            if (IsMultiThreaded)
            {
                // AddTask can refuse the task; in that case nothing is awaited and null is
                // returned without any exception.
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWritesJunk;
                // The abort flag from a direct Execute is discarded because nothing here acts on
                // it.
                task.Execute(out abortWritesJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }

                // Results are read only after the task has finished and any exception has been
                // rethrown.
                receiverData = task.ReceiverDataResults;
            }

            return (receiverData);
        }

        /// <summary>
        /// This method will check to see if the Receiver ID Process needs to be restarted.  It will initialize
        /// the data and prepare the Receivers for the addition of a new Receiver.  
        /// 
        /// This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        public void StartReceiverIDProcess(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            TaskStartReceiverID task = new TaskStartReceiverID(null, null, this, side);

            // Stays true on the single-threaded path, where Execute runs directly and cannot be
            // refused.
            bool startSucceeded = true;

            if (IsMultiThreaded)
            {
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWriteJunk;
                task.Execute(out abortWriteJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }
            }
        }

        /// <summary>
        /// This method checks to see if which type of Receiver ID is configured on the Hearing Aid.  It can return
        /// either NoReceiver, Resistive1k, Resistive10k, or Unknown.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        /// <returns>ReceiverIDType.  NoReceiver, Resistive1K, Resistive10K, RFID, or Unknown possible</returns>
        public ReceiverIDType GetReceieverIDType(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            // Unknown is also returned when the executive refuses to queue the task.
            ReceiverIDType receiverIDType = ReceiverIDType.Unknown;

            TaskGetReceiverIDType task = new TaskGetReceiverIDType(null, null, this, side);

            bool startSucceeded = true;

            if (IsMultiThreaded)
            {
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWritesJunk;
                task.Execute(out abortWritesJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }

                receiverIDType = task.ReceiverIDType;
            }

            return (receiverIDType);
        }

        public bool DoVoiceIndicatorsRequireUpdate(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            TaskCheckForVoiceIndicatorMismatch task = new TaskCheckForVoiceIndicatorMismatch(null, null, this, side);

            bool startSucceeded = true;
            // False is also returned when the task could not be queued, just as when no update is
            // needed.
            bool doVoiceIndidcatorsRequireUpdate = false;

            if (IsMultiThreaded)
            {
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWritesJunk;
                task.Execute(out abortWritesJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }

                doVoiceIndidcatorsRequireUpdate = task.DoVoiceIndicatorsRequireUpdate;
            }

            return (doVoiceIndidcatorsRequireUpdate);
        }

        #region GATT Utilities

        #region BLE Pairing Mode

        /// <summary>
        /// Enters BLE Pairing mode.  When in this mode the Hearing Aid will advertise as BLE Pairing Mode so that
        /// a BLE Remote can be orientation paired with the Hearing Aids.  This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     <list type="bullet"> Call the task</list>
        ///     <list type="bullet"> wait for it to complete</list>
        ///     <list type="bullet"> check exceptions and throw as required</list>
        /// </summary>
        /// <param name="side">The specific side to sent the BLE Pairing Mode Command.</param>
        public void EnterBLEPairingMode(Side side, int durationInMilliseconds)
        {
            TestPreconditions(IsMultiThreaded);

            // Pairing mode is entered and exited by the same task type; the duration decides
            // which.
            TaskEnterBLEPairingMode task = new TaskEnterBLEPairingMode(null, null, this, side, durationInMilliseconds);

            bool startSucceeded = true;

            if (IsMultiThreaded)
            {
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWritesJunk;
                task.Execute(out abortWritesJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }
            }
        }

        /// <summary>
        /// Exits BLE Pairing Mode
        /// </summary>
        /// <param name="side">The specific side to sent the BLE Pairing Mode Command.</param>
        public void ExitBLEPairingMode(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            // A duration of zero is what makes this task an exit from pairing mode rather than an
            // entry.
            TaskEnterBLEPairingMode task = new TaskEnterBLEPairingMode(null, null, this, side, 0);

            bool startSucceeded = true;

            if (IsMultiThreaded)
            {
                startSucceeded = TaskExecutive.Instance.AddTask(task);      // start the task

                if (startSucceeded)
                {
                    task.WaitOne();
                }// wait for it to complete
            }
            else
            {
                bool abortWritesJunk;
                task.Execute(out abortWritesJunk);
            }

            if (startSucceeded)
            {
                // check for exceptions and throw if needed
                if (task.Exception != null)
                {
                    task.ThrowException();
                }
            }
        }
        #endregion
        #endregion

        #endregion

        #region Programmer in Recovery
        /// <summary>
        /// Test if a programmer is currenly in recovery mode.
        /// </summary>
        /// <param name="programmerHandle"></param>
        /// <returns></returns>
        public bool IsProgrammerInRecovery(string programmerHandle)
        {
            // Only one programmer handle is tracked at a time; setting a new handle replaces the
            // old one.
            return (recoveryProgrammerHandle == programmerHandle);
        }

        public void SetProgrammerInRecovery(string programmerHandle)
        {
            this.recoveryProgrammerHandle = programmerHandle;
        }

        public void ClearProgrammerInRecovery(string programmerHandle)
        {
            // Clearing only affects the handle that is currently recorded, so a stale clear for
            // another programmer leaves recovery set.
            if (programmerHandle == recoveryProgrammerHandle)
            {
                // Reset to an empty string rather than null, so a null handle will not match after
                // clearing.
                this.recoveryProgrammerHandle = String.Empty;
            }
        }
        #endregion Programmer in Recovery
    }
}
