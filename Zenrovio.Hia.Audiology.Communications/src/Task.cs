/*
 * Defines the abstract base for every unit of work a CommunicationAgent runs, and doubles as the
 * IAsyncResult handed back by the agent's Begin methods. The constructor records the caller's
 * callback, state, agent and side. When the agent logs wireless activity, it also reads the
 * agent's shared statistics object to mark the task as first or last in a wireless event and to
 * assign a transaction sequence number. The Begin methods create the task and call
 * PreProcessOnMainThread on the creating thread. They then either queue it with TaskExecutive or
 * call Execute directly, and the End methods call WaitOne followed by ThrowException.
 * ExecuteBodyOnCommThread resolves the instrument handle for each side and passes them, right
 * first, to an overridable overload that concrete tasks fill in.
 */
using HiPerfTimer = Zenrovio.Hia.Engineering.HiPerfTimer;
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using System.Runtime.InteropServices;
using System.Globalization;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using System.Threading;
using Zenrovio.Framework.Logging;
using log4net;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent
    {

        [System.Reflection.Obfuscation(Exclude = true)]
        public abstract partial class Task : IAsyncResult
        {
            #region Write Task Properties
            /// <summary>
            /// Each concrete task must declare whether it writes to the instrument and whether a
            /// failed write should abort it.
            /// </summary>
            public abstract bool IsWriteTask { get; }
            public abstract bool AbortOnWriteFailure { get; }
            #endregion
            #region member variables
            /// <summary>
            /// The owning agent. Execute() dereferences it without a check, while the constructors
            /// and Execute(out) accept null.
            /// </summary>
            protected CommunicationAgent _commAgent;
            protected AsyncCallback _asyncCallback;
            /// <summary>
            /// Set only on the task that was constructed while the statistics object had
            /// IsAboutToScheduleFinalTask raised; the callback comes from that object.
            /// </summary>
            protected AsyncCallback _asyncCallbackForLastWirelessEvent;
            /// <summary>
            /// Assigned only when wireless statistics are gathered for this task, and then it
            /// always points at LogWirelessStatisticsTransaction.
            /// </summary>
            protected AsyncCallback _asyncCallbackForWirelessTransaction;
            protected object _stateObject;
            /// <summary>
            /// Backs IsCompleted. WaitOne reads it under _waitHandleMutex to decide whether waiting
            /// is needed at all.
            /// </summary>
            protected bool _Completed;
            protected Exception _exception;
            /// <summary>
            /// Guards the check of IsCompleted together with the fetch of the wait handle, so
            /// completion cannot release the handle between the two steps.
            /// </summary>
            readonly private object _waitHandleMutex = new object();
            private WaitHandle _waitHandle;
            internal TimeSpan _pollingInterval;
            /// <summary>
            /// Starts at zero and is exposed read-only through RepeatDuration.
            /// </summary>
            internal TaskExecutive.TimeDiff _repeatDuration = TaskExecutive.TimeDiff.Zero;
            protected bool _firstTaskInWirelessEvent = false;
            protected bool _lastTaskInWirelessEvent = false;
            protected ulong _timeStarted;
            protected ulong _timeEnded;
            protected ulong _txBytes;
            protected ulong _rxBytes;
            /// <summary>
            /// Taken from the statistics object's running sequence when the task is constructed;
            /// otherwise it stays 0.
            /// </summary>
            protected int _transactionSequenceNumber;
            /// <summary>
            /// Guid.Empty means this task is tied to no application user event.
            /// CanGatherWirelessStatistics relies on that.
            /// </summary>
            protected Guid _applicationUserEventKey = Guid.Empty;
            protected bool _cancelled;

            protected object _CancelledLock = new object();
            /// <summary>
            /// Every task starts at Normal priority unless the internal Priority setter changes it.
            /// </summary>
            private TaskPriority _priority = TaskPriority.Normal;
            #endregion

            #region Kernel32 Methods

            /// <summary>
            /// Windows high-resolution counter. Elapsed seconds are a difference of two counter
            /// readings divided by the frequency that QueryPerformanceFrequency reports.
            /// </summary>
            [DllImport("kernel32.dll")]
            protected static extern int QueryPerformanceCounter(ref ulong x);
            [DllImport("kernel32.dll")]
            protected static extern int QueryPerformanceFrequency(ref ulong x);

            #endregion

            #region asynchronous protocol methods
            /// <summary>
            /// Must be set before AsyncWaitHandle is first read, because the handle is created once
            /// and cached. An AutoResetEvent releases one waiter per signal, and a ManualResetEvent
            /// releases all of them.
            /// </summary>
            protected bool UseAutoResetEvent { get; set; }

            #endregion asynchronous protocol methods
            #region IAsyncResult Members

            public object AsyncState
            {
                get { return _stateObject; }
            }

            /// <summary>
            /// Reports false even on the single-threaded path, where Execute runs on the caller's
            /// thread before the Begin method returns.
            /// </summary>
            public bool CompletedSynchronously
            {
                get { return (false); }
            }

            public bool IsCompleted
            {
                get
                {
                    return (_Completed);
                }
            }

            /// <summary>
            /// Tasks that are not tied to an instrument side use Side.None. The preprocessing and
            /// body methods then resolve no instruments.
            /// </summary>
            public Task(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
                : this(userCallback, stateObject, commAgent, Side.None)
            {
            }

            public Task(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            {
                _stateObject = stateObject;
                _asyncCallback = userCallback;
                _commAgent = commAgent;
                _side = side;

                // The statistics flags are one-shot: the next task constructed consumes each flag
                // and clears it, so only that task is marked first or last.
                if (commAgent != null && commAgent.ShouldLogForWireless) // this check will catch for startup/shutdown
                {
                    if (commAgent._communicationsStatistics != null)
                    {
                        if (commAgent._communicationsStatistics.IsAboutToScheduleFinalTask == true)
                        {
                            this.IsLastTaskInWirelessEvent = true;
                            _asyncCallbackForLastWirelessEvent = commAgent._communicationsStatistics.GetAsyncCallback();
                            commAgent._communicationsStatistics.IsAboutToScheduleFinalTask = false;
                        }
                        if (commAgent._communicationsStatistics.IsAboutToScheduleInitialTask == true)
                        {
                            this.IsFirstTaskInWirelessEvent = true;
                            commAgent._communicationsStatistics.IsAboutToScheduleInitialTask = false;
                        }
                        // ShouldGatherWirelessStatistics is virtual and is called here, before a
                        // derived constructor body runs. An override must therefore not depend on
                        // fields that the derived constructor sets.
                        if (commAgent._communicationsStatistics.ApplicationUserEventKey != Guid.Empty
                            && this.ShouldGatherWirelessStatistics == true)
                        {
                            // ensure that the ApplicationUserEvent exists for this thread
                            ApplicationUserEvent applicationUserEvent = ApplicationUserEvent.GetApplicationUserEvent(commAgent._communicationsStatistics.ApplicationUserEventKey);
                            // Looks up the event by the shared key and creates it only when
                            // absent, so every task in one event shares a single event record.
                            if (applicationUserEvent == null) // was not found
                            {
                                applicationUserEvent = ApplicationUserEvent.CreateApplicationUserEvent(commAgent._communicationsStatistics.ApplicationUserEventKey,
                                                                                                       commAgent._communicationsStatistics.GetApplicationUserEventType(commAgent._communicationsStatistics.EventType),
                                                                                                       commAgent._communicationsStatistics.EnvironmentInfoKey, commAgent._communicationsStatistics.SessionKey);
                            }
                            TransactionSequenceNumber = commAgent._communicationsStatistics.GetNextTransactionSequence();
                            _applicationUserEventKey = applicationUserEvent.ID;
                            // A task gets a key and a logging callback only when both conditions
                            // above hold. For example, a key of Guid.Empty leaves
                            // _applicationUserEventKey empty and the callback null.
                            _asyncCallbackForWirelessTransaction = new AsyncCallback(LogWirelessStatisticsTransaction);
                        }
                    }
                }
            }

            /// <summary>
            /// Set only by the six-argument constructor. Tasks built through the other constructors
            /// keep the enum's default value.
            /// </summary>
            private readonly InstrumentOperationInitiator _initiator;
            private InstrumentOperation _operation;
            /// <summary>
            /// True only for tasks built with an initiator and an operation.
            /// </summary>
            private bool _sendOperationEvents;
            protected Side _side;

            public Task(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, InstrumentOperationInitiator initiator, Side side, InstrumentOperation operation)
                : this(userCallback, stateObject, commAgent, side)
            {
                _sendOperationEvents = true;
                this._operation = operation;
                this._initiator = initiator;
            }

            /// <summary>
            /// Created lazily and unsignaled on first access. This getter takes no lock itself, and
            /// WaitOne calls it while holding _waitHandleMutex.
            /// </summary>
            public virtual WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (_waitHandle == null)
                    {
                        if (this.UseAutoResetEvent == true)
                        {
                            _waitHandle = new AutoResetEvent(false);
                        }
                        else
                        {
                            _waitHandle = new ManualResetEvent(false);
                        }
                    }
                    return (_waitHandle);
                }
            }

            /// <summary>
            /// Wait for the task to report completion, possibly blocking.
            /// </summary>
            public void WaitOne()
            {
                WaitHandle waitHandle = null;

                // take a reference to the handle variable under the lock, since
                // if the task is completed, it's purposed to be released (nulled).
                lock (_waitHandleMutex)
                {
                    // An already completed task returns at once without creating or touching any
                    // wait handle.
                    if (!IsCompleted)
                    {
                        waitHandle = AsyncWaitHandle;
                    }
                }

                if (waitHandle != null)
                {
                    // Blocks outside the lock, so the code that completes the task can still take
                    // the mutex and signal the handle.
                    waitHandle.WaitOne();
                }
            }
            #endregion IAsyncResult Members

            #region properties
            internal TaskPriority Priority
            {
                get { return (_priority); }
                set { _priority = value; }
            }

            internal TaskExecutive.TimeDiff RepeatDuration
            {
                get { return (_repeatDuration); }
            }

            public Side Side
            {
                get { return (_side); }
                set { _side = value; }
            }

            public InstrumentOperationInitiator Initiator
            {
                get { return (_initiator); }
            }

            /// <summary>
            /// Defaults to true. A task must override this to keep going after a programmer
            /// failure.
            /// </summary>
            public virtual bool AbortOnProgrammerFailure
            {
                get { return (true); }
            }

            public System.Exception Exception
            {
                get { return (_exception); }
            }

            public CommunicationAgent CommunicationAgent
            {
                get { return (_commAgent); }
            }   
                 
            public Guid ApplicationUserEventKey
            {
                get { return (_applicationUserEventKey); }
            }                

            public virtual bool ShouldGatherWirelessStatistics
            {
                get { return (false); }
            }

            /// <summary>
            /// True only when the task opts in and the constructor found an event key. An opted-in
            /// task created with no active event reports false.
            /// </summary>
            public bool CanGatherWirelessStatistics
            {
                get { return (this.ShouldGatherWirelessStatistics && this.ApplicationUserEventKey != Guid.Empty); }
            }
            public ulong TimeStarted
            {
                get { return _timeStarted; }
                set { _timeStarted = value; }
            }
            public ulong TimeEnded
            {
                get { return _timeEnded; }
                set { _timeEnded = value; }
            }

            public int TransactionSequenceNumber
            {
                get { return _transactionSequenceNumber; }
                set { _transactionSequenceNumber = value; }
            }

            public bool IsFirstTaskInWirelessEvent
            {
                get { return _firstTaskInWirelessEvent; }
                set { _firstTaskInWirelessEvent = value; }
            }

            public bool IsLastTaskInWirelessEvent
            {
                get { return _lastTaskInWirelessEvent; }
                set { _lastTaskInWirelessEvent = value; }
            }
            public ulong TxBytes
            {
                get { return _txBytes; }
            }

            public ulong RxBytes
            {
                get { return _rxBytes; }
            }
            #endregion properties

            #region methods
            /// <summary>
            /// Does nothing when the task finished without error. Otherwise it builds a new
            /// exception of the same runtime type and carries the original as the inner exception.
            /// </summary>
            public void ThrowException()
            {
                // Reconstruct the exception and re-throw it, because many apps depend on catching a NEW exception.
                if (_exception != null)
                {
                    Exception finalException;
                    try
                    {
                        // Note: Communications Exceptions need to be handled seperately to support older app versions which make use of the copy constructors 
                        // which have been removed
                        if (_exception is CommunicationsException)
                        {
                            // And Remote Exception needs that handled part only
                            if (_exception is RemoteProgrammerException)
                            {
                                // Remote programmer exceptions are rebuilt with the message,
                                // server type, error code and original exception, so their type
                                // needs a constructor taking exactly those four arguments.
                                RemoteProgrammerServerType serverType = (_exception as RemoteProgrammerException).ServerType;
                                RemoteProgrammerError remoteProgrammerError = (_exception as RemoteProgrammerException).RemoteProgrammerError;
                                object[] args = { _exception.Message, serverType, remoteProgrammerError, _exception };
                                finalException = (Exception)Activator.CreateInstance(_exception.GetType(), args);
                            }
                            else
                            {
                                // Other CommunicationsException types must have a (Side, string,
                                // Exception) constructor, and the side is copied from the
                                // original.
                                Side exceptionSide = (_exception as CommunicationsException).Side;
                                object[] args = { exceptionSide, _exception.Message, _exception };
                                finalException = (Exception)Activator.CreateInstance(_exception.GetType(), args);
                            }
                        }
                        else if (_exception is DualRealEarMeasurementException)
                        {
                            // contains child exceptions as well which also need handled
                            AudiologyException leftException = (_exception as DualRealEarMeasurementException).LeftException;
                            // Both per-ear child exceptions are passed on, so the rebuilt
                            // exception keeps the left and right details.
                            AudiologyException rightException = (_exception as DualRealEarMeasurementException).RightException;
                            object[] args = { _exception.Message, leftException, rightException, _exception };
                            finalException = (Exception)Activator.CreateInstance(_exception.GetType(), args);

                        }
                        else
                        {
                            // Any other type is rebuilt through a (string, Exception) constructor.
                            object[] args = { _exception.Message, _exception };
                            finalException = (Exception)Activator.CreateInstance(_exception.GetType(), args);
                        }
                    }
                    catch (Exception)
                    {
                        // Used when the exception type lacks the matching constructor or that
                        // constructor throws. The caller then gets an InvalidOperationException
                        // that still carries the original message and exception.
                        finalException = new InvalidOperationException(_exception.Message, _exception);
                    }

                    throw finalException;
                }
            }
            /// <summary>
            /// Timing and start/end logging happen only on the single-threaded path, where the
            /// caller blocks for the whole run. Both branches pass false to the two-argument
            /// overload.
            /// </summary>
            public virtual void Execute(out bool abortWriteTasksWhenDone)
            {
                if ((_commAgent != null) && (_commAgent.IsMultiThreaded == false))
                {
                    // Measures the run so the end log line can report its duration in whole
                    // milliseconds.
                    HiPerfTimer timer = new HiPerfTimer();
                    // The runtime type of the task names the logger.
                    Type type = this.GetType();
                    IBasicLog log = BasicLogManager.GetLogger(type);
                    log.Info("Non-Threaded Start task: " + type.Name + " Side(s): " + Side.ToString());
                    timer.Start();
                    Execute(false, out abortWriteTasksWhenDone);
                    timer.Stop();
                    log.Info("Non-Threaded End Task: Duration: " + timer.DurationInWholeMs.ToString(CultureInfo.InvariantCulture) + " msecs");
                }
                else
                {
                    Execute(false, out abortWriteTasksWhenDone);
                }
            }
            /// <summary>
            /// Only for single-threaded agents, which is why the Begin methods call it only when
            /// IsMultiThreaded is false. The abort flag from Execute(out) is discarded.
            /// </summary>
            public virtual void Execute()
            {
                if (_commAgent.IsMultiThreaded == true)
                {
                    throw new InvalidOperationException("Task.Execute() cannot be called from Multi-Threaded Communication Agent");
                }
                bool abortWriteTasksWhenDoneJunk;
                this.Execute(out abortWriteTasksWhenDoneJunk);
            }

            /// <summary>
            /// Must be called by same thread that calls new on task
            /// </summary>
            public virtual void PreProcessOnMainThread()
            {
                // Binaural fills both instruments, Right or Left fills one, and any other side
                // leaves both null for the overload.
                Instrument rightInstrument = null;
                Instrument leftInstrument = null;

                if (Side == Side.Binaural || Side == Side.Right)
                {
                    rightInstrument = CommunicationAgent._instruments[Side.Right];
                }

                if (Side == Side.Binaural || Side == Side.Left)
                {
                    leftInstrument = CommunicationAgent._instruments[Side.Left];
                }

                // The arguments go right first, matching the overload.
                PreProcessOnMainThread(rightInstrument, leftInstrument);

                // Runs on the creating thread, so the aid and programmer details are read before
                // the task is queued.
                if (this.ShouldGatherWirelessStatistics)
                {
                    // add in the Programmer, Aid, and Aid MDA.
                    ApplicationUserEvent applicationUserEvent = ApplicationUserEvent.GetApplicationUserEvent(this.ApplicationUserEventKey);
                    if (applicationUserEvent != null)
                    {
                        // An event that is already complete is skipped, so these details are
                        // recorded only by the first task that preprocesses the event.
                        if (!applicationUserEvent.IsComplete)
                        {
                            CommunicationAgent CA = CommunicationAgent;
                            var aidID = CA.GetAudiologyInstrument(Side);
                            var aidIdentityMda = aidID.IdentityMDA as IAudiologyIdentityMdaV1;
                            Version aidFirmwareVersion = CommunicationAgent.ReadFirmwareVersion(Side);
                            applicationUserEvent.AidInformationID = CommunicationAgent._communicationsStatistics.CreateAidInformation(
                                String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", aidFirmwareVersion.Major, aidFirmwareVersion.Minor, aidFirmwareVersion.Build, aidFirmwareVersion.Revision));

                            applicationUserEvent.AidMDAInformationID = CommunicationAgent._communicationsStatistics.CreateAidMDAInformation(
                                Side.ToString(), 
                                aidIdentityMda.ProductLineId,
                                aidIdentityMda.MatrixPeakOutput,
                                aidIdentityMda.MatrixGain,
                                ((Style)aidIdentityMda.StyleId).ToString(),
                                aidIdentityMda.SerialNumber,
                                aidIdentityMda.ProductFamilyId,
                                aidIdentityMda.DesignGroupId,
                                aidIdentityMda.CircuitFeaturePackageId);

                            // The programmer type comes from the first substring that matches in
                            // the order below. Every test is case-sensitive except the one for
                            // noah. A handle containing both HIPRO and BLEProgrammer counts as
                            // HiPro, and a handle rewritten to TurboHiPro by
                            // CovertHiProProgrammerHandle no longer contains HIPRO.
                            Statistics.Interfaces.ProgrammerType programmerType;
                            if (CommunicationAgent.ProgrammerHandle.Contains("HIPRO"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.HiPro;
                            }
                            else if (CommunicationAgent.ProgrammerHandle.ToLower(CultureInfo.InvariantCulture).Contains("noah"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.NOAHlink;
                            }
                            else if (CommunicationAgent.ProgrammerHandle.Contains("CompactFlash2"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.CompactFlash;
                            }
                            else if (CommunicationAgent.ProgrammerHandle.Contains("SpeedPortProgrammer"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.SpeedPort;
                            }
                            else if(CommunicationAgent.ProgrammerHandle.Contains("USBWirelessProgrammer"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.SHARC;
                            } 
                            else if (CommunicationAgent.ProgrammerHandle.Contains("Sharc2Programmer"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.Sharc2Programmer;
                            }
                            else if (CommunicationAgent.ProgrammerHandle.Contains("BLEProgrammer"))
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.BLEProgrammer;
                            }
                            else
                            {
                                programmerType = Statistics.Interfaces.ProgrammerType.Unknown;
                            }

                            // Setting both information IDs above is expected to complete the
                            // event, and their Value properties are read here. If the event is
                            // still not complete, an ApplicationException is thrown.
                            if (applicationUserEvent.IsComplete)
                            {
                                CommunicationAgent._communicationsStatistics.CreateApplicationUserEvent(applicationUserEvent.ID, applicationUserEvent.ApplicationUserEventTypeID,
                                    applicationUserEvent.EnvironmentInfoID, applicationUserEvent.SessionID, applicationUserEvent.AidMDAInformationID.Value, applicationUserEvent.AidInformationID.Value,
                                    applicationUserEvent.StartTime);
                                // The version dictionary must contain the keys Application and
                                // Hardware, because both are indexed directly and a missing key
                                // throws.
                                Dictionary<string, Version> programmerVersionInfo = CommunicationAgent.ReadProgrammerVersionInfo(true);
                                applicationUserEvent.HardwareProgrammerID = CommunicationAgent._communicationsStatistics.CreateHardwareProgrammer(applicationUserEvent.ID,
                                    programmerType,
                                    programmerVersionInfo["Application"].ToString(),
                                    programmerVersionInfo["Hardware"].ToString(),
                                    CommunicationAgent.ReadProgrammerSerialNumber(true));
                            }
                            else
                            {
                                throw new ApplicationException("The application user event should be complete at this point!");
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Hook for tasks that need the resolved instruments on the creating thread. The base
            /// version does nothing.
            /// </summary>
            internal virtual void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
            {
                //Do nothing for now
            }

            /// <summary>
            /// Used to perform Task required functionality. Handles any generic Task setup needed (calling a Programrer or HiaInstrument).
            /// This function is called by the Tasking infrastructure, prior to exececuteing a derived classes "DocoreTaskAction" method.
            /// </summary>
            public virtual void ExecuteBodyOnCommThread()
            {
                // Mirrors PreProcessOnMainThread but passes instrument handles instead of
                // instruments. A side other than Binaural, Right or Left passes two null handles.
                Instrument rightInstrument = null;
                Instrument leftInstrument = null;
                IAudiologyInstrumentHandle leftHandle = null;
                IAudiologyInstrumentHandle rightHandle = null;

                if (Side == Side.Binaural || Side == Side.Right)
                {
                    rightInstrument = CommunicationAgent._instruments[Side.Right];
                    rightHandle = rightInstrument.HiaAudiologyInstrumentHandle;
                }

                if (Side == Side.Binaural || Side == Side.Left)
                {
                    leftInstrument = CommunicationAgent._instruments[Side.Left];
                    leftHandle = leftInstrument.HiaAudiologyInstrumentHandle;
                }

                // Like the preprocessing step, the handles go right first, matching the overload.
                ExecuteBodyOnCommThread(CommunicationAgent.GetInitializedProgrammingService(), rightHandle, leftHandle);
            }

            /// <summary>
            /// Concrete tasks override this to talk to the programming service. The base version
            /// does nothing, so a task that does not override it completes without any instrument
            /// traffic.
            /// </summary>
            protected virtual void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
            {
            }
            #endregion methods

        }

    }
}
