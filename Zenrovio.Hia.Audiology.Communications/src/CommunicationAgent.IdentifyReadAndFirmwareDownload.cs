using log4net;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        /// <summary>
        /// This was made static because we need this threading model all over and don't want it in multiple
        /// places otherwise.
        /// 
        /// In addition, allowing 2nd requests when we are in a understandable state for that (idle) made this easier.
        /// 
        /// Now;  we do wait till processing an Open Service Request has completed to allow new service requests in.
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <param name="threadedState"></param>
        /// <returns></returns>
        static protected String[] EndDetectAllProgrammerTypes(IAsyncResult asyncResult, CommunicationAgentThreadedState threadedState)
        {
            // The Begin side may have run the task inline, so service preconditions and the wait
            // apply only when tasks go through the shared executive.
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
                TestServicePreconditions();
            // Any other IAsyncResult type is rejected, including one from a different operation's
            // Begin method.
            TaskProgrammerDetectProgrammerTypes task = asyncResult as TaskProgrammerDetectProgrammerTypes;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for EndDetectAllProgrammerTypes");
            
            // In single-threaded mode the task already ran to completion inside Begin, so waiting
            // is skipped.
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
                task.WaitOne();

            // A failure on the worker is stored on the task and rethrown here, so the caller sees
            // it at End and not on the worker thread.
            if (task.Exception != null)
                task.ThrowException();

            return task.ProgrammerHandles;
        }
        #region Async I/O

        /// <summary>
        /// Starts an asynchronous core services identify operation.
        /// 
        /// The caller should use EndIdentify to get results or handle exceptions
        /// 
        /// The caller must eventually call EndIdentify or a memory leak will result!
        /// 
        /// </summary>
        public IAsyncResult BeginIdentify(Side side, AsyncCallback userCallback, object stateObject)
        {
            return this.BeginIdentify(side, userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }
        /// <summary>
        /// Lets internal callers tag the operation with an initiator other than Consumer while
        /// still counting as an external call.
        /// </summary>
        protected IAsyncResult BeginIdentify(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            return this.BeginIdentify(side, userCallback, stateObject, initiator, true);
        }
        /// <summary>
        /// calledExternally is passed to TestPreconditions; synchronous wrappers pass false because
        /// they have already checked preconditions themselves.
        /// </summary>
        protected IAsyncResult BeginIdentify(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            this.TestPreconditions(calledExternally);
           
            // The task is returned as the IAsyncResult, so the caller must hand this same object
            // back to EndIdentify.
            Task task = new TaskIdentify(userCallback, stateObject, this, side, initiator);

            // Either QuickThread or execute now
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        /// <summary>
        /// ends an identify and gets the results. all data is stored in CommAgentData
        /// 
        /// Throws a CommunicationsException if communication fails
        /// 
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "HIA has to maintain prev implementation")]
        public IAudiologyIdentityMda EndIdentify(IAsyncResult asyncResult)
        {
            // Uses the current threading mode as the external flag, matching how Identify calls
            // it.
            this.TestPreconditions(this.IsMultiThreaded);
            TaskIdentify task = asyncResult as TaskIdentify;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for TaskIdentify");

            // Blocks until the queued task finishes; when single-threaded, Begin already executed
            // it synchronously.
            if (this.IsMultiThreaded == true)
                task.WaitOne();

            if (task.Exception != null)
                task.ThrowException();

            return task.MDA;
        }

        /// <summary>
        /// Synchronous form: Begin with no callback and calledExternally false, then End at once,
        /// so any exception surfaces here.
        /// </summary>
        public IAudiologyIdentityMda Identify(Side side)
        {
            this.TestPreconditions(this.IsMultiThreaded);
            // Initiator is fixed to Consumer; the false flag keeps the preconditions from being
            // tested a second time on the external path.
            IAsyncResult asyncResult = this.BeginIdentify(side, null, null, InstrumentOperationInitiator.Consumer, false);
            return this.EndIdentify(asyncResult);
        }
        #endregion Async I/O

        #region Change Manufacturer
        /// <summary>
        /// Runs through ExecuteTask without a callback or state, so it follows whatever threading
        /// mode ExecuteTask uses.
        /// </summary>
        public void ChangeManufacturer(Side side, int productLineID)
        {
            Task task = new TaskChangeManufacturer(null, null, this, side, productLineID);
            this.ExecuteTask(task);
        }
        #endregion Change Manufacturer

        #region Async IProgrammingService

        /// <summary>
        /// keepProgrammerOpen goes only through this synchronous path; the public Begin overload
        /// always passes false.
        /// </summary>
        public IProgrammingService CloseProgrammingService(bool keepProgrammerOpen)
        {
            if(this.IsMultiThreaded == true)
                TestServicePreconditions();

            IAsyncResult asyncResult = this.BeginCloseProgrammingService(this, null, null, false, keepProgrammerOpen);

            return this.EndCloseProgrammingService(asyncResult);
        }

        public IAsyncResult BeginCloseProgrammingService(AsyncCallback userCallback, object stateObject)
        {
            IAsyncResult result = this.BeginCloseProgrammingService(this, userCallback, stateObject, true, false);
            return result;
        }

        /// <summary>
        /// commAgent and this are the same object on every shown call path, yet cancellation and
        /// task construction use commAgent while the threading checks read this.
        /// </summary>
        IAsyncResult BeginCloseProgrammingService(CommunicationAgent commAgent, AsyncCallback userCallback, object stateObject, bool calledExternally, bool keepProgrammerOpen)
        {
            if(this.IsMultiThreaded == true)
                TestServicePreconditions();

            // A pending open-service request is cancelled before the close is queued, so the close
            // does not race an open still in progress.
            commAgent.CancelOpenProgrammingService();

            Task task = new TaskCloseProgrammingService(commAgent, userCallback, stateObject, keepProgrammerOpen);

            // Either QuickThread or execute now
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }


        /// <summary>
        /// Caller should only use the new Service if this didn't throw an exception.
        /// </summary>
        public IProgrammingService EndCloseProgrammingService(IAsyncResult asyncResult)
        {
            if (this.IsMultiThreaded == true)
                TestServicePreconditions();

            TaskCloseProgrammingService task = asyncResult as TaskCloseProgrammingService;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for EndCloseProgrammingService");
            
            if (this.IsMultiThreaded == true)
               task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();

            // Post-processing runs on the thread that calls End, after the worker finishes and
            // only if it did not throw.
            task.PostProcessOnMainThread();
            
            // The close produces a replacement service; when the task failed the exception above
            // is thrown first, so nothing is returned.
            return task.NewProgrammingService;
        }

        #endregion Async IProgrammingService

        #region (Aync) No-Operation Completion Marker
        /// <summary>
        /// Made private for Visual Studio code scan; method is not used anywhere currently
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "PAT EXPLAIN.For now keep this code.")]
        private void NoOperationCompletionMarker()
        {
            TestServicePreconditions();
            IAsyncResult asyncResult = this.BeginNoOperationCompletionMarker(null, null);   // Begin the marker
            this.EndNoOperationCompletionMarker(asyncResult);                               // End the marker
        }

        /// <summary>
        /// This is to mark Async operations that are waiting for the consumer to start reading.
        /// When the consumer ends this one, they can be assured that the start reading has been started or processed
        /// and are ready for the follow up async operation.
        /// 
        /// This op also flushers the task threads allowing all previous ops to complete 
        /// hence achieving a completion marker by embedding into the sequence
        /// triggering all pre value operations to be completed
        /// </summary>
        public IAsyncResult BeginNoOperationCompletionMarker(AsyncCallback userCallback, object stateObject)
        {
            // This marker is always queued, even in single-threaded mode, because it relies on
            // executive ordering to flush earlier tasks.
            this.TestPreconditions();

            Task task = new TaskNoOperationCompletionMarker(userCallback, stateObject, this);
            // Tasks queued earlier run before this one, so by the time it completes every
            // previously added task has been processed.
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        /// <summary>
        /// Ends the NoOp Completion Marker. It will block till the underlying marker task is complete.
        /// </summary>
        public void EndNoOperationCompletionMarker(IAsyncResult asyncResult)
        {
            this.TestPreconditions();

            TaskNoOperationCompletionMarker task = asyncResult as TaskNoOperationCompletionMarker;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument");
            
            // Always waits, whatever IsMultiThreaded is, since Begin always queued the task.
            task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();
        }
        #endregion (Aync) No-Operation Completion Marker

        #region Async ReadTransaction

        /// <summary>
        /// Needs the side to have been identified; it uses the firmware definition support and
        /// handle stored for that side.
        /// </summary>
        public bool IsBlockStateKnown(Side side, IMemoryBlockData memBlock)
        {
            // Solves the problem of getting the FirmwareDefinitionSupport object before the reads take place.
            IFirmwareDefinitionSupport firmwareDefinitionSupport = this._instruments[side].FirmwareDefinitionSupport;
            IAudiologyInstrumentHandle audiologyInstrumentHandle = this._instruments[side].HiaAudiologyInstrumentHandle;
            return firmwareDefinitionSupport.IsBlockStateKnown(audiologyInstrumentHandle, memBlock);
        }

        /// <summary>
        /// True only when the write carries an IndicatorData block and the live blocks mark that
        /// block as modified; any null along the way gives false.
        /// </summary>
        public static bool IsIndicatorWriteTransaction(IInstrumentWriteTransaction writeTransaction)
        {
            MemoryDataWriteTransaction transaction = writeTransaction?.MemoryWriteTransaction as MemoryDataWriteTransaction;
            // CreateOrFind may add the block to the collection if it is not already there; a null
            // collection or null live blocks makes the result false.
            return transaction?.MemoryBlockCollection?.CreateOrFind(MemoryTypeID.IndicatorData) is IMemoryBlockData indicatorData &&
                   transaction?.LiveMemoryBlocks?.IsDataModified(indicatorData) == true;
        }

        /// <summary>
        /// Create a read transaction object based on the ReadTransactionInstructions received. This is used when you
        /// want to call begin synchronously and check the AsyncWaitHandle for completion.
        /// </summary>
        /// <param name="readInstructions">The read transaction instructions</param>
        /// <returns>An IInstrumentReadTransaction containing the instructions for reading.</returns>
        public IInstrumentReadTransaction CreateReadTransaction(ReadTransactionInstructions readInstructions)
        {
            // The side comes from the instructions, so the transaction is built by that side's own
            // firmware definition support.
            IFirmwareDefinitionSupport firmwareDefinitionSupport = this._instruments[readInstructions.Side].FirmwareDefinitionSupport;
            IAudiologyInstrumentHandle audiologyInstrumentHandle = this._instruments[readInstructions.Side].HiaAudiologyInstrumentHandle;
            IInstrumentReadTransaction instrumentReadTransaction = firmwareDefinitionSupport.CreateReadTransaction(audiologyInstrumentHandle, readInstructions);
            return instrumentReadTransaction;
        }

        /// <summary>
        /// Starts an asynchronous readtransaction operation.
        /// The caller should use the AsyncWaitHandle for synchronous behavior and pass null to the async callback method.
        /// </summary>
        public IAsyncResult BeginReadTransaction(ReadTransactionInstructions readInstructions, AsyncCallback userCallback, object stateObject)
        {
            // The transaction is built on the calling thread before any queuing, so a failure here
            // throws from Begin and not from End.
            IInstrumentReadTransaction readTransaction = CreateReadTransaction(readInstructions);
            return this.BeginReadTransaction(readTransaction, userCallback, stateObject);
        }

        /// <summary>
        /// Starts an asynchronous readtransaction operation.
        /// The caller should use EndReadTransaction to get results or handle exceptions.
        /// </summary>
        public IAsyncResult BeginReadTransaction(IInstrumentReadTransaction readTransaction, AsyncCallback userCallback, object stateObject)
        {
            return this.BeginReadTransaction(readTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }
        /// <summary>
        /// Starts an asynchronous readtransaction operation.
        /// The caller should use EndReadTransaction to get results or handle exceptions
        /// This calls provides a method where you can denote that the consumer is not calling directly.
        /// </summary>
        protected IAsyncResult BeginReadTransaction(IInstrumentReadTransaction readTransaction, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            // Same as the public overload but leaves the external flag up to the caller; the
            // initiator stays Consumer.
            return this.BeginReadTransaction(readTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }
        /// <summary>
        /// Starts an asynchronous readtransaction operation.
        /// The caller should use EndReadTransaction to get results or handle exceptions
        /// This calls provides a method where you can denote that the consumer is not calling directly.
        /// </summary>
        protected IAsyncResult BeginReadTransaction(IInstrumentReadTransaction readTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            // Validation happens before the task exists, so a rejected call leaves nothing queued.
            this.TestPreconditions(calledExternally);

            Task task = new TaskReadTransaction(userCallback, stateObject, this, readTransaction, initiator);
            // Pre-processing runs on the caller's thread before the task is queued or executed,
            // whichever mode applies.
            task.PreProcessOnMainThread();

            // Either QuickThread or execute now
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        /// <summary>
        /// Ends an asynchronous readtransaction operation.
        /// The caller should use EndReadTransaction to get results or handle exceptions.
        /// </summary>
        public IInstrumentReadTransaction EndReadTransaction(IAsyncResult asyncResult)
        {
            // Unlike EndIdentify, this uses the parameterless precondition overload.
            this.TestPreconditions();

            TaskReadTransaction task = asyncResult as TaskReadTransaction;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadTransaction");

            if (this.IsMultiThreaded == true)
                task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();

            // The same transaction object passed to Begin comes back, now filled in by the read.
            return task.ReadTransaction;           
        }

        /// <summary>
        /// Preconditions are tested here, so the inner Begin is passed false to skip the external
        /// check.
        /// </summary>
        public IInstrumentReadTransaction ReadTransaction(ReadTransactionInstructions readInstructions)
        {
            this.TestPreconditions();
            IAsyncResult asyncResult = this.BeginReadTransaction(this.CreateReadTransaction(readInstructions), null, null, false);
            return this.EndReadTransaction(asyncResult);
        }

        /// <summary>
        /// This method takes all of the valid read results from a read transaction and applies them to the local 
        /// audiology instrument.  Valid read results may or may not include all of the instrument's data.  For
        /// example if only passing and toggle data has been read synchronized, only that data will be applied.
        /// The adjustments are still up to date and valid.  
        /// </summary>
        /// <param name="readTransaction">The read transaction that contains an application - ready collection of data.  The transaction
        /// should also have Read at it's completed reason.  </param>
        public void ApplyReadTransaction(IInstrumentReadTransaction readTransaction)
        {
            // Always synchronises adjustments; use the two-argument overload to defer them to
            // SyncAdjustmentsSeparateFromApplyReadTransaction.
            Instrument instrument = this._instruments[readTransaction.Instructions.Side];
            instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readTransaction, true);
        }

        /// <summary>
        /// This method takes all of the valid read results from a read transaction and applies them to the local 
        /// audiology instrument. Valid read results may or may not include all of the instrument's data.  For
        /// example if only passing and toggle data has been read synchronized, only that data will be applied.
        /// The adjustments are still up to date and valid.
        /// </summary>
        /// <param name="readTransaction">The read transaction that contains an application - ready collection of data.  The transaction
        /// should also have Read at it's completed reason.</param>
        /// <param name="SyncAdjustments">True to synchronize adjustments, false to not so adjustments can be synced separately</param>
        public void ApplyReadTransaction(IInstrumentReadTransaction readTransaction, bool SyncAdjustments)
        {
            // With SyncAdjustments false, a later SyncAdjustmentsSeparateFromApplyReadTransaction
            // call is needed for adjustments to be synced.
            Instrument instrument = this._instruments[readTransaction.Instructions.Side];
            instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readTransaction, SyncAdjustments);
        }

        ///<summary>
        ///This method is only valid after a read end has been called. It will synchronize move PBA data from FC4 
        ///into the wired data and vice - versa.Then it will derive target gain from the wired data and compare it with the 
        ///existing target gain. If they differ it will output an average change (of abs(delta) values) in the out parameter.
        ///This method calls into the lower layers to support each platform.Wide Dynamic Compression Attacks and Releases 
        ///are the only currently known variables that can change after a read, hence it is not sold off to the UI via an 
        ///interface(yet).Currently this method is only be used to log changes to WDRC.
        ///</summary>
        ///<param name="readTransaction">The read transaction whose side and content types are synchronized.</param>
        public void SyncAdjustmentsSeparateFromApplyReadTransaction(IInstrumentReadTransaction readTransaction)
        {
            // When no initialised programming service exists this method does nothing.
            IProgrammingService programmingService = GetInitializedProgrammingService();

            if (programmingService != null)
            {
                Instrument instrument = _instruments[readTransaction.Instructions.Side];
                // A null entry for the side is skipped silently rather than raising an error.
                if (instrument != null)
                {
                   instrument.FirmwareDefinitionSupport.SyncAdjustmentsSeparateFromApplyReadTransaction(instrument.AudiologyInstrument, readTransaction.Instructions.ContentTypes);
                }
            }
        }

        public Boolean VerifyChecksum(Side side, InstrumentContentTypes instrumentContentTypes)
        {
            // Returns false both when the checksum does not match and when no initialised
            // programming service is present.
            bool result = false;

            IProgrammingService programmingService = GetInitializedProgrammingService();
            if (programmingService != null)
                result = programmingService.VerifyChecksum(_instruments[side].HiaAudiologyInstrumentHandle, _instruments[side].AudiologyInstrument, instrumentContentTypes);

            return result;
        }

        #endregion

        #region Sychronous Instrument
        /// <summary>
        /// This method is used to create and return an instrument object.  Synchronized Read transaction instructions should be used to synchronize the 
        /// desired instrument data before calling this method.
        /// </summary>
        public virtual IAudiologyInstrument CreateInstrument(Side side)
        {
            // Passes false so the external-call checks are not applied to this synchronous method.
            this.TestPreconditions(false);
            
            // A lock per side keeps concurrent creates on one side from both replacing that side's
            // instrument, while the two sides can still proceed together.
            lock (this.m_createInstrumentSideLocks[side])
            {
                Instrument instrument = this._instruments[side];

                // Identity is set only by a prior identify or attach; without one there is no MDA
                // to build the model from.
                if (instrument.AudiologyIdentity == null)
                {
                    CommunicationsException exception = new CommunicationsException(side, "CommAgent Sequence Error:  Must do Detect and Identify before Read");
                    throw exception;
                }

                IAudiologyInstrument audiologyInstrument = instrument.FirmwareDefinitionSupport.CreateInstrument(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyIdentity);
                instrument.AudiologyInstrument = audiologyInstrument;
                // The identity is replaced with the new model's MDA because a platform change
                // yields a different one; later compatibility checks read this field.
                instrument.AudiologyIdentity = audiologyInstrument.IdentityMDA;  // this needs to be updated, because if we change platforms we get a different MDA
                return audiologyInstrument;
            }
        }
        #endregion Sychronous Instrument

        #region Attach
        /// <summary>
        /// Use this method to attach an instrument and initialize the Instrument object.
        /// </summary>
        public void AttachInstrument(Side side, IAudiologyInstrument instrument)
        {
            // Identity and instrument are stored before the checks, so a failed attach still
            // leaves them assigned to the side.
            IAudiologyIdentityMda wireIdentity = this._instruments[side].AudiologyIdentity;
            this._instruments[side].AudiologyIdentity = instrument.IdentityMDA;
            this._instruments[side].AudiologyInstrument = instrument;

            // The handle comes from Identify; the identity cannot be null at this point unless the
            // instrument's own IdentityMDA was null.
            if (this._instruments[side].HiaAudiologyInstrumentHandle == null ||
                this._instruments[side].AudiologyIdentity == null)
            {
                throw new AudiologyException("You must call Identify before calling AttachInstrument");
            }

            // Compares the supplied model against the handle and identity of the instrument
            // actually on the wire.
            bool retVal = this.IsInstrumentCompatible(side, instrument, this._instruments[side].HiaAudiologyInstrumentHandle, wireIdentity ?? this._instruments[side].AudiologyIdentity);
            
            if (retVal == false)
            {
                throw new AudiologyException("Instrument attached is not the same as instrument on the wire. See the log for more details");
            }

            // The return value is discarded; only the refresh of this side's connection state
            // matters here.
            this.GetCurrentInstrumentConnectionStatus(side);

            // This needs to go here after the create instrument already forced the implicit write
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            // The programming service is used without a null check, unlike most other callers of
            // GetInitializedProgrammingService.
            programmingService.AttachInstrument(instrument, this._instruments[side].HiaAudiologyInstrumentHandle);

            // SPARSE -- A Sparse will have it's config lost during Core Detect so ensure a config if it has been lost
            if (this._instruments[side].FirmwareConfig == null)
                this._instruments[side].FirmwareConfig = programmingService.GetFirmwareConfiguration(this._instruments[side].HiaAudiologyInstrumentHandle);

            // Listeners are notified only after every check and the service attach have succeeded.
            this.OnInstrumentAttached(side, instrument);
        }

        /// <summary>
        /// Use this method to clear the "current" instrument from memory.
        /// </summary>
        public void ClearCurrentInstrumentState(Side side)
        {
            // Resets read-tracking flags as well, so a later read of this side starts from nothing
            // read; the handle and connection status are left as they are.
            this._instruments[side].AudiologyIdentity = null;
            this._instruments[side].AudiologyInstrument = null;
            this._instruments[side].FirmwareConfig = null;
            this._instruments[side].BlocksRead = InstrumentContentTypes.None;
            this._instruments[side].IsInstrumentCompletelyRead = false;
            this._instruments[side].IsReadComplete = false;
        }
        #endregion Attach

        #region Other
        /// <summary>
        /// Reads the _programmingService field directly rather than the initialised service, so it
        /// relies on that field already being set.
        /// </summary>
        public bool IsPlatformCompatbile(IAudiologyInstrument instrumentToTest, Side side)
        {
            if (this._instruments[side].HiaAudiologyInstrumentHandle == null)
                throw new AudiologyException("You must call Identify before calling AttachInstrument");

            return this._programmingService.IsPlatformCompatbile(
                this._instruments[side].HiaAudiologyInstrumentHandle, instrumentToTest);
        }

        /// <summary>
        /// The method that tests to see if the instruments are compatible
        /// </summary>
        bool IsInstrumentCompatible(Side side, IAudiologyInstrument instrument, IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyIdentityMda audiologyIdentityMda)
        {
            IProgrammingService programmerService = this.GetInitializedProgrammingService();
            return programmerService.IsInstrumentCompatible(side, instrument, audiologyInstrumentHandle, audiologyIdentityMda);
        }

        /// <summary>
        /// False when there is no initialised programming service, so callers cannot tell
        /// "unsupported" apart from "no service".
        /// </summary>
        public bool AidSupportsFWDefinitionFeature(Side side, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            bool result = false;
            IProgrammingService programmingService = GetInitializedProgrammingService();

            if (programmingService != null)
                result = programmingService.AidSupportsFWDefinitionFeature( _instruments[side].HiaAudiologyInstrumentHandle, supportedFeature);

            return result;
        }

        /// <summary>
        /// Check aid's firmware version and apply fast OCL time constant correction.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        public void ApplyFastOCLTimeConstantCorrection(Side side)
        {
            // The method name says fast OCL correction, but the call made is
            // ApplyEmergencyCorrections; with no service it does nothing.
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (programmingService != null)
            {
                programmingService.ApplyEmergencyCorrections(this._instruments[side].HiaAudiologyInstrumentHandle);
            }
        }

        /// <summary>
        /// Gets the Sound Calibration Input Level time constants.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        /// <param name="powerTimeConstantParameterValue">Sound Calibration Input Level base power time limit (in the firmware)</param>
        /// <param name="powerLimitParameterValue">Sound Calibration Input Level input power limit (10 seconds) level</param>
        public void GetSoundCalibrationInputLevelTimeConstants(Side side, out double powerTimeConstantParameterValue, out double powerLimitParameterValue)
        {
            // The -1 values are what the caller receives when no instrument model or no service
            // exists; otherwise the service overwrites both.
            powerTimeConstantParameterValue = -1;
            powerLimitParameterValue = -1;
            IAudiologyInstrument audiologyInstrument = this._instruments[side].AudiologyInstrument;
            // The service is fetched even when the instrument is null, so any side effect of
            // getting it happens regardless.
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (audiologyInstrument != null)
            {
                if (programmingService != null)
                {
                    programmingService.GetSoundCalibrationInputLevelTimeConstants(audiologyInstrument, out powerTimeConstantParameterValue, out powerLimitParameterValue);
                }
            }
        }

        /// <summary>
        /// Restores the Sound Calibration Input Level time constants.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        /// <param name="powerTimeConstantParameterValue">Sound Calibration Input Level base power time limit to restore</param>
        /// <param name="powerLimitParameterValue">Sound Calibration Input Level input power limit to restore</param>
        public void RestoreSoundCalibrationInputLevelTimeConstants(Side side, double powerTimeConstantParameterValue, double powerLimitParameterValue)
        {
            // Silently does nothing when the side has no instrument model or there is no service.
            IAudiologyInstrument audiologyInstrument = this._instruments[side].AudiologyInstrument;
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (audiologyInstrument != null)
            {
                if (programmingService != null)
                {
                    programmingService.RestoreSoundCalibrationInputLevelTimeConstants(audiologyInstrument, powerTimeConstantParameterValue, powerLimitParameterValue);
                }
            }
        }

        /// <summary>
        /// Sets the Sound Calibration Input Level time constants.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        /// <param name="timeConstants">The time constants wanted to set in the aid.</param>
        public void SetSoundCalibrationInputLevelTimeConstants(Side side, SoundCalibrationInputLevelTimeConstants timeConstants)
        {
            // Silently does nothing when the side has no instrument model or there is no service.
            IAudiologyInstrument audiologyInstrument = this._instruments[side].AudiologyInstrument;
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (audiologyInstrument != null)
            {
                if (programmingService != null)
                {
                    programmingService.SetSoundCalibrationInputLevelTimeConstants(audiologyInstrument, timeConstants);
                }
            }
        }

        /// <summary>
        /// Sets the subjective space time constants values to aid.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        /// <returns>List of item values read from aid.</returns>
        public List<object> SetSubjectiveSpaceTimeConstants(Side side, int memoryIndex)
        {
            // The list returned is meant to be handed back to RestoreSubjectiveSpaceTimeConstants
            // later.
            IAudiologyInstrument audiologyInstrument = this._instruments[side].AudiologyInstrument;
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (audiologyInstrument != null)
            {
                if (programmingService != null)
                {
                    return programmingService.SetSubjectiveSpaceTimeConstants(memoryIndex, audiologyInstrument);
                }
            }
            // Null means no instrument model or no service; the caller should then skip the
            // restore.
            return null;
        }

        /// <summary>
        /// Restores the subjective space time constants values to aid.
        /// </summary>
        /// <param name="side">Left or right aid.</param>
        public void RestoreSubjectiveSpaceTimeConstants(Side side, List<object> timeConstantsToRestore)
        {
            // Takes the list previously returned by SetSubjectiveSpaceTimeConstants for this side;
            // does nothing without an instrument or service.
            IAudiologyInstrument audiologyInstrument = this._instruments[side].AudiologyInstrument;
            IProgrammingService programmingService = this.GetInitializedProgrammingService();
            if (audiologyInstrument != null)
            {
                if (programmingService != null)
                {
                    programmingService.RestoreSubjectiveSpaceTimeConstants(audiologyInstrument, timeConstantsToRestore);
                }
            }
        }

        public IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            return this._instruments[side].AudiologyInstrument;
        }

        #endregion Other

        #region Async Download Firmware Transaction Methods

        /// <summary>
        /// Starts an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// </summary>
        public IAsyncResult BeginDownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, object stateObject)
        {
            return this.BeginDownloadFirmwareTransaction(side, firmwareInfo, config, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        /// <summary>
        /// Starts an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can denote that the consumer is not calling directly.
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            return this.BeginDownloadFirmwareTransaction(side, firmwareInfo, config, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }



        /// <summary>
        /// Starts an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can add information about learning what a
        /// sparse is connected to and noting that is initiator was not consumer.
        /// 
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareTransaction(
            Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, 
            object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            // Preconditions are checked before the task is built, so invalid calls fail in Begin.
            this.TestPreconditions(calledExternally);

            // The task type built here is the one EndDownloadFirmwareTransaction casts to.
            Task task = new TaskDownloadFirmwareTransaction(userCallback, stateObject, this, side, firmwareInfo, config, initiator);

            // Allow testing a firmware download without USB (or Core)
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        // ********************** new version that begin p2000

        /// <summary>
        /// Starts an asynchronous firmware download transaction operation and you can specify either Firmare or Config.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// </summary>
        public IAsyncResult BeginDownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareBlockImageType firmwareImageType,  FirmwareConfigType firmwareConfigType, AsyncCallback userCallback, object stateObject)
        {
            return this.BeginDownloadFirmwareTransaction(side, firmwareInfo, firmwareImageType, firmwareConfigType, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        /// <summary>
        /// Starts an asynchronous firmware download transaction operation. and you can specify either Firmare or Config.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can denote that the consumer is not calling directly.
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareBlockImageType firmwareImageType, FirmwareConfigType firmwareConfigType, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            return this.BeginDownloadFirmwareTransaction(side, firmwareInfo, firmwareImageType, firmwareConfigType, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }



        /// <summary>
        /// Starts an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can add information about learning what a
        /// sparse is connected to and noting that is initiator was not consumer.
        /// 
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareTransaction(
            Side side, FirmwareInfo firmwareInfo, FirmwareBlockImageType firmwareImageType, FirmwareConfigType firmwareConfigType,
            AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            this.TestPreconditions(calledExternally);

            // EndDownloadFirmwareTransaction casts to TaskDownloadFirmwareTransaction, so it
            // accepts this result only if this task type derives from that one.
            Task task = new TaskDownloadFirmwareByImageAndConfigTransaction(userCallback, stateObject, this, side, firmwareInfo, firmwareImageType, firmwareConfigType, initiator);

            // Allow testing a firmware download without USB (or Core)
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }



        /// <summary>
        /// Ends an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// </summary>
        public void EndDownloadFirmwareTransaction(IAsyncResult ar)
        {
            // Serves both download overloads; any other IAsyncResult type is rejected.
            this.TestPreconditions();

            TaskDownloadFirmwareTransaction task = ar as TaskDownloadFirmwareTransaction;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for TaskDownloadFirmwareTransaction");

            // In single-threaded mode the download already ran inside Begin and any failure is
            // only stored, then rethrown below.
            if (this.IsMultiThreaded == true)
                task.WaitOne();

            if (task.Exception != null)
                task.ThrowException();
        }

        // ********************** end new version that begin p2000

        #endregion Async Download Firmware Transaction Methods

        #region Async Download Firmware and Hybrid Lab Transaction Methods

        /// <summary>
        /// Starts an asynchronous firmware and hybrid lab image download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareAndHybridLabImageTransaction to catch any exceptions.
        /// 
        /// </summary>
        public IAsyncResult BeginDownloadFirmwareAndHybridLabImageTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, object stateObject)
        {
            return BeginDownloadFirmwareAndHybridLabImageTransaction(side, firmwareInfo, config, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        /// <summary>
        /// Starts an asynchronous firmware  and hybrd lab image download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can denote that the consumer is not calling directly.
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareAndHybridLabImageTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            return this.BeginDownloadFirmwareAndHybridLabImageTransaction(side, firmwareInfo, config, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }

        /// <summary>
        /// Starts an asynchronous firmware and hybrid lab image download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareAndHybridLabImageTransaction to catch any exceptions.
        /// 
        /// This calls provides a method where you can add information about learning what a
        /// sparse is connected to and noting that is initiator was not consumer.
        /// 
        /// </summary>
        protected IAsyncResult BeginDownloadFirmwareAndHybridLabImageTransaction(
            Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, AsyncCallback userCallback, 
            object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            this.TestPreconditions(calledExternally);

            // Needs the matching End method; EndDownloadFirmwareTransaction rejects this task
            // type.
            Task task = new TaskDownloadFirmwareAndHybridLabImageTransaction(userCallback, stateObject, this, side, firmwareInfo, config, initiator);
            // Allow testing a firmware download without USB (or Core)
            if (this.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        /// <summary>
        /// Ends an asynchronous firmware download transaction operation.
        /// 
        /// The caller should use EndDownloadFirmwareTransaction to catch any exceptions.
        /// 
        /// </summary>
        public void EndDownloadFirmwareAndHybridLabImageTransaction(IAsyncResult ar)
        {
            this.TestPreconditions();

            TaskDownloadFirmwareAndHybridLabImageTransaction task = ar as TaskDownloadFirmwareAndHybridLabImageTransaction;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for TaskDownloadFirmwareAndHybridLabImageTransaction");

            if (this.IsMultiThreaded == true)
                task.WaitOne();

            if (task.Exception != null)
                task.ThrowException();
        }
        #endregion Async Download Firmware Transaction Methods

        #region Sync Download Firmware Transaction Methods
        /// <summary>
        /// Download the firmware.  This method is preferable to use then the Begin/End version because it does not rely on the use of the AsynchWaitHandle.
        /// </summary>
        public void DownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config)
        {
            // Preconditions are tested only in multithreaded mode, and the inner Begin is passed
            // false.
            if (this.IsMultiThreaded == true)
                this.TestPreconditions();

            IAsyncResult asyncResult = this.BeginDownloadFirmwareTransaction(side, firmwareInfo, config, null, null, false);

            this.EndDownloadFirmwareTransaction(asyncResult);
        }
        /// <summary>
        /// sparse Download the firmware.  This method is preferable to use then the Begin/End version because it does not rely on the use of the AsynchWaitHandle.
        /// </summary>
        public void DownloadFirmwareTransaction(Side side, FirmwareInfo firmwareInfo,FirmwareBlockImageType firmwareImageType ,FirmwareConfigType firmwareConfigType)
        {
            if (this.IsMultiThreaded == true)
                this.TestPreconditions();

            // Routed to the image-and-config task; it finishes through
            // EndDownloadFirmwareTransaction like the plain download.
            IAsyncResult asyncResult = this.BeginDownloadFirmwareTransaction(side, firmwareInfo, firmwareImageType, firmwareConfigType, null, null, false);

            this.EndDownloadFirmwareTransaction(asyncResult);
        }

        /// <summary>
        /// Download the firmware and hybrid lab image.
        /// </summary>
        public void DownloadFirmwareAndHybridLabImageTransaction(Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config)
        {
            if (this.IsMultiThreaded == true)
                this.TestPreconditions();

            IAsyncResult asyncResult = this.BeginDownloadFirmwareAndHybridLabImageTransaction(side, firmwareInfo, config, null, null, false);

            this.EndDownloadFirmwareAndHybridLabImageTransaction(asyncResult);
        }
        #endregion Sync Download Firmware Transaction Methods

        #region Set Mandarin Parameters

        /// <summary>
        /// Preconditions are checked on this instance, while the work runs against commAgent.
        /// </summary>
        public void SetMandarinParameters(CommunicationAgent commAgent, Side side)
        {
            TestPreconditions();
            IAsyncResult result = this.BeginSetMandarinParameters(null, null, commAgent, side, false);
            this.EndSetMandarinParameters(result, commAgent);
        }

        /// <summary>
        /// Every check and the threading choice go through commAgent instead of this instance.
        /// </summary>
        public IAsyncResult BeginSetMandarinParameters(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, bool calledExternally = true)
        {
            commAgent.TestPreconditions(calledExternally);

            // Refuses to queue work for a side not currently connected, and throws at once rather
            // than in End.
            if (commAgent._instruments[side].ConnectionStatus != InstrumentConnectionStatus.Connected)
                throw new InstrumentNotRespondingException();

            Task task = new TaskSetMandarinParameters(userCallback, stateObject, commAgent, side);
            // Pre-processing runs on the caller's thread before the task is queued.
            task.PreProcessOnMainThread();

            // Either QuickThread or execute now
            if (commAgent.IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        public void EndSetMandarinParameters(IAsyncResult result, CommunicationAgent commAgent)
        {
            commAgent.TestPreconditions();
            TaskSetMandarinParameters task = result as TaskSetMandarinParameters;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for EndMandarinParameters");
            
            if (commAgent.IsMultiThreaded == true)
                task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();
        }

        #endregion Set Mandarin Parameters

        #region BLE Pairs
        /// <summary>
        /// Blocking call, will create and open a Programming Service if it isn't.
        ///
        /// !!!!!!!!!!!!!!!!!!!!NOTE!!!!!!!!!!!!!!!!!!!
        /// This method is not guaranteed to work like this, but works for 3.0
        /// In future, agreements between BLE product and this product needs to change
        /// but for security reasons and reducing order of operations, it needs to stay this way for now
        /// This should not be used anywhere unless you are 100% sure of what is going on
        /// !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        /// </summary>
        /// <param name="side"> side of aid </param>
        public void CheckAndFixInvalidBLEPairs(Side side)
        {
            // Preconditions are tested here, so the inner Begin is passed false.
            TestPreconditions();
            IAsyncResult result = this.BeginCheckAndFixInvalidBLEPairingData(null, null, side, false);
            this.EndCheckAndFixInvalidBLEPairingData(result);
        }

        /// <summary>
        /// Asynced function to call Clean and validate the instruments BLE pairs
        ///
        /// you should not need to call this
        /// Use this is you are calling it on a programming service instance you created
        /// </summary>
        public IAsyncResult BeginCheckAndFixInvalidBLEPairingData(AsyncCallback userCallback, object stateObject, Side side, bool calledExternally = true)
        {
            TestPreconditions(calledExternally);

            // Fails fast when the side is not connected, so no task is created for an absent
            // instrument.
            if (_instruments[side].ConnectionStatus != InstrumentConnectionStatus.Connected)
                throw new InstrumentNotRespondingException();

            Task task = new TaskBLECheckAndFixInvalidPairingData(userCallback, stateObject, this, side);
            task.PreProcessOnMainThread();

            // Either QuickThread or execute now
            if (IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        /// <summary>
        /// Ends the Begin method call to BLE check and fix
        /// </summary>
        /// <param name="result"> result of begin call to block on</param>
        public void EndCheckAndFixInvalidBLEPairingData(IAsyncResult result)
        {
            TestPreconditions();
            TaskBLECheckAndFixInvalidPairingData task = result as TaskBLECheckAndFixInvalidPairingData;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for EndCheckAndFixInvalidBLEPairingData");
            
            if (IsMultiThreaded == true)
                task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();
        }

        /// <summary>
        /// This is a blocking call.
        ///
        /// Use this is you are calling it on a programming service instance you created
        /// Gets the number of valid pairs on this side
        /// Needs to be used after clean and fix otherwise you will most likely be double counting
        /// </summary>
        /// <param name="side"> side of instrument</param>
        /// <returns> Returns a number of valid pairs. 0 if the task could not be queued</returns>
        public int GetBLEPairCount(Side side)
        {
            // When multithreaded the executive may refuse the task; then no wait happens and 0
            // comes back instead of an exception.
            TestPreconditions(IsMultiThreaded);
            TaskBLEGetPairCount task =
                new TaskBLEGetPairCount(null, null, this, side);

            bool added = true;
            int numPairs = 0;
            // Either QuickThread or execute now
            if (IsMultiThreaded == true)
            {
                added = TaskExecutive.Instance.AddTask(task);
                if (added)
                {
                    task.WaitOne();
                }
            }
            else
            {
                bool complete;
                // The completion flag from the inline run is not used; the result is read straight
                // after.
                task.Execute(out complete);
            }

            // Stays true in single-threaded mode, so any exception from the inline run is always
            // thrown.
            if (added)
            {
                if (task.Exception != null)
                    task.ThrowException();
                numPairs = task.BLEPairCount;
            }

            return numPairs;
        }
        #endregion BLE Pairs

        #region Memory Block Changes
        /// <summary>
        /// Apply firmware behaviors that depend on having the existing block images in memory before they are updated.
        /// </summary>
        public void ApplyFieldFixesRequiringRawMemoryWrites(Side side)
        {
            // Preconditions are tested here, so the inner Begin is passed false.
            TestPreconditions();
            IAsyncResult result = this.BeginApplyFieldFixesRequiringRawMemoryWrites(null, null, side, false);
            this.EndApplyFieldFixesRequiringRawMemoryWrites(result);
        }

        /// <summary>
        /// Apply firmware behaviors that depend on having the existing block images in memory before they are updated.
        /// </summary>
        public IAsyncResult BeginApplyFieldFixesRequiringRawMemoryWrites(AsyncCallback userCallback, object stateObject, Side side, bool calledExternally = true)
        {
            TestPreconditions(calledExternally);

            // Fails fast when the side is not connected, so no task is created.
            if (_instruments[side].ConnectionStatus != InstrumentConnectionStatus.Connected)
                throw new InstrumentNotRespondingException();

            Task task = new TaskApplyFieldFixesRequiringRawMemoryWrites(userCallback, stateObject, this, side);
            // Pre-processing on the caller's thread lets the task capture state before the fixes
            // overwrite memory.
            task.PreProcessOnMainThread();

            // Either QuickThread or execute now
            if (IsMultiThreaded == true)
                TaskExecutive.Instance.AddTask(task);
            else
                task.Execute();

            return task;
        }

        /// <summary>
        /// Ends the Begin method call to AppliyFieldFixesRequiringRawMemoryWrites
        /// </summary>
        /// <param name="result"> result of begin call to block on</param>
        public void EndApplyFieldFixesRequiringRawMemoryWrites(IAsyncResult result)
        {
            TestPreconditions();
            TaskApplyFieldFixesRequiringRawMemoryWrites task = result as TaskApplyFieldFixesRequiringRawMemoryWrites;
            
            if (task == null)
                throw new ArgumentException("Invalid IAsyncResult argument for EndApplyFieldFixesRequiringRawMemoryWrites");
            
            if (IsMultiThreaded == true)
                task.WaitOne();
            
            if (task.Exception != null)
                task.ThrowException();
        }

        /// <summary>
        /// Queries the Instrument being accessed to determine if any AFI state update might be required
        /// as a result of Memory Block reads/writes that have occurred
        /// </summary>
        /// <param name="side"> Indicated Instrument to be tested </param>
        /// <returns> AFIStateCorrectionStatus indicating if an AFI update is recommended </returns>
        public AFIStateCorrectionStatus GetAFIState(Side side)
        {
            Instrument currentInstrument = _instruments[side];
            // NoCorrectionsNeeded is also what comes back when there is no instrument or the
            // service is missing or closed.
            AFIStateCorrectionStatus retVal = AFIStateCorrectionStatus.NoCorrectionsNeeded;

            if (currentInstrument != null && _programmingService != null && _programmingService.IsOpen)
            {
                // Get AFI State
                retVal = _programmingService.GetAFIState(currentInstrument.AudiologyInstrument);
            }
            return retVal;
        }
        #endregion Memory Block Changes
    }
}
