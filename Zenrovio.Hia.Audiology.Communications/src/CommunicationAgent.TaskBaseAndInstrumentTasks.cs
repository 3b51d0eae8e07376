/*
 * Runs queued instrument tasks and defines a set of concrete tasks that talk to hearing
 * instruments through the agent's programming service. Execute wraps each task's
 * ExecuteBodyOnCommThread with Started and Completed or failure events, optional timing and byte
 * counters, and wireless statistics snapshots taken at the first and last task of a wireless
 * event. When the body throws, the exception is stored; a not-responding or remote programmer puts
 * the programmer into recovery and marks both instruments NotConnected. Afterwards the task's wait
 * handle is set, callbacks are queued, and a failed write task reports abortWriteTasksWhenDone to
 * its caller. PostProcessOnMainThread later passes the instruments for the task's side to per-task
 * overrides.
 */
using log4net;

using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using Zenrovio.Hia.Audiology.Communications.Statistics;

namespace Zenrovio.Hia.Audiology.Communications
{
    #region CommunicationsAgentProperties

    /// <summary>
    /// Represents our active communication channel with a set of instruments
    /// </summary>
    public partial class CommunicationAgent : ICommunicationAgent
    {
        #endregion CommunicationsAgentProperties

        #region TaskClasses
        #region Task Base Class
        public abstract partial class Task : IAsyncResult
        {
            #region Public Methods

            /// <summary>
            /// Maps the task's Side onto the agent's instruments and passes them in right, left
            /// order. Binaural fills both arguments; for Side.Left the override receives (null,
            /// leftInstrument), and for Side.Right it receives (rightInstrument, null).
            /// </summary>
            public virtual void PostProcessOnMainThread()
            {
                Instrument right = null;
                Instrument left = null;

                if (Side == Side.Binaural || Side == Side.Right)
                {
                    right = _commAgent._instruments[Side.Right];
                }
                if (Side == Side.Binaural || Side == Side.Left)
                {
                    left = _commAgent._instruments[Side.Left];
                }

                PostProcessOnMainThread(right, left);
            }

            /// <summary>
            /// The parameter order here is right, then left, and the public overload passes them
            /// in that order.
            /// </summary>
            internal virtual void PostProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument) { }

            /// <summary>
            /// Runs Execute in abort mode. The body is skipped, but the wait handle is still set,
            /// callbacks fire and the completion event is sent. The abort-writes flag is discarded
            /// because Execute never sets it in abort mode. A task already cancelled returns from
            /// Execute at once, so nothing is signalled.
            /// </summary>
            public void Abort()
            {
                bool abortWriteTasksWhenDone;
                Execute(true, out abortWriteTasksWhenDone);
            }

            /// <summary>
            /// Both fields change under _CancelledLock, so the repeat duration and the cancelled
            /// flag are updated together. After this, Execute returns on entry, so a cancelled task
            /// raises no events, sets no wait handle and fires no callbacks.
            /// </summary>
            public void SilentCancel()
            {
                lock (_CancelledLock)
                {
                    _repeatDuration = TaskExecutive.TimeDiff.Zero;
                    _cancelled = true;
                }
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Order of steps: cancelled check, Started event, initial wireless snapshot, start
            /// time and counters, body, end time and counters, then the failure handling. After
            /// that come completion, wait handle, user callback, wireless callbacks and the
            /// Completed or failure event, and finally the abort-writes decision. Abort mode skips
            /// everything from the Started event through the body.
            /// </summary>
            void Execute(bool abortOperation, out bool abortWriteTasksWhenDone)
            {
                // Starts false, so every early return, success and abort reports that writes need
                // not be aborted. Only the final check can turn it on.
                abortWriteTasksWhenDone = false;

                // Returns before _Completed is touched, so a cancelled task leaves its wait handle
                // unset and no callback runs.
                if (_cancelled)
                {
                    return;
                }

                // Cleared before the body and set to true only after the body or abort, so
                // _Completed reads false for the whole run.
                _Completed = false;

                if (!abortOperation)
                {
                    // Exceptions thrown by event subscribers are swallowed here, so a failing
                    // handler cannot stop the operation from running.
                    if (_sendOperationEvents)
                    {
                        InstrumentEventArgs iea = new InstrumentEventArgs(_operation, InstrumentOperationEvent.Started,
                            _initiator, _side);

                        try
                        {
                            _commAgent.OnInstrumentEvent(iea);
                        }
                        catch
                        {
                            BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                        }
                    }
                    try
                    {
                        // Takes the initial snapshot only for the first task of a wireless event,
                        // only on a wireless programmer and not during shutdown. It is stored in
                        // InitialWirelessInfo so the last task of the event can pair it with its
                        // own end snapshot.
                        if (ShouldGatherWirelessStatistics)
                        {
                            try
                            {
                                if (IsFirstTaskInWirelessEvent && _commAgent.IsProgrammerWireless() &&
                                    !CommunicationAgent.ShutdownInProgress)
                                {
                                    // The inner catch swallows snapshot failures at debug level,
                                    // and the outer catch logs any other failure as an error.
                                    // Neither lets statistics gathering fail the task or skip its
                                    // body.
                                    try
                                    {
                                        CommunicationAgent.InitialWirelessInfo =
                                            GetWirelessStatistics();
                                    }
                                    catch (Exception ex)
                                    {
                                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, ex.ToString());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _commAgent.LogErrorEntry("Failed to gather wireless statistics! - {0}", ex);
                            }
                        }

                        // Declared outside the logging block so the finally block can read
                        // counters again from the same service. It stays null when wireless
                        // logging was off at the start, and then the second read is skipped.
                        IProgrammingService ips = null;
                        if (CommunicationAgent != null && CommunicationAgent.ShouldLogForWireless)
                        {
                            ips = this.CommunicationAgent.GetCurrentProgrammingService();
                            if (ips != null && ips.IsOpen)
                            {
                                // Counters are read into _txBytes and _rxBytes here and again
                                // after the body into the same fields. The values left on the task
                                // are the ones from the later read.
                                ips.GetCommunicationStatistics(out _txBytes, out _rxBytes, true);
                            }
                            // Converts Stopwatch ticks to 100-nanosecond units as timestamp *
                            // 10,000,000 / Frequency. With Frequency 3,000,000, one second
                            // (3,000,000 ticks) becomes 10,000,000. The fallback uses
                            // DateTime.Now.Ticks, which is already in 100-nanosecond units, so
                            // TimeEnded - TimeStarted is comparable in both branches.
                            if (Stopwatch.IsHighResolution)
                            {
                                TimeStarted = Convert.ToUInt64((Stopwatch.GetTimestamp() * 10000000.0) / Stopwatch.Frequency);
                            }
                            else
                            {
                                TimeStarted = Convert.ToUInt64(System.DateTime.Now.Ticks);
                            }
                        }

                        // The finally block records the end time and counters even when the body
                        // throws. The exception still reaches the outer catch below.
                        try
                        {
                            ExecuteBodyOnCommThread();
                        }
                        finally
                        {
                            // Takes the same measurements as at the start, so the elapsed time and
                            // byte counts cover only ExecuteBodyOnCommThread.
                            if (CommunicationAgent != null && CommunicationAgent.ShouldLogForWireless)
                            {
                                if (Stopwatch.IsHighResolution)
                                {
                                    TimeEnded = Convert.ToUInt64((Stopwatch.GetTimestamp() * 10000000.0) / Stopwatch.Frequency);
                                }
                                else
                                {
                                    TimeEnded = Convert.ToUInt64(System.DateTime.Now.Ticks);
                                }

                                if (ips != null)
                                {
                                    ips.GetCommunicationStatistics(out _txBytes, out _rxBytes, true);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The stored exception later chooses between the Completed and failure
                        // events and decides whether a write task asks for the remaining writes to
                        // be aborted.
                        _exception = ex;

                        // ProgrammerNotInstalledException only sets Error status. A not-responding
                        // or remote exception starts recovery, but not for TaskProgrammerRecovery
                        // and not when the programmer is already recovering, so a burst of failing
                        // tasks raises one failure event. Any other exception changes no
                        // programmer state.
                        bool noRecoveryRequiredTask = this is TaskProgrammerRecovery;
                        bool programmerNotResponding = IsProgrammerInFailureMode(ex);
                        bool programmerInRecovery =
                            CommunicationAgent.IsProgrammerInRecovery(CommunicationAgent.ProgrammerHandle);

                        if (ex is ProgrammerNotInstalledException)
                        {
                            CommunicationAgent.SetProgrammerStatusIfNecessary(ProgrammerStatus.Error, ex);
                        }
                        else if (programmerNotResponding && !noRecoveryRequiredTask && !programmerInRecovery)
                        {
                            // The recovery flag is set before anything else, so later failing
                            // tasks see programmerInRecovery as true and skip this branch.
                            CommunicationAgent.SetProgrammerInRecovery(CommunicationAgent.ProgrammerHandle);
                            CommunicationAgent.SetProgrammerStatusIfNecessary(ProgrammerStatus.Error, ex);
                            // Both instruments are marked NotConnected whatever this task's side
                            // was, because a failed programmer serves both.
                            Instrument right = _commAgent._instruments[Side.Right];
                            Instrument left = _commAgent._instruments[Side.Left];

                            if (right != null)
                            {
                                right.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                            }

                            if (left != null)
                            {
                                left.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                            }

                            // Defaults to Local with Unknown error. Only a
                            // RemoteProgrammerException switches to Remote and supplies its own
                            // error code, so ProgrammerNotRespondingException is reported as
                            // Local/Unknown.
                            ProgrammerFailureType failureType = ProgrammerFailureType.Local;
                            RemoteProgrammerError remoteProgrammerError = RemoteProgrammerError.Unknown;
                            if (ex is RemoteProgrammerException)
                            {
                                failureType = ProgrammerFailureType.Remote;
                                remoteProgrammerError = ((RemoteProgrammerException)ex).RemoteProgrammerError;
                            }
                            _commAgent.OnProgrammerFailureEvent(new ProgrammerFailureEventArgs(ex.Message, failureType, remoteProgrammerError, ex));
                        }

                        // Runs independently of the recovery branch. On a wireless programmer
                        // where recovery is not treated as connected, a ProtocolException flags
                        // only the instrument on the side it names. Any side other than Left or
                        // Right flags nothing.
                        if ((ex is ProtocolException) && !CommunicationAgent.ShouldTreatRecoveryAsConnected && CommunicationAgent.IsProgrammerWireless())
                        {
                            Side comException = (ex as ProtocolException).Side;

                            if (Side.Left == comException || Side.Right == comException)
                            {
                                CommunicationAgent._instruments[comException].ForceDisconnectOnWirelessIfProtocolException = true;
                            }
                        }
                    }
                }
                else if (!_commAgent.ShutdownInProgress)
                {
                    // The body was skipped. During shutdown no exception is recorded, so the final
                    // event reports Completed rather than a failure.
                    _exception = new OperationAbortedException("The operation was aborted");
                }

                //Intentionally not been set to false again since task instance will be destroyed as soon as execution is complete
                _Completed = true;

                WaitHandle waitHandle;

                // The handle is read and set under _waitHandleMutex. Only ManualResetEvent and
                // AutoResetEvent are accepted; any other type throws out of Execute before the
                // callbacks, wireless callbacks and completion event run.
                lock (_waitHandleMutex)
                {
                    waitHandle = _waitHandle;
                    if (waitHandle != null)
                    {
                        if (waitHandle is ManualResetEvent)
                        {
                            (waitHandle as ManualResetEvent).Set();
                        }
                        else if (waitHandle is AutoResetEvent)
                        {
                            (waitHandle as AutoResetEvent).Set();
                        }
                        else
                        {
                            throw new InvalidOperationException("Unsupported WaitHandle type used in Task object.");
                        }
                    }
                }
                _waitHandle = null;
                // Runs after the wait handle is set, so a thread waiting on the handle may resume
                // before the queued callback executes.
                FireCallbacks();

                // Every task that gathers statistics queues the per-transaction callback. Only the
                // last task of a wireless event also takes an end snapshot, pairs it with
                // InitialWirelessInfo, and hands the pair to the last-event callback
                // asynchronously.
                if (ShouldGatherWirelessStatistics)
                {
                    try
                    {
                        if (_asyncCallbackForWirelessTransaction != null && !CommunicationAgent.ShutdownInProgress)
                        {
                            _asyncCallbackForWirelessTransaction.BeginInvoke(this, null, null);
                        }

                        if (IsLastTaskInWirelessEvent && _asyncCallbackForLastWirelessEvent != null && _commAgent.IsProgrammerWireless() && !CommunicationAgent.ShutdownInProgress)
                        {
                            try
                            {
                                // A failure while building or queuing the end snapshot is logged
                                // at debug level. The outer catch logs any other failure as an
                                // error, and neither affects the task's result.
                                XmlDocument wirelessInfo = GetWirelessStatistics();

                                WirelessStatisticsInformation wirelessStatsInformation
                                    = new WirelessStatisticsInformation(
                                    CommunicationAgent.InitialWirelessInfo,
                                    wirelessInfo);

                                _asyncCallbackForLastWirelessEvent.BeginInvoke(wirelessStatsInformation, null, null);
                            }
                            catch (Exception ex)
                            {
                                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, ex.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _commAgent.LogErrorEntry("Failed to gather wireless statistics! - {0}", ex);
                    }
                }

                // Sends Completed when no exception was stored, and otherwise uses the failure
                // constructor carrying the exception. Subscriber exceptions are logged at Info
                // level and do not propagate.
                if (_sendOperationEvents)
                {
                    InstrumentEventArgs iea;

                    if (_exception == null)
                    {
                        iea = new InstrumentEventArgs(_operation, InstrumentOperationEvent.Completed,
                            _initiator, _side);
                    }
                    else
                    {
                        iea = new InstrumentEventArgs(_operation, _initiator, _side, _exception);
                    }

                    try
                    {
                        _commAgent.OnInstrumentEvent(iea);
                    }
                    catch (Exception ex)
                    {
                        BasicLogManager.GetLogger(this.GetType()).Info("Exception:", ex);
                    }
                }

                // Only a non-aborted run of a write task that failed asks the caller to abort
                // pending writes. The check uses IsWriteTask, not AbortOnWriteFailure, so a write
                // task whose AbortOnWriteFailure is false still sets the flag.
                if (!abortOperation && IsWriteTask && _exception != null)
                {
                    abortWriteTasksWhenDone = true;
                }
            }
            /// <summary>
            /// Returns true for ProgrammerNotRespondingException and RemoteProgrammerException,
            /// including subclasses because it uses "is". Null and every other exception type give
            /// false.
            /// </summary>
            bool IsProgrammerInFailureMode(Exception ex)
            {
                if (ex == null)
                {
                    return false;
                }

                if (ex is ProgrammerNotRespondingException)
                {
                    return true;
                }

                if (ex is RemoteProgrammerException)
                {
                    return true;
                }

                return false;
            }
            /// <summary>
            /// Appends &lt;elementName&gt;elementText&lt;/elementName&gt; under parentNode. The
            /// text goes into a text node, so markup characters in it are escaped when the document
            /// is written.
            /// </summary>
            private void CreateTextElement(XmlDocument doc, XmlNode parentNode, String elementName, String elementText)
            {
                XmlElement element = doc.CreateElement(elementName);
                XmlText textNode = doc.CreateTextNode(elementText);

                parentNode.AppendChild(element);
                element.AppendChild(textNode);
            }

            /// <summary>
            /// Builds a document with a declaration and a WirelessStatistics root holding
            /// ApplicationUserEventKey. When the instrument on Side is connected, it adds an
            /// AidLevels element and copies the element children of the aid statistics, programmer
            /// statistics and channel data documents. When the instrument is not connected, the
            /// root holds only the key.
            /// </summary>
            private XmlDocument GetWirelessStatistics()
            {
                XmlDocument doc = new XmlDocument();

                XmlDeclaration newChild = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement wirelessStatisticsElements = doc.CreateElement("WirelessStatistics");

                // DocumentElement is still null here, so the declaration becomes the first child.
                // The root is then appended after it.
                doc.InsertBefore(newChild, doc.DocumentElement);
                doc.AppendChild(wirelessStatisticsElements);

                CreateTextElement(doc, wirelessStatisticsElements, "ApplicationUserEventKey", ApplicationUserEventKey.ToString());

                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();

                if (ips.IsInstrumentConnected(Side))
                {
                    // Runs the aid-levels body directly on the current thread rather than through
                    // Execute, so that nested task raises no events, sets no wait handle and
                    // gathers no statistics of its own.
                    TaskGetWirelessAidLevels taskGet = new TaskGetWirelessAidLevels(null, null, CommunicationAgent, Side);
                    taskGet.ExecuteBodyOnCommThread();
                    WirelessAidLevels aidLevels = taskGet.GetLevels();

                    XmlNode aidLevelsNode = doc.CreateElement("AidLevels");

                    wirelessStatisticsElements.AppendChild(aidLevelsNode);
                    // Uses the invariant culture so the numbers are formatted the same on every
                    // machine locale, for example with a period as the decimal separator.
                    CreateTextElement(doc, aidLevelsNode, "BatteryLevel", aidLevels.BatteryLevel.ToString(CultureInfo.InvariantCulture));
                    CreateTextElement(doc, aidLevelsNode, "BatteryPercent", aidLevels.BatteryPercent.ToString(CultureInfo.InvariantCulture));
                    CreateTextElement(doc, aidLevelsNode, "SignalLevel", aidLevels.SignalLevel.ToString(CultureInfo.InvariantCulture));
                    CreateTextElement(doc, aidLevelsNode, "NoiseLevel", aidLevels.NoiseLevel.ToString(CultureInfo.InvariantCulture));
                    CreateTextElement(doc, aidLevelsNode, "WirelessChannel", aidLevels.WirelessChannel.ToString(CultureInfo.InvariantCulture));

                    // The HIAInstrument view provides the InstrumentAddress passed to the aid
                    // statistics query.
                    var instrument = CommunicationAgent._instruments[Side].AudiologyInstrument as HIAInstrument;

                    // get aid statistics
                    foreach (System.Xml.XmlNode childNode in
                        ips.GetWirelessAidStatistics(CommunicationAgent._instruments[Side].HiaAudiologyInstrumentHandle,
                            CommunicationAgent._instruments[Side].AudiologyInstrument,
                            instrument.InstrumentAddress).ChildNodes)
                    {
                        // Only element nodes are copied, so text, comments or declarations at the
                        // top level of the source document are dropped. ImportNode with deep set
                        // to true copies each element with its whole subtree into this document.
                        if (childNode.NodeType == XmlNodeType.Element)
                        {
                            doc.DocumentElement.AppendChild(doc.ImportNode(childNode, true));
                        }
                    }

                    // get wireless programmer statistics
                    foreach (System.Xml.XmlNode childNode in
                        ips.GetWirelessProgrammerStatistics().ChildNodes)
                    {
                        if (childNode.NodeType == XmlNodeType.Element)
                        {
                            doc.DocumentElement.AppendChild(doc.ImportNode(childNode, true));
                        }
                    }

                    // get wireless programmer channel data
                    foreach (System.Xml.XmlNode childNode in
                        ips.GetWirelessProgrammerChannelData().ChildNodes)
                    {
                        if (childNode.NodeType == XmlNodeType.Element)
                        {
                            doc.DocumentElement.AppendChild(doc.ImportNode(childNode, true));
                        }
                    }
                }
                return (doc);
            }

            /// <summary>
            /// Queues the user callback through delegate BeginInvoke, passing this task as the
            /// IAsyncResult. A failure to queue it is swallowed. Overrides can change or add
            /// notification after completion.
            /// </summary>
            protected virtual void FireCallbacks()
            {
                if (_asyncCallback != null)
                {
                    try
                    {
                        _asyncCallback.BeginInvoke(this, null, null);
                    }
                    catch
                    {
                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                    }
                }
            }
            #endregion

            /// <summary>
            /// Records one transaction for a finished task; any failure while computing or storing
            /// it is swallowed. The rate is bits * 10,000,000 / elapsed 100-nanosecond units. For
            /// example, 1,000 sent and 250 received bytes give 10,000 bits; over 5,000,000 units
            /// (0.5 s) that yields 20,000, which is stored as milliBPS.
            /// </summary>
            internal void LogWirelessStatisticsTransaction(IAsyncResult ar)
            {
                CommunicationAgent.Task task = ar as CommunicationAgent.Task;

                if (task.ShouldGatherWirelessStatistics)
                {
                    try
                    {
                        // The elapsed time is task.TimeEnded minus TimeStarted of this instance.
                        int milliBPS = Convert.ToInt32(((Convert.ToDouble(((task.TxBytes + task.RxBytes) * 8) * 10000000)) / (Convert.ToDouble(task.TimeEnded - TimeStarted))));

                        CommunicationAgent._communicationsStatistics.CreateTransaction(task.ApplicationUserEventKey,
                            task.TransactionSequenceNumber, task.GetType().Name, task.TimeStarted, task.TimeEnded, milliBPS,
                            Convert.ToInt32(task.TxBytes), Convert.ToInt32(task.RxBytes), task.Exception == null,
                            task.Exception == null ? null : task.Exception.ToString());
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        #region Get Program
        /// <summary>
        /// Fills a side-to-status map for a read-only poll. A failed poll never asks for writes to
        /// be aborted. The task can repeat on a fixed period and can be throttled by a polling
        /// interval that the agent checks before pinging.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public class TaskGetInstrumentConnectionStatus : Task
        {
            #region Private Fields

            /// <summary>
            /// Rebuilt at the start of every run, so repeated executions of one instance never hit
            /// a duplicate key on Add.
            /// </summary>
            private Dictionary<Side, InstrumentConnectionStatus> _statusDictionary;
            /// <summary>
            /// Null unless an appId constructor was used. It is passed unchanged to every
            /// connection query.
            /// </summary>
            private int? _appId;

            #endregion

            #region Public Properties

            public override bool IsWriteTask
            {
                get { return false; }
            }

            public override bool AbortOnWriteFailure
            {
                get { return false; }
            }

            public Dictionary<Side, InstrumentConnectionStatus> StatusDictionary
            {
                get { return (_statusDictionary); }
            }

            #endregion

            #region Constructor
            /// <summary>
            /// The polling interval defaults to a zero TimeSpan and is handed to
            /// ShouldExecutePingTask on each run.
            /// </summary>
            public TaskGetInstrumentConnectionStatus(AsyncCallback userCallback, object stateObject,
                CommunicationAgent commAgent, Side side, TimeSpan pollingInterval = new TimeSpan()) : base(userCallback, stateObject, commAgent, side)
            {
                _pollingInterval = pollingInterval;
            }

            /// <summary>
            /// Chains with a zero interval and then overwrites it, so the interval given here wins.
            /// The repeat period comes from pollFrequency in milliseconds; for example, 2 seconds
            /// becomes TimeDiff.FromMilliseconds(2000).
            /// </summary>
            public TaskGetInstrumentConnectionStatus(AsyncCallback userCallback, object stateObject,
                CommunicationAgent commAgent, Side side, TimeSpan pollFrequency, TimeSpan pollingInterval = new TimeSpan()
                ) :
                this(userCallback, stateObject, commAgent, side, new TimeSpan())
            {
                this._repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(pollFrequency.TotalMilliseconds);
                _pollingInterval = pollingInterval;
            }

            /// <summary>
            /// Same as the first constructor but fixes the application id used by the connection
            /// queries.
            /// </summary>
            public TaskGetInstrumentConnectionStatus(AsyncCallback userCallback, object stateObject,
                CommunicationAgent commAgent, Side side, int appId, TimeSpan pollingInterval = new TimeSpan()) : base(userCallback, stateObject, commAgent, side)
            {
                _appId = appId;
                _pollingInterval = pollingInterval;
            }

            /// <summary>
            /// Combines an application id with a repeat period. As in the other repeating
            /// constructor, the chained call's zero interval is replaced by pollingInterval.
            /// </summary>
            public TaskGetInstrumentConnectionStatus(AsyncCallback userCallback, object stateObject,
                CommunicationAgent commAgent, Side side, int appId, TimeSpan pollFrequency, TimeSpan pollingInterval = new TimeSpan()
                ) :
                this(userCallback, stateObject, commAgent, side, new TimeSpan())
            {
                this._appId = appId;
                this._repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(pollFrequency.TotalMilliseconds);
                _pollingInterval = pollingInterval;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// A throttled ping reports Connected without touching the programmer. A programmer
            /// that is not connected reports NotConnected. Otherwise each requested side is
            /// queried: one side gives one entry, and Binaural gives Right and Left.
            /// </summary>
            public override void ExecuteBodyOnCommThread()
            {
                _statusDictionary = new Dictionary<Side, InstrumentConnectionStatus>();

                if (_commAgent.ShouldExecutePingTask(Side, _pollingInterval))
                {
                    Instrument rightInstrument = CommunicationAgent._instruments[Side.Right];
                    Instrument leftInstrument = CommunicationAgent._instruments[Side.Left];

                    if (_commAgent._lastProgrammerStatus == ProgrammerStatus.Connected)
                    {
                        if (Side == Side.Right || Side == Side.Left)
                        {
                            StatusDictionary.Add(Side, _commAgent.TaskImplGetInstrumentConnection(Side, _appId));
                        }
                        else
                        {
                            StatusDictionary.Add(Side.Right, _commAgent.TaskImplGetInstrumentConnection(Side.Right, _appId));
                            StatusDictionary.Add(Side.Left, _commAgent.TaskImplGetInstrumentConnection(Side.Left, _appId));
                        }
                    }
                    else
                    {
                        // When the programmer is not connected, both instruments are set
                        // NotConnected and both keys are added, even for a single-side task.
                        rightInstrument.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                        leftInstrument.ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                        StatusDictionary.Add(Side.Left, InstrumentConnectionStatus.NotConnected);
                        StatusDictionary.Add(Side.Right, InstrumentConnectionStatus.NotConnected);
                    }
                }
                else
                {
                    // The agent declined to ping within the polling interval, so the requested
                    // sides are assumed Connected.
                    m_log.Info("TaskGetInstrumentConnectionStatus: skipping ping task due to polling interval");

                    if (Side == Side.Right || Side == Side.Left)
                    {
                        StatusDictionary.Add(Side, InstrumentConnectionStatus.Connected);
                    }
                    else
                    {
                        StatusDictionary.Add(Side.Right, InstrumentConnectionStatus.Connected);
                        StatusDictionary.Add(Side.Left, InstrumentConnectionStatus.Connected);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Brand
        /// <summary>
        /// Brands the instrument on _side. It requires a handle, replaces AudiologyInstrument with
        /// the result of Brand, and then refreshes identity and firmware configuration. Identity is
        /// read from the newly returned instrument, so the assignment order matters. It counts as a
        /// write whose failure asks for pending writes to be aborted.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskBrand : Task
        {
            #region Private Fields
            private Zenrovio.Hia.Audiology.Instrument.IAudiologyIdentityMda _audiologyIdentityMda;
            private Zenrovio.Hia.Audiology.Instrument.IFittingMda _fittingMda;
            private bool _MdasOnly;
            private Zenrovio.Hia.Engineering.Instrument.IEngineeringIdentityMda _engineeringIdentityMda;

            #endregion

            #region Constructor
            public TaskBrand(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side, InstrumentOperationInitiator initiator,
                Zenrovio.Hia.Audiology.Instrument.IAudiologyIdentityMda audiologyIdentityMda,
                Zenrovio.Hia.Audiology.Instrument.IFittingMda fittingMda, bool MdasOnly,
                Zenrovio.Hia.Engineering.Instrument.IEngineeringIdentityMda engineeringIdentityMda)
                : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
            {
                _side = side;
                _audiologyIdentityMda = audiologyIdentityMda;
                _fittingMda = fittingMda;
                _MdasOnly = MdasOnly;
                _engineeringIdentityMda = engineeringIdentityMda;
            }
            #endregion

            public override bool IsWriteTask
            {
                get { return (true); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (true); }
            }

            #region Public Methods
            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[_side];

                // Without a handle the task throws before calling the service. Execute stores the
                // exception, and because this is a write task it requests aborting writes.
                if (inst.HiaAudiologyInstrumentHandle == null)
                {
                    throw new InstrumentNotReadException();
                }

                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                inst.AudiologyInstrument = ips.Brand(_side, inst.HiaAudiologyInstrumentHandle, _audiologyIdentityMda,
                    _fittingMda, _MdasOnly, _engineeringIdentityMda);
                inst.AudiologyIdentity = inst.AudiologyInstrument.IdentityMDA;
                inst.FirmwareConfig = ips.GetFirmwareConfiguration(inst.HiaAudiologyInstrumentHandle);
            }
            #endregion
        }

        #endregion

        #region Download Firmware
        #region Download Firmware Transaction
        /// <summary>
        /// Downloads firmware to the instrument on _side and stores the returned definition handle
        /// on it. Its fields are protected so the image-and-config variant can reuse them.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskDownloadFirmwareTransaction : Task
        {
            #region Protected Fields

            protected FirmwareInfo _firmwareInfo;
            protected FirmwareConfigType _config;

            #endregion

            #region Constructor

            public TaskDownloadFirmwareTransaction(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, InstrumentOperationInitiator initiator)
                : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
            {
                this._firmwareInfo = firmwareInfo;
                this._config = config;
            }
            #endregion
            #region Public Methods

            public override bool IsWriteTask
            {
                get { return (true); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (true); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[_side];

                // A missing handle fails the task before any download starts, so no definition
                // handle is replaced.
                if (inst.HiaAudiologyInstrumentHandle == null)
                {
                    throw new InstrumentNotReadException();
                }

                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                inst.FirmwareDefinitionHandle = ips.DownloadFirmware(_firmwareInfo, _side, inst.HiaAudiologyInstrumentHandle, _config);
            }
            #endregion
        }
        #endregion

        #region Download Firmware By Image And Config Transaction
        /// <summary>
        /// Reuses the base fields and adds a block image type, which selects the DownloadFirmware
        /// overload that also takes the image type.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskDownloadFirmwareByImageAndConfigTransaction : TaskDownloadFirmwareTransaction
        {
            private FirmwareBlockImageType _firmwareImageType;

            public TaskDownloadFirmwareByImageAndConfigTransaction(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side, FirmwareInfo firmwareInfo, FirmwareBlockImageType firmwareImageType,
                FirmwareConfigType firmwareConfigType, InstrumentOperationInitiator initiator)
                : base(userCallback, stateObject, commAgent, side, firmwareInfo, firmwareConfigType, initiator)
            {
                this._firmwareImageType = firmwareImageType;
            }

            #region Public Methods

            public override bool IsWriteTask
            {
                get { return (true); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (true); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[_side];

                if (inst.HiaAudiologyInstrumentHandle == null)
                {
                    throw new InstrumentNotReadException();
                }

                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                inst.FirmwareDefinitionHandle = ips.DownloadFirmware(_firmwareInfo, _side, inst.HiaAudiologyInstrumentHandle, _firmwareImageType, _config);
            }
            #endregion
        }
        #endregion

        #region Download Firmware And Hybrid Lab Image Transaction
        /// <summary>
        /// Downloads firmware and a hybrid lab image in one call. It keeps its own fields because
        /// it derives from Task rather than the download transaction.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskDownloadFirmwareAndHybridLabImageTransaction : Task
        {
            #region Private Fields

            private FirmwareInfo _firmwareInfo;
            private FirmwareConfigType _config;

            #endregion

            #region Constructor

            public TaskDownloadFirmwareAndHybridLabImageTransaction(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side, FirmwareInfo firmwareInfo, FirmwareConfigType config, InstrumentOperationInitiator initiator)
                : base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
            {
                this._firmwareInfo = firmwareInfo;
                this._config = config;
            }
            #endregion
            #region Public Methods

            public override bool IsWriteTask
            {
                get { return (true); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (true); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[_side];

                if (inst.HiaAudiologyInstrumentHandle == null)
                {
                    throw new InstrumentNotReadException();
                }

                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                inst.FirmwareDefinitionHandle = ips.DownloadFirmwareAndHybridLabImage(_firmwareInfo, _side, inst.HiaAudiologyInstrumentHandle, _config);
            }
            #endregion
        }
        #endregion
        #endregion

        #region Clear Data Log
        /// <summary>
        /// Clears the data log of the instrument on Side. It is classed as not a write, so a
        /// failure does not request aborting writes. It passes the instrument's handle without
        /// checking it first.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskClearDataLog : Task
        {
            public TaskClearDataLog(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
            }

            public override bool IsWriteTask
            {
                get { return (false); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (false); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[Side];
                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                ips.ClearDataLog(Side, inst.HiaAudiologyInstrumentHandle, inst.AudiologyInstrument);
            }
        }
        #endregion

        #region Set Crosbicros device type
        /// <summary>
        /// Sends a device type value to the instrument on Side. Because it is a write task, a
        /// failure still sets abortWriteTasksWhenDone, even though AbortOnWriteFailure is false.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskSetCrosBiCrosDeviceType : Task
        {
            private readonly Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType crosBiCrosDeviceType;

            public TaskSetCrosBiCrosDeviceType(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType crosBiCrosDeviceType)
                : base(userCallback, stateObject, commAgent, side)
            {
                this.crosBiCrosDeviceType = crosBiCrosDeviceType;
            }

            public override bool IsWriteTask
            {
                get { return (true); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (false); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[this.Side];
                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                ips.SetCrosBiCrosDeviceType(Side, inst.HiaAudiologyInstrumentHandle, inst.AudiologyInstrument, this.crosBiCrosDeviceType);
            }
        }
        #endregion

        #region Reset FBC Initialization (EMOption 17 bit 3)
        /// <summary>
        /// Calls the service reset for the instrument on Side. It is not classed as a write, so its
        /// failure never requests aborting writes.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskResetFBCInitialization : Task
        {
            public TaskResetFBCInitialization(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
            }

            public override bool IsWriteTask
            {
                get { return (false); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (false); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument inst = CommunicationAgent._instruments[Side];
                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                ips.ResetFBCInitialization(Side, inst.HiaAudiologyInstrumentHandle, inst.AudiologyInstrument);
            }
        }
        #endregion

        #region Set Cal And FBC FilterDelay
        /// <summary>
        /// Passes the instrument's handle and audiology instrument, read from the agent at run
        /// time, to the service call. It is not classed as a write.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal class TaskSetCalFBCFilterDelay : Task
        {
            public TaskSetCalFBCFilterDelay(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
            }

            public override bool IsWriteTask
            {
                get { return (false); }
            }

            public override bool AbortOnWriteFailure
            {
                get { return (false); }
            }

            public override void ExecuteBodyOnCommThread()
            {
                IProgrammingService ips = CommunicationAgent.GetInitializedProgrammingService();
                ips.SetCalFBCFilterDelay(Side, CommunicationAgent._instruments[Side].HiaAudiologyInstrumentHandle,
                    CommunicationAgent._instruments[Side].AudiologyInstrument);
            }
        }
        #endregion

        #region Present Tone
        [System.Reflection.Obfuscation(Exclude = true)]
        public partial class TaskPresentTone : Task
        {
            #region Const.
            private const int DefaultLevel = 70;
            #endregion

            #region Private Fields

            private IProgrammingService _ips;
            private Zenrovio.Hia.Audiology.Instrument.IAudiologyIdentityMda _identityMda;
            private Zenrovio.Hia.Audiology.Instrument.IFittingMda _fittingMda;
            private WirelessAidDiscoveryInfo _aidDiscoveryInfo;
            private IAudiologyInstrumentHandle _audInstHandle;
            private Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument _audiologyInstrument;
            private DateTime _dateTimeConnectionInitiated;
            private Side _sideUsed;
            /// <summary>
            /// Captured from the agent when the task is built, so it keeps the programmer handle
            /// that was current at construction.
            /// </summary>
            public string ProgrammerHandle { get; set; }

            private byte _count;
            private int _additionalLevel;
            private int? _frequency;
            private TimeSpan _interval;
            private TimeSpan _duration;
            private TimeSpan _connectionTimeout;
            private Audiogram _officeSystemAudiogram;

            private AsyncCallback _oneTimeSuccessFailCallback;
            private bool _presentToneCancelRequest;
            #endregion

            /// <summary>
            /// Only zero is rejected for count, duration, interval and timeout. additionalLevel
            /// must be 0 through 20 inclusive, so 21 throws ArgumentOutOfRangeException. A null
            /// frequency becomes 3000. Parameters are checked in order, so the first invalid one
            /// decides the exception.
            /// </summary>
            public TaskPresentTone(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                WirelessAidDiscoveryInfo aidDiscoveryInfo, TimeSpan interval, TimeSpan duration, TimeSpan connectionTimeOut,
                byte count, int additionalLevel, int? frequency, Audiogram officeSystemAudiogram, AsyncCallback oneTimeSuccessFailCallback)
                : base(userCallback, stateObject, commAgent, aidDiscoveryInfo.Side)
            {
                this.ProgrammerHandle = _commAgent.ProgrammerHandle;

                // validate count.
                if (count == 0)
                {
                    throw new ArgumentException("Tone must be presented at least once.", "count");
                }
                _count = count;

                // validate additional level.
                if (additionalLevel < 0 || additionalLevel > 20)
                {
                    throw new ArgumentOutOfRangeException("additionalLevel must be 0 <= additionalLevel <= 20", "additionalLevel");
                }
                _additionalLevel = additionalLevel;

                // validate aidDiscoveryInfo.
                if (aidDiscoveryInfo == null)
                {
                    throw new ArgumentNullException("aidDiscoveryInfo");
                }
                _aidDiscoveryInfo = aidDiscoveryInfo;

                // validate duration.
                if (duration == TimeSpan.Zero)
                {
                    throw new ArgumentException("Can not present a tone for a duration of zero.", "duration");
                }
                _duration = duration;

                // validate interval.
                if (interval == TimeSpan.Zero)
                {
                    throw new ArgumentException("Can not present a tone with an interval of zero.", "interval");
                }
                _interval = interval;

                // validate connection timeout.
                if (connectionTimeOut == TimeSpan.Zero)
                {
                    throw new ArgumentException("A connection takes time to occur; a timeout of 0 is not valid.", "connectionTimeout");
                }
                _connectionTimeout = connectionTimeOut;

                // check for optional frequency.
                if (frequency.HasValue)
                {
                    _frequency = frequency;
                }
                else
                {
                    // no frequncy was given, set to default frequency.
                    _frequency = 3000;
                }

                _oneTimeSuccessFailCallback = oneTimeSuccessFailCallback;
                _officeSystemAudiogram = officeSystemAudiogram;
            }

            /// <summary>
            /// A failed tone presentation never sets abortWriteTasksWhenDone, because only write
            /// tasks can.
            /// </summary>
            public override bool IsWriteTask
            {
                get
                {
                    return false;
                }
            }
        }
        #endregion
    }
    #endregion
}
