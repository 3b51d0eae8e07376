/*
 * Exposes the communication agent's session, wireless diagnostics, connection-status and
 * programmer-detection operations as Begin/End pairs, plus blocking wrappers that call Begin and
 * then End. Each Begin builds a Task subclass carrying the caller's callback and state, then
 * either queues it on the shared TaskExecutive or runs it inline on the caller's thread, and
 * returns the task itself as the IAsyncResult. The matching End casts that result back to the same
 * task type, waits for it or cancels it, and rethrows any exception the task recorded; where there
 * is a result, End reads it from the task. Per-side instrument state lives in the _instruments
 * table: TaskImplGetInstrumentConnection updates its ConnectionStatus and the status getters read
 * it. The static detection methods need no agent instance and take the threading mode as an
 * argument.
 */
#region Using declarations

using System;
using System.Collections;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
#endregion

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// Provides common communication features between clients and hearing instruments or hidden libraries.
	/// Allows clients to connect to, disconnect from, and control communications with hearing instruments, and to
    /// query the programmer.  Returns IAudiologyInstruments corresponding to the requested SessionID.
	/// </summary>
	public partial class CommunicationAgent : ICommunicationAgent, IDisposable
	{
        /// <summary>
        /// Clobbers the current state of the communications session for the instrument handle.
        /// </summary>
        public void StopSession()
        {
            // Calls the three-argument BeginStopSession with calledExternally false and then ends
            // the result at once, so this call blocks until the stop task has finished and
            // surfaces any exception it raised.
            TestPreconditions();
            IAsyncResult result = BeginStopSession(null, null, false);
            EndStopSession(result);
        }

        /// <param name="userCallback">callback method to be executed when the task is complete</param>
        /// <param name="stateObject">user defined object to be passed to callback method</param>
        public IAsyncResult BeginStopSession(AsyncCallback userCallback, object stateObject)
        {
            // Public entry point. It passes calledExternally as true, so the precondition test in
            // the protected overload runs with that flag set.
            return BeginStopSession(userCallback, stateObject, true);
        }

        /// <summary>
        /// In multi-threaded mode the stop task is queued and may still be running when this
        /// returns. In single-threaded mode Execute runs it to completion first, so EndStopSession
        /// has nothing left to wait for. The task object doubles as the IAsyncResult handed to
        /// EndStopSession.
        /// </summary>
        protected IAsyncResult BeginStopSession(AsyncCallback userCallback, object stateObject,
                                                bool calledExternally)
        {
            TestPreconditions(calledExternally);
            Task task = new TaskStopSession(userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            } else
            {
                task.Execute();
            }
            return task;
        }

        /// <summary>
        /// Any IAsyncResult not produced by BeginStopSession fails the cast and raises
        /// ArgumentException. The wait happens only in multi-threaded mode, because in
        /// single-threaded mode Begin already executed the task inline. An exception recorded by
        /// the task is rethrown here on the caller's thread.
        /// </summary>
        public void EndStopSession(IAsyncResult result)
        {
            TestPreconditions();
            TaskStopSession task = result as TaskStopSession;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndStopSession");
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

        public HAFirmwareFieldUpgradeInfo GetFirmwareUpgradeInfo(Side side)
        {
            // Returns null when no instrument object is held for the side. Otherwise it returns
            // the upgrade info stored on that instrument, without contacting the hardware.
            if (_instruments[side] != null)
            {
                return _instruments[side].FirmwareUpgradeInfo;
            }
            else
            {
                return null;
            }
        }

        public int[] PerformWirelessEnvironmentDiagnostics(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            // Blocking wrapper. The callback, state and calledExternally values pass straight
            // through to Begin, and End then waits (in multi-threaded mode) and returns the
            // diagnostics array.
            TestPreconditions();
            IAsyncResult result = BeginPerformWirelessEnvironmentDiagnostics(userCallback, stateObject, calledExternally);
            return EndPerformWirelessEnvironmentDiagnostics(result);
        }

        public IAsyncResult BeginPerformWirelessEnvironmentDiagnostics(AsyncCallback userCallback, object stateObject,
                                                bool calledExternally)
        {
            // Same dispatch as the stop-session path: the task is queued on TaskExecutive when
            // multi-threaded, otherwise executed inline before the task is returned.
            TestPreconditions(calledExternally);
            Task task = new TaskPerformWirelessEnvironmentDiagnostics(userCallback, stateObject, this);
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

        public int[] EndPerformWirelessEnvironmentDiagnostics(IAsyncResult result)
        {
            // Only a TaskPerformWirelessEnvironmentDiagnostics passes the cast. After the optional
            // wait and exception rethrow, the int array held by the task is returned as is.
            TestPreconditions();
            TaskPerformWirelessEnvironmentDiagnostics task = result as TaskPerformWirelessEnvironmentDiagnostics;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetFrequencyBand");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.Result;
        }

        public IAsyncResult BeginGetWirelessProgrammerChannelData()
		{
            // Convenience overload with no completion callback.
            return BeginGetWirelessProgrammerChannelData(null);
		}

        public IAsyncResult BeginGetWirelessProgrammerChannelData(AsyncCallback userCallback)
        {
            // This Begin queues the task on TaskExecutive without consulting IsMultiThreaded,
            // unlike the stop-session and diagnostics paths. The task is built with a null state
            // object.
            TestPreconditions();
            Task task = new TaskGetWirelessProgrammerChannelData(userCallback, null, this);
                TaskExecutive.Instance.AddTask(task);
            return task;
        }

		public XmlDocument EndGetWirelessProgrammerChannelData(IAsyncResult asyncResult)
		{
			TestPreconditions();
            // Only the task type created by BeginGetWirelessProgrammerChannelData passes this
            // cast; anything else raises ArgumentException.
            TaskGetWirelessProgrammerChannelData task = asyncResult as TaskGetWirelessProgrammerChannelData;
			if (task == null)
			{
				throw new ArgumentException(
				    "Invalid IAsyncResult argument for EndGetWirelessProgrammerChannelData");
			}
			// A task whose RepeatDuration equals TaskExecutive.TimeDiff.Zero is treated as
			// one-shot and waited for. Any other value marks a repeating task, which is cancelled
			// silently instead of being waited on. The recorded exception is rethrown afterwards,
			// and the channel data is then read from the task as an XmlDocument.
			if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
			{
				task.WaitOne();
			}
			else
			{
				task.SilentCancel();
			}

			if (task.Exception != null)
			{
				task.ThrowException();
			}

			return task.GetProgrammerChannelData();
		}

        /// <summary>
        /// Async no-arg version. Default is multi-threaded
        /// </summary>
        /// <returns>channel data of the wireless programmer</returns>
        public XmlDocument GetWirelessProgrammerChannelData()
        {
            // The precondition test receives IsMultiThreaded as its flag. Begin then queues the
            // task and End waits for it, so the call blocks until the channel data is available.
            TestPreconditions(IsMultiThreaded);
            IAsyncResult result = BeginGetWirelessProgrammerChannelData();
            return EndGetWirelessProgrammerChannelData(result);
        }

        public IAsyncResult BeginGetWirelessDiscoveryChannelQuality(AsyncCallback userCallback)
        {
            // Always queued on TaskExecutive with a null state object; the quality byte is read
            // later in End.
            TestPreconditions();
            Task task = new TaskGetWirelessDiscoveryChannelQuality(userCallback, null, this);
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        public byte EndGetWirelessDiscoveryChannelQuality(IAsyncResult asyncResult)
        {
            TestPreconditions();
            TaskGetWirelessDiscoveryChannelQuality task = asyncResult as TaskGetWirelessDiscoveryChannelQuality;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetWirelessDiscoveryChannelQuality");
            }
            // One-shot tasks (RepeatDuration equal to TimeDiff.Zero) are waited for and repeating
            // ones are silently cancelled. On either path, Quality is read only after any recorded
            // exception has been rethrown.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.Quality;
        }

        /// <summary>
        /// Async no-arg version. Default is multi-threaded
        /// </summary>
        /// <returns>quality of the wireless discovery channel</returns>
        public byte GetWirelessDiscoveryChannelQuality()
        {
            // Blocking wrapper with no callback; it returns the single quality byte from the
            // discovery-channel task.
            TestPreconditions(IsMultiThreaded);
            IAsyncResult result = BeginGetWirelessDiscoveryChannelQuality(null);
            return EndGetWirelessDiscoveryChannelQuality(result);
        }

        public IAsyncResult BeginGetWirelessProgrammingChannelQuality(AsyncCallback userCallback)
        {
            // Same shape as the discovery-channel Begin, but it builds a
            // TaskGetWirelessProgrammingChannelQuality.
            TestPreconditions();
            Task task = new TaskGetWirelessProgrammingChannelQuality(userCallback, null, this);
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        public byte EndGetWirelessProgrammingChannelQuality(IAsyncResult asyncResult)
        {
            TestPreconditions();
            TaskGetWirelessProgrammingChannelQuality task = asyncResult as TaskGetWirelessProgrammingChannelQuality;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetWirelessProgrammingChannelQuality");
            }
            // Waits for a one-shot task or silently cancels a repeating one, then rethrows any
            // recorded exception before returning Quality.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.Quality;
        }

        /// <summary>
        /// Async no-arg version. Default is multi-threaded
        /// </summary>
        /// <returns>quality of the wireless programming channel</returns>
        public byte GetWirelessProgrammingChannelQuality()
        {
            // Blocking wrapper for the programming-channel quality byte.
            TestPreconditions(IsMultiThreaded);
            IAsyncResult result = BeginGetWirelessProgrammingChannelQuality(null);
            return EndGetWirelessProgrammingChannelQuality(result);
        }

        public IAsyncResult BeginConnectAndCreateInstrumentFromDiscovery(AsyncCallback userCallback, object stateObject,
            WirelessAidDiscoveryInfo aidDiscoveryInfo, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback)
        {
            // The task receives the discovery record, the connection timeout and a separate
            // oneTimeCallback alongside the usual userCallback and state. It is always queued on
            // TaskExecutive.
            TestPreconditions();
            TaskConnectAndCreateInstrumentFromDiscovery task = new TaskConnectAndCreateInstrumentFromDiscovery
                (userCallback, stateObject, this, aidDiscoveryInfo, connectionTimeOut, oneTimeCallback);

            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        public IAudiologyInstrument EndConnectAndCreateInstrumentFromDiscovery(IAsyncResult asyncResult)
        {
            TestPreconditions();
            TaskConnectAndCreateInstrumentFromDiscovery task = asyncResult as TaskConnectAndCreateInstrumentFromDiscovery;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult for EndConnectAndCreateInstrumentFromDiscovery");
            }
            // Waits for a one-shot task or silently cancels a repeating one. Instrument is
            // returned only after any recorded exception has been rethrown.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.Instrument;
        }

        public IAudiologyInstrument ConnectAndCreateInstrumentFromDiscovery(WirelessAidDiscoveryInfo aidDiscoveryInfo, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback)
        {
            // Passes a null callback and state, so only oneTimeCallback reaches the task. End then
            // blocks until the instrument has been created or the task fails.
            TestPreconditions(IsMultiThreaded);
            IAsyncResult result = BeginConnectAndCreateInstrumentFromDiscovery(null, null, aidDiscoveryInfo, connectionTimeOut, oneTimeCallback);
            return EndConnectAndCreateInstrumentFromDiscovery(result);
        }

        public IAsyncResult BeginCheckWirelessCommunications(AsyncCallback userCallback, object stateObject, IAudiologyInstrument audiologyInstrument,
            TimeSpan interval, TimeSpan duration, AsyncCallback oneTimeCallback)
        {
            // interval and duration are handed to the task together with the instrument to check.
            // The task is queued on TaskExecutive regardless of IsMultiThreaded.
            TestPreconditions();

            Task task = new TaskCheckWirelessCommunications(userCallback, stateObject, this, audiologyInstrument,
                interval, duration, oneTimeCallback);
            TaskExecutive.Instance.AddTask(task);

            return task;

        }

        public byte EndCheckWirelessCommunication(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskCheckWirelessCommunications task = asyncResult as TaskCheckWirelessCommunications;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndCheckWirelessCommunication");
            }

            // Same wait-or-cancel rule as the other wireless tasks. After that, the
            // failed-transaction percentage the task holds is returned as a byte.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.FailedTransactionPercentage;
        }

        public IAsyncResult BeginRefreshUpdatedWirelessStatistics(AsyncCallback ac, object stateObject, Side side)
        {

            TestPreconditions();

            // Builds a TastGetInstrumentConnectionStatusForStatsUpdate for the given side and
            // queues it; ac is its completion callback.
            TastGetInstrumentConnectionStatusForStatsUpdate task = new TastGetInstrumentConnectionStatusForStatsUpdate(ac, stateObject, this, side);
            TaskExecutive.Instance.AddTask(task);

            return task;  
        }

        public void EndRefreshUpdatedWirelessStatistics(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TastGetInstrumentConnectionStatusForStatsUpdate task = asyncResult as TastGetInstrumentConnectionStatusForStatsUpdate;

            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndRefreshUpdatedWirelessStatistics");
            }

            // Same wait-or-cancel rule as the other wireless tasks. Nothing is returned, so
            // callers learn of a failure only through the rethrown exception.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        public void RefreshUpdatedWirelessStatistics(Side side)
        {
            // Blocking wrapper with no callback or state.
            TestPreconditions();
            IAsyncResult result = BeginRefreshUpdatedWirelessStatistics(null, null, side);
            EndRefreshUpdatedWirelessStatistics(result);

        }

        /// <summary>
        /// Returns the current connection status of the instrument documentation
        /// </summary>
        /// <param name="side">The side from which to retrieve the status</param>
        /// <returns>The InstrumentConnectionStatus of the indicated side/instrument.</returns>
        public InstrumentConnectionStatus GetCurrentInstrumentConnectionStatus(Side side)
        {
            // Delegates to the overload with a null appID, which builds the status task without an
            // application id.
            return GetCurrentInstrumentConnectionStatus(side, null);
        }

        /// <summary>
        /// Returns the Current Instrument Connection Status.
        /// </summary>
        /// <param name="side">The Side to check</param>
        /// <param name="appID">If you are querying a Piccolo Programmer, you need to provide an appID</param>
        /// <returns>The InstrumentConnectionStatus for the desired side</returns>
        public InstrumentConnectionStatus GetCurrentInstrumentConnectionStatus(Side side, int? appID)
        {
            // Seeded with the last stored status so that a value exists if the queue rejects the
            // task. Example: in multi-threaded mode AddTask returns false, so tookTask becomes
            // false, no wait or exception check happens, and the previous ConnectionStatus is
            // returned unchanged.
            InstrumentConnectionStatus retVal = GetLastInstrumentConnectionStatus(side);
            bool tookTask = true;
            Task task = null;
            if (appID != null)
            {
                // A non-null appID selects the TaskGetInstrumentConnectionStatus constructor that
                // takes an application id. Both constructors get TimeSpan.Zero, which makes this a
                // one-shot check.
                int appIdValue = (int)appID;
                // it has a value, passed it through...
                task = new TaskGetInstrumentConnectionStatus(null, null, this, side, appIdValue, TimeSpan.Zero);
            }
            else
            {
                task = new TaskGetInstrumentConnectionStatus(null, null, this, side, TimeSpan.Zero);
            }
            if (IsMultiThreaded)
            {
                TestPreconditions();
                tookTask = TaskExecutive.Instance.AddTask(task);
                if (tookTask)
                {
                    task.WaitOne();
                }
            }
            else
            {
                // In single-threaded mode the task runs inline and tookTask stays true; the
                // executed flag returned by Execute is not examined.
                TestPreconditions(false);
                bool executed;
                task.Execute(out executed);
            }
            if (tookTask)
            {
                if (task.Exception != null)
                {
                    task.ThrowException();
                }
                // The status is read back from the instrument table rather than from the task, so
                // it reflects whatever was stored there during the check.
                retVal = _instruments[side].ConnectionStatus;
            }
            return retVal;
        }

        /// <summary>
        /// Checks the last known instrument connection status.
        /// </summary>
        /// <param name="side">The (information) side to check.</param>
        public InstrumentConnectionStatus GetLastInstrumentConnectionStatus(Side side)
        {
            // Reads the cached status only; no programmer traffic takes place.
            return _instruments[side].ConnectionStatus;
        }

        /// <summary>
        /// Performs one connection check for a side and stores the outcome on the instrument. The
        /// status is Error when the programmer query throws and NotConnected when the query says
        /// no. Otherwise it is Connected, but downgraded to NotConnected for a fully read aid whose
        /// uiEnabled flag came back true. A NotConnected-to-Connected transition triggers firmware
        /// detection, after which the wired-Piccolo flag is recomputed. Any exception captured
        /// along the way is rethrown only after the new status has been saved.
        /// </summary>
        private InstrumentConnectionStatus TaskImplGetInstrumentConnection(Side side, int? appId)
        {
            TestPreconditions(IsMultiThreaded);
            IProgrammingService progService = GetInitializedProgrammingService();
            Instrument instrument = _instruments[side];
            InstrumentConnectionStatus newConnectionStatus;
            InstrumentConnectionStatus oldConnectionStatus = instrument.ConnectionStatus;
            bool uiEnabled = false;
            bool bIsConnected = false;
            Exception e = null;

            try
            {
                // This flag is one-shot. When set, the side is reported as not connected without
                // asking the programmer, and the flag is cleared so that the next check queries
                // normally.
                if (instrument.ForceDisconnectOnWirelessIfProtocolException)
                {
                    bIsConnected = false;
                    instrument.ForceDisconnectOnWirelessIfProtocolException = false;
                }
                else
                {
                    bIsConnected = progService.IsInstrumentConnected(side, instrument.HiaAudiologyInstrumentHandle);
                    // The UI-enable state is fetched only for a connected aid that has both a
                    // handle and an audiology instrument. It is skipped when the firmware config
                    // reports IsSaSSI.
                    if (bIsConnected && instrument.HiaAudiologyInstrumentHandle != null && instrument.AudiologyInstrument != null)
                    {
                        // A failure while reading the UI-enable state is ignored and leaves
                        // uiEnabled false, so it cannot turn a connected result into Error.
                        try
                        {
                            if (!((HIAInstrument)instrument.AudiologyInstrument).FirmwareData.FirmwareConfig.IsSaSSI)
                            {
                                uiEnabled = progService.GetLastUIEnableState(instrument.HiaAudiologyInstrumentHandle);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            } catch (Exception ex)
            {
                // A failure from the connection query is kept in e instead of propagating. That
                // way the status can still be set to Error and saved before e is rethrown at the
                // end.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                e = ex;
                bIsConnected = false;
            }
            if (e != null)
            {
                newConnectionStatus = InstrumentConnectionStatus.Error;
            } else if (bIsConnected)
            {
                newConnectionStatus = InstrumentConnectionStatus.Connected;
                // Only an aid that is both completely read and read-complete is checked against
                // uiEnabled. For example, a connected, read aid with uiEnabled true yields
                // NotConnected, while the same aid still being read stays Connected.
                if (instrument.IsInstrumentCompletelyRead && instrument.IsReadComplete)
                {
                    if (uiEnabled)
                    {
                        LogInfoEntry("Pinging task found an aid that has been read but has the UI enable flag cleared!");
                        newConnectionStatus = InstrumentConnectionStatus.NotConnected;
                    }
                }
            }
            else
            {
                newConnectionStatus = InstrumentConnectionStatus.NotConnected;
            }
                                                
            // Ask for the firmware definition if we didn't get it previously
            if ((e == null) && (oldConnectionStatus == InstrumentConnectionStatus.NotConnected)
                && (newConnectionStatus == InstrumentConnectionStatus.Connected))
            {
                // Detection runs only on the transition from NotConnected to Connected with no
                // earlier error; a change from Error to Connected does not trigger it.
                try
                {
                    // When no appId was passed in, the side's wireless discovery record supplies
                    // one. An AppId of 0 there is ignored, and Detect then receives null.
                    if (!appId.HasValue)
                    {
                        if (WirelessAidDiscoveryInfos != null)
                        {
                            WirelessAidDiscoveryInfo discoveryInfo = WirelessAidDiscoveryInfos.GetValue(side);
                            if (discoveryInfo != null)
                            {
                                if (discoveryInfo.AppId != 0)
                                {
                                    appId = discoveryInfo.AppId;
                                }
                            }
                        }
                    }

                    HybridIdNotFoundException hybridIdException;
                    // Detect can report a missing hybrid id through its out parameter instead of
                    // throwing. Its out value is stored on the instrument as
                    // ExceptionDuringDetect, so a null out value clears the stored one.
                    instrument.FirmwareDefinitionHandle = progService.Detect(side, appId, out hybridIdException);
                    BasicLogManager.GetLogger(GetType()).Info("Detect succeeded. FirwareDefinitionHandle is " + instrument.FirmwareDefinitionHandle);
                    instrument.ExceptionDuringDetect = hybridIdException;
                }
                catch (HybridIdNotFoundException hybridIdNotFoundException)
                {
                    // A thrown HybridIdNotFoundException is handled like the out-parameter case:
                    // it is recorded on the instrument and the status stays Connected.
                    BasicLogManager.GetLogger(GetType()).Info("Detect succeeded. FirwareDefinitionHandle is " + instrument.FirmwareDefinitionHandle);
                    instrument.ExceptionDuringDetect = hybridIdNotFoundException;
                }
                catch (Exception ex)
                {
                    // Any other detection failure downgrades the status to NotConnected and is
                    // kept for rethrowing after the status is saved.
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                    e = ex;
                    newConnectionStatus = InstrumentConnectionStatus.NotConnected;
                }
            }

            BasicLogManager.GetLogger(GetType()).Info("Ping - OrigConnectionStatus = " + oldConnectionStatus + ": NewConnectionStatus = " + newConnectionStatus + ":" + side);

            // Saved before the rethrow below, so GetLastInstrumentConnectionStatus sees this
            // outcome even when the method throws.
            instrument.ConnectionStatus = newConnectionStatus;

            // IsKnownToBeConnectedWiredPiccoloDevice becomes true only when the aid is Connected
            // and the stored ExceptionDuringDetect carries an ApplicationId that
            // PiccoloApplicationIdCheck accepts; every other path sets it false. This method
            // writes ExceptionDuringDetect only during detection, so later checks without a
            // transition reuse the value from the last detect.
            if (newConnectionStatus == InstrumentConnectionStatus.Connected)
            {
                var existEx = instrument.ExceptionDuringDetect;
                if (existEx != null)
                {
                    if (existEx.ApplicationId != null)
                    {
                        if (PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(existEx.ApplicationId.Value))
                        {
                            instrument.IsKnownToBeConnectedWiredPiccoloDevice = true;
                        }
                        else
                        {
                            instrument.IsKnownToBeConnectedWiredPiccoloDevice = false;
                        }
                    }
                    else
                    {
                        instrument.IsKnownToBeConnectedWiredPiccoloDevice = false;
                    }
                }
                else
                {
                    instrument.IsKnownToBeConnectedWiredPiccoloDevice = false;
                }
            }
            else
            {
                instrument.IsKnownToBeConnectedWiredPiccoloDevice = false;
            }

            // Thrown only after the status and the Piccolo flag are stored. e holds either the
            // connection-query failure or a detection failure.
            if (e != null)
            {
                throw e;
            }

            return newConnectionStatus;
        }


        /// <summary>
        /// Starts the task to poll the programmer to see if it is still connected.
        /// </summary>
        /// <param name="pollFrequency">The time to wait between polls of the programmer.</param>
        public IAsyncResult BeginGetProgrammerConnectionStatus(TimeSpan pollFrequency)
        {
            // Starts a programmer-status poll at pollFrequency. Its completion callback is
            // ProgrammerStatusAsyncCallback, which chains an instrument-status check while the
            // programmer reports Connected.
            TestPreconditions();
            Task task = new TaskGetProgrammerStatus(ProgrammerStatusAsyncCallback, null, this, pollFrequency);
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        /// <summary>
        /// Clean up the task to poll the programmer to see if it is still connected.
        /// </summary>
        /// <param name="asyncResult">The result returned when the task was started.</param>
        public void EndGetProgrammerConnectionStatus(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskGetProgrammerStatus task = asyncResult as TaskGetProgrammerStatus;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetProgrammerConnectionStatus");
            }
            // A one-shot poll is waited for and a repeating poll is stopped by a silent cancel.
            // ProgrammerStatusAsyncCallback also calls this method when the programmer is no
            // longer connected.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>
        /// One-shot variant with no callback and a TimeSpan.Zero frequency; its result is read
        /// through EndGetProgrammerStatus.
        /// </summary>
        public IAsyncResult BeginGetProgrammerConnectionStatus()
        {
            TestPreconditions();
            Task task = new TaskGetProgrammerStatus(null, null, this, TimeSpan.Zero);
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        /// <summary>
        /// Always waits, without the repeat check used by EndGetProgrammerConnectionStatus, then
        /// returns the ProgrammerStatus held by the task.
        /// </summary>
        public ProgrammerStatus EndGetProgrammerStatus(IAsyncResult asyncResult)
        {
            TestPreconditions();
            TaskGetProgrammerStatus task = asyncResult as TaskGetProgrammerStatus;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetProgrammerConnectionStatus");
            }
            task.WaitOne();
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.ProgrammerStatus;
        }

        /// <summary>
        /// Executes the given task and waits for it to complete.
        /// </summary>
        public void ExecuteTask<T>(T task) where T : Task
        {
             // Blocks the caller in both threading modes. PreProcessOnMainThread runs on the
             // caller's thread, then the task is queued on TaskExecutive even when IsMultiThreaded
             // is false, and the caller waits on WaitOne. PostProcessOnMainThread follows the
             // exception check, again on the caller's thread.
             TestPreconditions();
             task.PreProcessOnMainThread();
             TaskExecutive.Instance.AddTask(task);
             task.WaitOne();
             if (task.Exception != null)
             {
                 task.ThrowException();
             }
             task.PostProcessOnMainThread();
        }

        /// <summary>
        /// Pre-processing runs on the caller before the task is queued or executed inline.
        /// Post-processing is deferred to EndExecuteTask.
        /// </summary>
        public IAsyncResult BeginExecuteTask<T>(T task) where T : Task
        {
            TestPreconditions();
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

		public void EndExecuteTask<T>(IAsyncResult asyncResult) where T : Task
		{
			// T must be the type passed to BeginExecuteTask or a base of it; otherwise the as-cast
			// yields null and ArgumentException is thrown. Post-processing runs on the caller
			// after the optional wait and the exception rethrow.
			TestPreconditions();
			T task = asyncResult as T;
			if (task == null)
			{
				throw new ArgumentException(
                    "Invalid IAsyncResult argument for task");
			}
		    if (IsMultiThreaded)
		    {
		        task.WaitOne();
		    }
		    if (task.Exception != null)
			{
				task.ThrowException();
			}
			task.PostProcessOnMainThread();
		}

		public void CancelTask<T>(T task) where T : Task
		{
			// SilentCancel is called on the task before Abort.
			TestPreconditions();
			task.SilentCancel();
		    task.Abort();
		}

        /// <summary>
        /// Starts the task to poll the wireless instruments to see if the connection status.
        /// </summary>
        /// <param name="ac">Delegate to notify when the transaction complete</param>
        /// <param name="stateObject"></param>
        public IAsyncResult BeginGetInstrumentConnectionStatus(AsyncCallback ac, object stateObject)
        {
            // Passes Side.Undefined as the side for this overload.
            return BeginGetInstrumentConnectionStatus(ac, stateObject, Side.Undefined);
        }

        /// <summary>
        /// Starts the task to poll the wireless instruments to see if the connection status.
        /// </summary>
        /// <param name="ac">Delegate to notify when the transaction complete</param>
        /// <param name="stateObject"></param>
        /// <param name="side">The side of the instrument to check</param>
        public IAsyncResult BeginGetInstrumentConnectionStatus(AsyncCallback ac, object stateObject, Side side)
        {
            // A TimeSpan.Zero poll frequency makes this a one-shot check.
            return BeginGetInstrumentConnectionStatus(ac, stateObject, side, TimeSpan.Zero);
        }

        /// <summary>
        /// Starts the task to poll the wireless instruments to see if the connection status.
        /// </summary>
        /// <param name="ac">Delegate to notify when the transaction complete</param>
        /// <param name="stateObject"></param>
        /// <param name="side">The side of the instrument to check</param>
        /// <param name="pollFrequency">The time to wait between polls of the instrument.</param>
        public IAsyncResult BeginGetInstrumentConnectionStatus(AsyncCallback ac, object stateObject, Side side, TimeSpan pollFrequency)
        {
            // The task is queued on TaskExecutive in both threading modes, and ac is called when
            // it completes.
            TestPreconditions();
            TaskGetInstrumentConnectionStatus task = new TaskGetInstrumentConnectionStatus(ac, stateObject, this, side, pollFrequency);
            TaskExecutive.Instance.AddTask(task);
            return task;
        }

        /// <summary>
        /// Clean up the task to poll the wireless instruments to see if still connected.
        /// </summary>
        /// <param name="asyncResult">The result returned when the task was started.</param>
        public void EndGetInstrumentConnectionStatus(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskGetInstrumentConnectionStatus task = asyncResult as TaskGetInstrumentConnectionStatus;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetInstrumentConnectionStatus");
            }
            // Same wait-or-cancel rule as above: a repeating status poll is stopped by a silent
            // cancel. ConnectionStatusCallback calls this method as the completion step of each
            // chained check.
            if (task.RepeatDuration == TaskExecutive.TimeDiff.Zero)
            {
                task.WaitOne();
            }
            else
            {
                task.SilentCancel();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        public IAsyncResult BeginGetInstrumentConnectionStatus()
        {
            // Uses no callback, the agent itself as the state object, Side.Undefined and a zero
            // poll frequency.
            return BeginGetInstrumentConnectionStatus(null, this);
        }

        public IDictionary<Side, InstrumentConnectionStatus> EndGetInstrumentConnStatus(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskGetInstrumentConnectionStatus task = asyncResult as TaskGetInstrumentConnectionStatus;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndGetInstrumentConnStatus");
            }
            // Always waits, then returns the per-side status dictionary held by the task.
            task.WaitOne();
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.StatusDictionary;
        }

        /// <summary>
        /// Returns wireless instrument(s) connection status. 
        /// </summary>
        /// <returns>Collection or Wireless Instrument(s) Connection status</returns>
        public IDictionary<Side, InstrumentConnectionStatus> GetInstrumentConnectionStatus()
        {
            // Blocking wrapper that returns the dictionary of statuses from a one-shot check.
            TestPreconditions();
            IAsyncResult result = BeginGetInstrumentConnectionStatus();
            return EndGetInstrumentConnStatus(result);
        }

        /// <summary>
        /// Completion callback of the programmer-status poll. While the programmer reports
        /// Connected it starts an instrument-status check; otherwise it ends the poll through
        /// EndGetProgrammerConnectionStatus, which cancels a repeating task. A recorded task
        /// exception is rethrown at the end in both cases.
        /// </summary>
        private void ProgrammerStatusAsyncCallback(IAsyncResult iar)
        {
            TaskGetProgrammerStatus task = iar as TaskGetProgrammerStatus;
            if (task.ProgrammerStatus == ProgrammerStatus.Connected)
            {
                IProgrammingService progService = GetInitializedProgrammingService();
                if (progService != null)
                {
                    Side sideToCheck = task.Side;
                    bool masterDeviceIsWireless = false;
                    // For a wireless programmer, the check covers only sides whose last stored
                    // status is Connected, combined through SideHelper. If neither side is
                    // Connected, sideToCheck stays Side.None, masterDeviceIsWireless becomes true
                    // and no check is started. A wired programmer checks task.Side instead.
                    if (progService.IsProgrammerWireless())
                    {
                        SideHelper connectedSides = new SideHelper(Side.None);
                        if (GetLastInstrumentConnectionStatus(Side.Left) == InstrumentConnectionStatus.Connected)
                        {
                            connectedSides.Add(Side.Left);
                        }
                        if (GetLastInstrumentConnectionStatus(Side.Right) == InstrumentConnectionStatus.Connected)
                        {
                            connectedSides.Add(Side.Right);
                        }
                        sideToCheck = connectedSides.Side;
                        masterDeviceIsWireless = (sideToCheck == Side.None);
                    }

                    if (!masterDeviceIsWireless)
                    {
                        BeginGetInstrumentConnectionStatus(ConnectionStatusCallback, null, sideToCheck);
                    }
                }
            }
            else
            {
                EndGetProgrammerConnectionStatus(iar);
            }

            if (task.Exception != null)
            {
                throw task.Exception;
            }
        }

        /// <summary>
        /// Completion callback for chained instrument checks. It ends each task, so the wait or
        /// cancellation and the exception rethrow happen for every round.
        /// </summary>
        private void ConnectionStatusCallback(IAsyncResult iar)
        {
            TaskGetInstrumentConnectionStatus task = iar as TaskGetInstrumentConnectionStatus;
            EndGetInstrumentConnectionStatus(iar);
        }

        /// <summary>
        /// Detects all available programmers.
        /// </summary>
        /// <returns>An array of programmer handles</returns>
        public static String[] DetectAllProgrammers(CommunicationsLibrary commLibrary, string[] blackListedAssemblies = null)
        {
            // Defaults to multi-threaded mode.
            return DetectAllProgrammers(commLibrary, CommunicationAgentThreadedState.MultiThreaded, blackListedAssemblies);
        }

        /// <summary>
        /// Returns null instead of waiting when the executive rejects the task (taskAdded false).
        /// TestServicePreconditions runs only in multi-threaded mode.
        /// </summary>
        public static String[] DetectAllProgrammers(CommunicationsLibrary commLibrary, CommunicationAgentThreadedState threadedState, 
                                                                string[] blackListedAssemblies = null)
        {
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                TestServicePreconditions();
            }
            bool taskAdded = false;
            IAsyncResult result = BeginDetectAllProgrammers(commLibrary, blackListedAssemblies, null, null, out taskAdded, threadedState);
            string[] handles = null;
            if (taskAdded)
            {
                handles = EndDetectAllProgrammers(result, threadedState);
            }
            return handles;
        }

        public static IAsyncResult BeginDetectAllProgrammers(CommunicationsLibrary commLibrary, 
                                                            string[] blackListedAssemblies, AsyncCallback userCallback, object stateObject,
                                                            out bool taskAdded)
        {
            // Public overload fixed to multi-threaded mode. taskAdded reports whether the
            // executive accepted the task.
            return BeginDetectAllProgrammers(commLibrary, blackListedAssemblies, userCallback, stateObject,
                                                            out taskAdded, CommunicationAgentThreadedState.MultiThreaded);
        }

        protected static IAsyncResult BeginDetectAllProgrammers(CommunicationsLibrary commLibrary, 
                                                            string[] blackListedAssemblies, AsyncCallback userCallback, object stateObject,
                                                            out bool taskAdded, CommunicationAgentThreadedState threadedState)
        {
            // In multi-threaded mode, taskAdded is whatever AddTask returns. In single-threaded
            // mode the detection task runs inline and taskAdded is always true, so the returned
            // task has already run.
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                TestServicePreconditions();
            }
            Task task = new TaskProgrammerDetectAll(commLibrary, blackListedAssemblies, userCallback, stateObject);
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                taskAdded = TaskExecutive.Instance.AddTask(task); 
            }
            else
            {
                taskAdded = true;
                bool executed;
                task.Execute(out executed);
            }
            return task;
        }

        public static String[] EndDetectAllProgrammers(IAsyncResult asyncResult)
        {
            // Defaults to multi-threaded mode, so the overload it calls waits for the task.
            return EndDetectAllProgrammers(asyncResult, CommunicationAgentThreadedState.MultiThreaded);
        }

        protected static String[] EndDetectAllProgrammers(IAsyncResult asyncResult, CommunicationAgentThreadedState threadedState)
        {
            // Waits only in multi-threaded mode, since the single-threaded Begin executed the task
            // inline. Returns ProgrammerHandles after rethrowing any recorded exception.
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                TestServicePreconditions();
            }
            TaskProgrammerDetectAll task = asyncResult as TaskProgrammerDetectAll;
            if (task == null)
            {
                throw new ArgumentException(
                    "Invalid IAsyncResult argument for EndDetectAllProgrammers");
            }
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.ProgrammerHandles;
        }

        public static String[] DetectAllProgrammerTypes(CommunicationsLibrary commLibrary, ProgrammerType[] programmerTypes)
        {
            // Multi-threaded default for type-filtered detection.
            return DetectAllProgrammerTypes(commLibrary, CommunicationAgentThreadedState.MultiThreaded, programmerTypes);
        }

        public static String[] DetectAllProgrammerTypes(CommunicationsLibrary commLibrary, CommunicationAgentThreadedState threadedState, 
                                                                            ProgrammerType[] programmerTypes)
        {
            // Mirrors DetectAllProgrammers but passes programmerTypes to the task. handles stay
            // null when the executive rejects the task.
            bool taskAdded = false;
            string[] handles = null;
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                TestServicePreconditions();
            }
            IAsyncResult result = BeginDetectAllProgrammerTypes(commLibrary, null, null, out taskAdded, threadedState, programmerTypes);
            if (taskAdded)
            {
                handles = EndDetectAllProgrammerTypes(result, threadedState);
            }
            return handles;
        }
         
        public static IAsyncResult BeginDetectAllProgrammerTypes(CommunicationsLibrary commLibrary, AsyncCallback userCallback,
                                                                object stateObject, out bool taskAdded, ProgrammerType[] programmerTypes)
        {
            // Public overload fixed to multi-threaded mode.
            return BeginDetectAllProgrammerTypes(commLibrary, userCallback,
                                                                stateObject, out taskAdded, CommunicationAgentThreadedState.MultiThreaded, programmerTypes);
        }

        protected static IAsyncResult BeginDetectAllProgrammerTypes(CommunicationsLibrary commLibrary, AsyncCallback userCallback,
                                                                object stateObject, out bool taskAdded, CommunicationAgentThreadedState threadedState, ProgrammerType[] programmreType)
        {
            // Same dispatch as BeginDetectAllProgrammers, but it builds a
            // TaskProgrammerDetectProgrammerTypes from programmreType.
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                TestServicePreconditions();
            }
            Task task = new TaskProgrammerDetectProgrammerTypes(commLibrary, userCallback, stateObject, programmreType);
            if (threadedState == CommunicationAgentThreadedState.MultiThreaded)
            {
                taskAdded = TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                taskAdded = true;
                bool executed;
                task.Execute(out executed);
            }
            return task;
        }

        public static String[] EndDetectAllProgrammerTypes(IAsyncResult asyncResult)
        {
            // Multi-threaded default, so the overload it calls performs the wait.
            return EndDetectAllProgrammerTypes(asyncResult, CommunicationAgentThreadedState.MultiThreaded);
        }
    }
}
