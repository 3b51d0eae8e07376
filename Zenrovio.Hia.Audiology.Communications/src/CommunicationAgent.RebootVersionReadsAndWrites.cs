using System;
using System.Collections.Generic;
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using System.Threading;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        #region IModel File

        public void ValidateREM2ccDataIfApplicable(Side side)
        {
            // After disposal the call returns silently instead of throwing, unlike the operations
            // that go through TestPreconditions.
            if (_isDisposed)
            {
                return;
            }

            Instrument instrument = _instruments [side];
            IProgrammingService programmingService = GetInitializedProgrammingService();

            // Validation runs only when a service is available, an instrument exists on that side,
            // and its definition supports real-ear measurement using the switch. Otherwise nothing
            // happens.
            if (programmingService != null && instrument != null && instrument.AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurementUsingWstSwitch))
            {
                programmingService.ValidateREM2ccData(side, instrument.AudiologyInstrument);
            }
        }

        #region Reboot HearingInstrument Operation

        /// <summary>
        /// BeginRebootHearingInstrument
        /// </summary>
        /// <param name="userCallback"> - the method to call when the asynchronous operation completes</param>
        /// <param name="stateObject"> - user-provided state object that distinguishes this particular asynchronous request from others</param>
        /// <returns></returns>
        public IAsyncResult BeginRebootHearingInstrument(Side side, AsyncCallback userCallback, object stateObject)
        {
            return BeginRebootHearingInstrument(side, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        protected IAsyncResult BeginRebootHearingInstrument(Side side, AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            return BeginRebootHearingInstrument(side, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }

        protected IAsyncResult BeginRebootHearingInstrument(Side side, AsyncCallback userCallback,
            object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            // The calledExternally flag is passed through to TestPreconditions. The public
            // overload passes true, and the blocking RebootHearingInstrument passes false because
            // it has already checked preconditions itself.
            TestPreconditions(calledExternally);

            Task task = new TaskRebootHearingInstrument(userCallback, stateObject, this, side, initiator);
            
            // In multi-threaded mode the task is queued on the shared TaskExecutive and Begin
            // returns at once. Otherwise Execute runs inline, so the task has finished by the time
            // Begin returns.
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndRebootHearingInstrument(IAsyncResult ar)
        {
            TestPreconditions();

            // The result must be the exact task type that the matching Begin created. Any other
            // IAsyncResult is rejected with an ArgumentException.
            TaskRebootHearingInstrument task = ar as TaskRebootHearingInstrument;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskRebootHearingInstrument");
            }

            // WaitOne is needed only when the task was queued. In single-threaded mode Execute
            // already completed inside Begin.
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            // An exception captured by the task is rethrown here on the caller's thread. A task
            // that failed does not complete silently.
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>
        /// Reboots instrument. Calls BeginRebootHearingInstrument and EndRebootHearingInstrument
        /// </summary>
        /// <param name="side"></param>
        public void RebootHearingInstrument(Side side)
        {
            TestPreconditions();

            // Begin and End are called back to back, so this call blocks until the reboot
            // completes or throws.
            IAsyncResult result = BeginRebootHearingInstrument(side, null, null, false);
            EndRebootHearingInstrument(result);
        }

        #endregion
        #region Power Off Instrument Operation

        /// <summary>
        /// Wrapper method, power off instrument
        /// </summary>
        public void PowerOffInstrument(WirelessAidDiscoveryInfo discovery)
        {
            TestPreconditions();
            IAsyncResult task = BeginPowerOffInstrument(discovery);
            EndPowerOffInstrument(task);
        }

        public IAsyncResult BeginPowerOffInstrument(WirelessAidDiscoveryInfo discovery)
        {
            // No callback or state is passed, so callers of this Begin method can only observe
            // completion through the matching End method.
            Task task = new TaskPowerOffInstrument(null, null, this, discovery);

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndPowerOffInstrument(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskPowerOffInstrument task = asyncResult as TaskPowerOffInstrument;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndPowerCycleInstrument");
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

        #endregion
        #region Power Cycle Instrument

        /// <summary>
        /// Wrapper method, power cycle instrument
        /// </summary>
        /// <param name="side"></param>
        public void PowerCycleInstrument(Side side)
        {
            // IsMultiThreaded is passed as the calledExternally flag here, so which checks apply
            // depends on the threading mode rather than on who made the call.
            TestPreconditions(IsMultiThreaded);
            IAsyncResult task = BeginPowerCycleInstrument(side);
            EndPowerCycleInstrument(task);
        }

        public IAsyncResult BeginPowerCycleInstrument(Side side)
        {
            TestPreconditions();
            TaskPowerCycleInstrument task = new TaskPowerCycleInstrument(null, null, this, side);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndPowerCycleInstrument(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskPowerCycleInstrument task = asyncResult as TaskPowerCycleInstrument;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndPowerCycleInstrument");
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

        #endregion
        #region SetCalFBCFilterDelay

        /// <summary>
        /// SetCalFBCFilterDelay
        /// </summary>
        /// <param name="side"></param>
        public void SetCalFBCFilterDelay(Side side)
        {
            IAsyncResult result = BeginSetCalFBCFilterDelay(null, null, false, side);
            EndSetCalFBCFilterDelay(result);
        }

        /// <summary>
        /// BeginSetCalFBCFilterDelay
        /// </summary>
        /// <param name="userCallback"> - the method to call when the asynchronous operation completes</param>
        /// <param name="stateObject"> - user-provided state object that distinguishes this particular asynchronous request from others</param>
        /// <param name="side"></param>
        /// <returns></returns>
        public IAsyncResult BeginSetCalFBCFilterDelay(AsyncCallback userCallback,
            object stateObject, Side side)
        {
            return BeginSetCalFBCFilterDelay(userCallback, stateObject, true, side);
        }

        protected IAsyncResult BeginSetCalFBCFilterDelay(AsyncCallback userCallback,
            object stateObject, bool calledExternally, Side side)
        {
            TestPreconditions(calledExternally);

            // The connection check runs on the calling thread before queuing, so a disconnected
            // instrument fails at Begin rather than inside the task.
            if (_instruments [side].ConnectionStatus != InstrumentConnectionStatus.Connected)
                throw new InstrumentNotRespondingException();

            Task task = new TaskSetCalFBCFilterDelay(userCallback, stateObject, this, side);

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        /// <summary>
        /// EndSetCalFBCFilterDelay
        /// </summary>
        /// <param name="result"> - the IAsyncResult that was returned by the call to BeginSetCalFBCFilterDelay</param>
        public void EndSetCalFBCFilterDelay(IAsyncResult result)
        {
            TestPreconditions();

            TaskSetCalFBCFilterDelay task = result as TaskSetCalFBCFilterDelay;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument");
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

        #endregion

        /// <summary>
        /// Updates the programmer of the Firmware Definition item with the object passed.
        /// </summary>
        /// <param name="firmwareDefinitionHandle"></param>
        public void UpdateProgrammerFirmwareDefinitionProgrammerReference(IFirmwareDefinitionHandle firmwareDefinitionHandle)
        {
            // The field is used directly, so this call requires that a programming service has
            // already been created.
            _programmingService.UpdateProgrammerFirmwareDefinitionProgrammerReference(firmwareDefinitionHandle);
        }

        /// <summary>
        /// Returns if created a programmer service that is not yet disposed. If the programmer service has
        /// not been created, a null object will be returned to limit the spawning of new programer services.
        /// </summary>
        /// <returns></returns>
        public IProgrammingService GetCurrentProgrammingService()
        {
            // If the programming service has been created but disposed, do not use
            if (_programmingService != null && !_programmingService.IsOpen)
            {
                return null;
            }

            return _programmingService;
        }

        /// <summary>
        /// Gets the currently initialized programming service if one had been initialized previously
        /// and is not disposed, otherwise it will create the programming service and return it to the caller.
        /// </summary>
        /// <returns></returns>
        public IProgrammingService GetInitializedProgrammingService()
        {
            // IsMultiThreaded is passed as the calledExternally flag, as in PowerCycleInstrument.
            TestPreconditions(IsMultiThreaded);

            // The service is created and subscribed to only once per agent. After that it is
            // reopened, never recreated, so event subscriptions are not duplicated.
            if (_programmingService == null)
            {
                _programmingService = ProgrammingServiceFactory.Create(_programmerHandle, _blackListedAssemblies);
                SubscribeToProgrammingServiceEvents();
            }

            // The cancellation source is created lazily and shared under the lock, so a
            // CancelOpenProgrammingService call made from another thread before or during Open
            // reaches the same token. Once cancelled, the source is kept, so later opens receive
            // an already-cancelled token.
            CancellationToken openTokenCancellationToken = default(CancellationToken);
            lock (_lockOpenProgrammerServiceCancellationToken)
            {
                if (_openProgrammingServiceCancellationTokenSource == null)
                {
                    _openProgrammingServiceCancellationTokenSource = new CancellationTokenSource();
                }

                openTokenCancellationToken = _openProgrammingServiceCancellationTokenSource.Token;
            }

            // Open runs outside the lock and is skipped when the service is already open, so
            // repeated calls do not reopen an active connection.
            if (!_programmingService.IsOpen)
            {
                _programmingService.Open(openTokenCancellationToken);
            }

            return _programmingService;
        }

        /// <summary>
        /// Cancels opening of the programming service if an async request has been made.
        /// </summary>
        public void CancelOpenProgrammingService()
        {
            lock (_lockOpenProgrammerServiceCancellationToken)
            {
                if (_openProgrammingServiceCancellationTokenSource == null)
                {
                    // Creating the source here when none exists means a cancel requested before
                    // any open still takes effect, because GetInitializedProgrammingService will
                    // reuse this already-cancelled source rather than make a fresh one.
                    _openProgrammingServiceCancellationTokenSource = new CancellationTokenSource();
                }

                // Cancel is called inside the lock so it cannot race with
                // GetInitializedProgrammingService reading or creating the same source.
                _openProgrammingServiceCancellationTokenSource.Cancel();
            }

            LogInfoEntry("Signaling cancellation of open programming service operation.");
        }

        /// <summary>
        /// Reads the specified instrument contents and creates a read transaction from them.
        /// </summary>
        /// <param name="readInstructions">Read Instructions based on the target side read and the content types required.</param>
        /// <returns>IInstrumentReadTransaction which can be used to query the resultant data read.</returns>
        internal IInstrumentReadTransaction TaskImplGetInstrumentRead(ReadTransactionInstructions readInstructions)
        {
            TestPreconditions();

            // The instrument is looked up by the side named in the read instructions, so the
            // instructions decide which ear's handle is read.
            Instrument instrumentL = _instruments [readInstructions.Side];

            // Obtain the service.
            IProgrammingService programmingService = GetInitializedProgrammingService();

            // Read the transaction.
            IInstrumentReadTransaction innerObj = programmingService.ReadAndCreateTransaction(instrumentL.HiaAudiologyInstrumentHandle, readInstructions);

            return innerObj;
        }

        internal void SetProgrammerStatusIfNecessary(ProgrammerStatus status, Exception error)
        {
            // The event fires only when the status actually changes. Repeating the same status
            // with a different error raises nothing, so that error is not reported.
            if (_lastProgrammerStatus != status)
            {
                _lastProgrammerStatus = status;
                OnProgrammerStatusChanged(new ProgrammerStatusEventArgs(_programmerHandle, status, error));
            }
        }

        /// <summary>
        /// Sets the wireless aids discovered, which fires of the WirelessAidsDiscovered event.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="error"></param>
        protected void SetWirelessAidsDiscovered(WirelessAidDiscoveryInfo[] nodes, Exception error)
        {
            OnWirelessAidsDiscovered(new WirelessAidsDiscoveredEventArgs(nodes, error));
        }

        protected internal bool HybridIdsMatch(IAudiologyInstrumentHandle instrumentHandle1, IAudiologyInstrumentHandle instrumentHandle2)
        {
            // The comparison is delegated to the programming service, which is opened first if it
            // is not already open.
            bool match = GetInitializedProgrammingService().HybridIdsMatch(instrumentHandle1, instrumentHandle2);
            return match;
        }

        #region WriteTransaction

        /// <summary>
        /// Blocking call to WriteTransaction
        /// </summary>
        /// <param name="writeTransaction">Instrument data and write instructions</param>
        public void WriteTransaction(IInstrumentWriteTransaction writeTransaction)
        {
            TestPreconditions();
            // false is passed as calledExternally because TestPreconditions has just run for this
            // blocking call.
            IAsyncResult task = BeginWriteTransaction(writeTransaction, null, null, false);
            try
            {
                EndWriteTransaction(task);
            }
            catch (Exception e)
            {
                ProcessFailedTransaction(writeTransaction);

                throw e;
            }
        }

        /// <summary>
        /// Writes the active memory, or all memories if forced, to the instrument.
        /// </summary>
        public void WriteActiveMemoryTransaction(Side side, bool force)
        {
            // Setup the transaction to write the active memory, or all memories if the forced indicator is turned on.
            InstrumentWriteOptions writeOptions = InstrumentWriteOptions.Volatile;
            if (force)
            {
                writeOptions |= InstrumentWriteOptions.ForceAll;
            }

            // The transaction is captured before TestPreconditions runs, so building the
            // transaction does not depend on those checks passing.
            IInstrumentWriteTransaction writeTransaction = CaptureInstrumentWriteTransaction(
                new WriteTransactionInstructions(side,
                                                    InstrumentContentTypes.ActiveMemory,
                                                    writeOptions));

            TestPreconditions();
            IAsyncResult task = BeginWriteActiveMemoryTransaction(writeTransaction, null, null, false);
            try
            {
                EndWriteActiveMemoryTransaction(task);
            }
            catch (Exception e)
            {
                ProcessFailedTransaction(writeTransaction);

                throw e;
            }
        }

        #endregion

        /// <summary>
        /// Ignores the current Hybrid and builds a model for the existing instrument found in the
        /// hardware programmer based on the supplied engineering and audiology identity.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="engineeringIdentityMda"></param>
        /// <returns></returns>
        public IAudiologyInstrument Brand_Unsafe(Side side, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda, bool MdasOnly, IEngineeringIdentityMda engineeringIdentityMda)
        {
            // true is passed as calledExternally, unlike the Brand overloads, which use the
            // parameterless TestPreconditions.
            TestPreconditions(true);
            IAsyncResult task = BeginBrand(side, audiologyIdentityMda, fittingMda, MdasOnly, engineeringIdentityMda, null, null);
            return EndBrand(task);
        }

        /// <summary>
        /// Returns a model for the instrument based on the last known hybrid id loaded from the instrument,
        /// and by supplying additional engineering or audiology identity.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyIdentityMda">Supplies all of the audiology identity, and overrides hybrid (if provided).</param>
        /// <param name="fittingMda"></param>
        /// <param name="MdasOnly"></param>
        /// <returns></returns>
        public IAudiologyInstrument Brand(
            Side side,
            IAudiologyIdentityMda audiologyIdentityMda,
            IFittingMda fittingMda,
            bool MdasOnly)
        {
            TestPreconditions();
            // No engineering identity is supplied, so branding relies on the last known hybrid and
            // the audiology identity given.
            IAsyncResult task = BeginBrand(side, audiologyIdentityMda, fittingMda, MdasOnly, null, null, null, false);
            return EndBrand(task);
        }

        /// <summary>
        /// Returns a model for the instrument based on the last known hybrid id loaded from the instrument,
        /// and by supplying additional engineering or audiology identity.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyIdentityMda">Supplies all of the audiology identity, and overrides hybrid (if provided).</param>
        /// <param name="fittingMda"></param>
        /// <param name="MdasOnly"></param>
        /// <returns></returns>
        public IAudiologyInstrument Brand(
            Side side,
            IAudiologyIdentityMda audiologyIdentityMda,
            IFittingMda fittingMda,
            bool MdasOnly,
            IEngineeringIdentityMda engineeringMDA)
        {
            TestPreconditions();
            // This overload is the same as the one above, except that it forwards an engineering
            // identity.
            IAsyncResult task = BeginBrand(side, audiologyIdentityMda, fittingMda, MdasOnly, engineeringMDA, null, null, false);
            return EndBrand(task);
        }

        #region ReadHybridInfo

        /// <summary>
        /// Returns the cached hybrid ID. If no hybrid is cached, the AsyncOperation command ReadHybrid
        /// will be called in a synchronous manner.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public string ReadHybrid(Side side) //blocking call
        {
            TestPreconditions();

            Instrument instrument = _instruments [side];

            string hybrid = instrument.Hybrid;

            // A null or empty hybrid is treated as not cached and triggers a read. Any non-empty
            // value is returned without contacting the instrument.
            if (String.IsNullOrEmpty(hybrid))
            {
                IAsyncResult result = BeginReadHybrid(side, null, null, InstrumentOperationInitiator.Consumer);
                return EndReadHybrid(result);
            }
            else
            {
                return hybrid;
            }
        }

        protected IAsyncResult BeginReadHybrid(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadInstrumentHybrid(userCallback, stateObject, this, side, initiator);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public string EndReadHybrid(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadInstrumentHybrid task = ar as TaskReadInstrumentHybrid;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadFirmwareVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            // The result is read back from the instrument for task.Side rather than from the task,
            // so the read task is expected to store the hybrid on that instrument.
            return _instruments [task.Side].Hybrid;
        }

        #endregion

        #region ReadFirmwareDevelopmentVersionInfo

        /// <summary>
        /// Returns the cached development firmware version information. If no
        /// development firmware version information is cached, the AsyncOperation command
        /// ReadFirmwareDevelopmentVersion will be called in a synchronous manner to populate
        /// the field in the instrument.  If the firmware is not a development version, the
        /// instrument development firmware version will be returned as default.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Version ReadFirmwareDevelopmentVersion(Side side) //blocking call
        {
            TestPreconditions();
            // No cache is consulted. Every call reads the development version from the instrument.
            IAsyncResult result = BeginReadFirmwareDevelopmentVersion(side, null, null, InstrumentOperationInitiator.Consumer);
            return EndReadFirmwareDevelopmentVersion(result);
        }

        protected IAsyncResult BeginReadFirmwareDevelopmentVersion(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadInstrumentFirmwareDevelopmentVersionInfo(userCallback, stateObject, this, side, initiator);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public Version EndReadFirmwareDevelopmentVersion(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadInstrumentFirmwareDevelopmentVersionInfo task = ar as TaskReadInstrumentFirmwareDevelopmentVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadFirmwareDevelopmentVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            // Unlike the other firmware reads, the development version is returned from the task
            // itself rather than from the instrument.
            return task.DevelopmentVersionInfo;
        }

        #endregion

        #region ReadFirmwareVersionInfo

        /// <summary>
        /// Returns the cached firmware version information. If no firmware version
        /// information is cached, it is read from the instrument.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Version ReadFirmwareVersion(Side side) //blocking call
        {
            TestPreconditions();

            Instrument instrument = _instruments [side];

            Version firmwareInfo = instrument.FirmwareVersionInfo;

            // A null version and a default version both count as not cached, so an instrument that
            // reports the default version is read again on every call.
            if (firmwareInfo == null || firmwareInfo.IsDefaultValue())
            {
                IAsyncResult result = BeginReadFirmwareVersion(side, null, null, InstrumentOperationInitiator.Consumer);
                return EndReadFirmwareVersion(result);
            }
            else
            {
                return firmwareInfo;
            }
        }

        protected IAsyncResult BeginReadFirmwareVersion(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadInstrumentFirmwareVersionInfo(userCallback, stateObject, this, side, initiator);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public Version EndReadFirmwareVersion(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadInstrumentFirmwareVersionInfo task = ar as TaskReadInstrumentFirmwareVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadFirmwareVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            // The version comes from the instrument's field, which the read task is expected to
            // populate, not from the task itself.
            return _instruments [task.Side].FirmwareVersionInfo;
        }

        #endregion
        #region ReadProgrammerFirmwareVersion

        /// <summary>
        /// Reads the programmers firmware version information.
        /// </summary>
        /// <returns></returns>
        public string ReadProgrammerFirmwareVersion() //blocking call
        {
            TestPreconditions();
            IAsyncResult result = BeginReadProgrammerFirmwareVersion(null, null, InstrumentOperationInitiator.Consumer);
            return EndReadProgrammerFirmwareVersion(result);
        }

        public IAsyncResult BeginReadProgrammerFirmwareVersion(AsyncCallback userCallback, object stateObject)
        {
            return BeginReadProgrammerFirmwareVersion(userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }

        protected IAsyncResult BeginReadProgrammerFirmwareVersion(AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadProgrammerFirmwareVersionInfo(userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public string EndReadProgrammerFirmwareVersion(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadProgrammerFirmwareVersionInfo task = ar as TaskReadProgrammerFirmwareVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadProgrammerFirmwareVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.ProgrammerFirmwareVersion();
        }
        #endregion

        #region ReadProgrammerHardwareVersion

        public string ReadProgrammerHardwareVersion() //blocking call
        {
            TestPreconditions();
            IAsyncResult result = BeginReadProgrammerHardwareVersion(null, null, InstrumentOperationInitiator.Consumer);
            return EndReadProgrammerHardwareVersion(result);
        }

        public IAsyncResult BeginReadProgrammerHardwareVersion(AsyncCallback userCallback, object stateObject)
        {
            return BeginReadProgrammerHardwareVersion(userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }

        protected IAsyncResult BeginReadProgrammerHardwareVersion(AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadProgrammerHardwareVersionInfo(userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public string EndReadProgrammerHardwareVersion(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadProgrammerHardwareVersionInfo task = ar as TaskReadProgrammerHardwareVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadProgrammerHardwarewareVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.ProgrammerHardwareVersion();
        }

        #endregion

        #region ReadProgrammerSerialNumber
        /// <summary>
        /// Attempts to read the programmer serial number. If use cache field
        /// is set the cache will be checked to see if the serial number exists. If the cache entry already exists that
        /// entry will be returned.
        /// </summary>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public string ReadProgrammerSerialNumber(bool useCache) //blocking call
        {
            TestPreconditions();

            // If the call to use the cache, find the serial number cache entry in memory.
            if (useCache && _programmerSerialNumberCache.ContainsKey(_programmerHandle))
            {
                return _programmerSerialNumberCache [_programmerHandle];
            }

            IAsyncResult result = BeginReadProgrammerSerialNumber(null, null, InstrumentOperationInitiator.Consumer);
            var serial = EndReadProgrammerSerialNumber(result);

            // If the use cache flag was set, cache the information.
            if (useCache)
            {
                _programmerSerialNumberCache [_programmerHandle] = serial;
            }

            return serial;
        }

        /// <summary>
        /// Reads the serial number from the programmer without using the cache.
        /// </summary>
        /// <returns></returns>
        public string ReadProgrammerSerialNumber()    // blocking call
        {
            // Passing false bypasses the cache entirely, so a value cached earlier is neither used
            // nor refreshed.
            return ReadProgrammerSerialNumber(false);
        }

        protected IAsyncResult BeginReadProgrammerSerialNumber(AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadProgrammerSerialNumberInfo(userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public string EndReadProgrammerSerialNumber(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadProgrammerSerialNumberInfo task = ar as TaskReadProgrammerSerialNumberInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadProgrammerSerialNumberInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.ProgrammerSerialNumber();
        }
        #endregion

        #region ReadProgrammerVersionInfo

        /// <summary>
        /// Same as ReadProgrammerVersionInfo but the caller can control whether the information is cached.
        /// </summary>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public Dictionary<string, Version> ReadProgrammerVersionInfo(bool useCache) //blocking call
        {
            TestPreconditions();

            // If the call to use the cache, find the version info cache entry in memory.
            if (useCache && _programmerInfoCache.ContainsKey(_programmerHandle))
            {
                return _programmerInfoCache [_programmerHandle];
            }

            IAsyncResult result = BeginReadProgrammerVersionInfo(null, null, InstrumentOperationInitiator.Consumer);
            var versions = EndReadProgrammerVersionInfo(result);

            // If the use cache flag was set, cache the information.
            if (useCache)
            {
                _programmerInfoCache [_programmerHandle] = versions;
            }

            return versions;
        }

        /// <summary>
        /// Reads the programmer version information. This method calls
        /// ReadProgrammerVersionInfo with false, so the version is not cached.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Version> ReadProgrammerVersionInfo()               //blocking call
        {
            // Passing false means the call neither uses nor updates the version cache.
            return ReadProgrammerVersionInfo(false);
        }

        protected IAsyncResult BeginReadProgrammerVersionInfo(AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            TestPreconditions();

            Task task = new TaskReadProgrammerVersionInfo(userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public Dictionary<string, Version> EndReadProgrammerVersionInfo(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadProgrammerVersionInfo task = ar as TaskReadProgrammerVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadProgrammerVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.ProgrammerVersionInfo();
        }
        #endregion

        #region ReadBootloaderFirmwareVersionInfo

        public Version ReadBootloaderFirmwareVersion(Side side)  // blocking call
        {
            TestPreconditions();
            // false is passed as calledExternally because preconditions were already tested just
            // above.
            IAsyncResult result = BeginBootloaderReadFirmwareVersion(side, null, null, InstrumentOperationInitiator.Consumer, false);
            return EndReadBootloaderFirmwareVersion(result);
        }

        public IAsyncResult BeginBootloaderReadFirmwareVersion(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            return BeginBootloaderReadFirmwareVersion(side, userCallback, stateObject, initiator, true);
        }

        protected IAsyncResult BeginBootloaderReadFirmwareVersion(Side side, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskReadBootloaderFirmwareVersionInfo(userCallback, stateObject, this, side, initiator);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public Version EndReadBootloaderFirmwareVersion(IAsyncResult ar)
        {
            TestPreconditions();

            TaskReadBootloaderFirmwareVersionInfo task = ar as TaskReadBootloaderFirmwareVersionInfo;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskReadFirmwareVersionInfo");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            // The bootloader version is returned from the task and is not stored in any cache
            // here.
            return task.VersionInfo;
        }
        #endregion

        /// <summary>
        /// Determines if a particular version of boot loader firmware is a proper
        /// version with regards to a particular version primary firmware.  This is
        /// a production firmware check, so WdeveloperVersions of a bootloader are
        /// never considered valid for this check as they are compatible with all
        /// WdeveloperVersions of primary firmware.
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="bootLoader"></param>
        /// <returns></returns>
        public bool IsBootloaderProduction(FirmwareVersion firmwareVersion, Version bootLoader)
        {
            TestPreconditions();
            // The service is opened on demand before the compatibility check, so this call may
            // block while connecting.
            IProgrammingService programmingService = GetInitializedProgrammingService();
            return programmingService.IsBootloaderProduction(firmwareVersion, bootLoader);
        }

        public bool IsBootloaderForFirmwareConfigType(FirmwareVersion firmware, Version bootLoader, FirmwareConfigType config)
        {
            TestPreconditions();
            // The service is opened on demand before this check as well.
            IProgrammingService programmingService = GetInitializedProgrammingService();
            return programmingService.IsBootloaderForFirmwareConfigType(firmware, bootLoader, config);
        }

        #region WriteTransaction

        public IAsyncResult BeginWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject)
        {
            return BeginWriteTransaction(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }

        public IAsyncResult BeginWriteTransactionWithChecksum(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject)
        {
            return BeginWriteTransactionWithChecksum(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }

        public IAsyncResult BeginSubjectiveSpaceWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject)
        {
            // The public overload passes true as calledExternally for subjective-space writes.
            return BeginSubjectiveSpaceWriteTransaction(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }

        protected IAsyncResult BeginWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            // Consumer-initiated overloads default calledExternally to true.
            return BeginWriteTransaction(writeTransaction, userCallback, stateObject, initiator, true);
        }

        protected IAsyncResult BeginWriteTransactionWithChecksum(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            return BeginWriteTransactionWithChecksum(writeTransaction, userCallback, stateObject, initiator, true);
        }

        public IAsyncResult BeginWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            return BeginWriteTransaction(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer, calledExternally);
        }

        protected IAsyncResult BeginWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskWriteTransaction(userCallback, stateObject, this, writeTransaction, initiator);

            // Run anything that must happen on the main thread!
            task.PreProcessOnMainThread();

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        protected IAsyncResult BeginWriteTransactionWithChecksum(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskChecksumDependentWriteTransaction(userCallback, stateObject, this, writeTransaction, initiator);

            // Run anything that must happen on the main thread!
            task.PreProcessOnMainThread();

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }


        protected IAsyncResult BeginSubjectiveSpaceWriteTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskSubjectiveSpaceWriteTransaction(userCallback, stateObject, this, writeTransaction, initiator);

            // Run anything that must happen on the main thread!
            task.PreProcessOnMainThread();

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndWriteTransaction(IAsyncResult ar)
        {
            TestPreconditions();

            TaskWriteTransaction task = ar as TaskWriteTransaction;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for TaskWriteTransaction");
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

        #endregion

        #region WriteActiveMemoryTransaction

        public IAsyncResult BeginWriteActiveMemoryTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject)
        {
            return BeginWriteActiveMemoryTransaction(writeTransaction, userCallback, stateObject, InstrumentOperationInitiator.Consumer);
        }

        protected IAsyncResult BeginWriteActiveMemoryTransaction(IInstrumentWriteTransaction writeTransaction, AsyncCallback userCallback, object stateObject, InstrumentOperationInitiator initiator)
        {
            return BeginWriteActiveMemoryTransaction(writeTransaction, userCallback, stateObject, initiator, true);
        }

        #endregion

        #endregion
    }
}
