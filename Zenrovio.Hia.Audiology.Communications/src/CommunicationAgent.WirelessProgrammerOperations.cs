#region Includes

using System;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Engineering.Firmware.Memory;


#endregion

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Class used to interface with HIA.Communications.Instruments
    /// </summary>
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        #region Task Related Public APIs

        #region Discovery Age Out

        /// <summary>
        /// Enables or disables the wireless Age Out Timer.
        /// </summary>
        /// <param name="enableDiscoveryAgeOut">true=Age Out is enabled.<br/> false=Age Out is disabled.</param>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public void EnableDiscoveryAgeOut(bool enableDiscoveryAgeOut)
        {
            TestPreconditions();
            // Internal callers pass false, and the synchronous wrapper then ends the request at
            // once; in single-threaded mode Begin has already run the task inline.
            IAsyncResult asyncResult = BeginEnableDiscoveryAgeOut(null, null, false, enableDiscoveryAgeOut);
            EndEnableDiscoveryAgeOut(asyncResult);
        }

        /// <summary>
        /// Begin enables or disables the wireless Age Out Timer.
        /// </summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <param name="enableDiscoveryAgeOut">true=Age Out is enabled.<br/> false=Age Out is disabled.</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'enable or disable discovery age out' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndEnableDiscoveryAgeOut via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndEnableDiscoveryAgeOut.</returns>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public IAsyncResult BeginEnableDiscoveryAgeOut(AsyncCallback userCallback, object stateObject, bool calledExternally, bool enableDiscoveryAgeOut)
        {
            // calledExternally selects which precondition checks apply: true for client calls,
            // false when the agent calls itself.
            TestPreconditions(calledExternally);

            Task task = new TaskEnableDiscoveryAgeOut(enableDiscoveryAgeOut, userCallback, stateObject, this);
            // In multithreaded mode the task is queued and End must wait on it. Otherwise it runs
            // to completion here on the caller's thread before it is returned.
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
        /// Waits for the pending asynchronous Enable or disable age timer request to complete 
        /// then performs tasks that terminate an asynchronous Enable or disable age timer request.
        /// </summary>
        /// <param name="result">The IAsyncResult instance obtained as a return value from a call to 
        /// BeginEnableDiscoveryAgeOut.<br/> Note the AsyncWaitHandle should
        /// not be accessed after calling EndEnableDiscoveryAgeOut.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndEnableDiscoveryAgeOut(IAsyncResult result)
        {
            TestPreconditions();

            // The cast ties the result to this operation: a result from a different Begin method
            // gets ArgumentException instead of a wrong read.
            TaskEnableDiscoveryAgeOut task = result as TaskEnableDiscoveryAgeOut;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndEnableDiscoveryAgeOut");
            }
            // The wait is skipped in single-threaded mode because Begin has already executed the
            // task inline.
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }
            // A task fault is captured on the task and rethrown here on the caller's thread, not
            // inside the executive.
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        #endregion

        #region Detection Crosstalk

        /// <summary>
        /// Check whether other SHARCs were detected
        /// </summary>
        /// <returns>true if other SHARCs were detected</returns>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public bool AreOtherSharcsDetected()
        {
            TestPreconditions();
            IAsyncResult asyncResult = BeginAreOtherSharcsDetected(null, null, false);
            return EndAreOtherSharcsDetected(asyncResult);
        }

        /// <summary>
        /// Begin check whether other SHARCs were detected
        /// </summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'are other sharcs detected' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndAreOtherSharcsDetected via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndAreOtherSharcsDetected.</returns>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public IAsyncResult BeginAreOtherSharcsDetected(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskAreOtherSharcsDetected(userCallback, stateObject, this);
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
        /// Waits for pending asynchronous 'are other sharcs detected' request to complete 
        /// then performs tasks that terminate an 'are other sharcs detected' request.
        /// </summary>
        /// <param name="result">The IAsyncResult instance obtained as a return value from a call to 
        /// BeginAreOtherSharcsDetected.<br/> Note the AsyncWaitHandle should
        /// not be accessed after calling EndAreOtherSharcsDetected.</param>
        /// <returns>true if other SHARCs are detected</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public bool EndAreOtherSharcsDetected(IAsyncResult result)
        {
            TestPreconditions();

            TaskAreOtherSharcsDetected task = result as TaskAreOtherSharcsDetected;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndAreOtherSharcsDetected");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.AreOtherSharcsDetected;
        }

        #endregion

        #region Remote Control Address Collection



        /// <summary>
        /// Initiate a collection of remote control packets for a period of time.
        /// </summary>
        /// <param name="collectionDuration">Time to remotely collect</param>
        /// <returns>Remote Control Address</returns>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public uint RemoteControlAddressCollection(TimeSpan collectionDuration)
        {
            TestPreconditions();
            // A zero repeat interval is passed, so a synchronous call performs one collection over
            // collectionDuration.
            IAsyncResult asyncResult = BeginRemoteControlAddressCollection(null, null, TimeSpan.Zero, collectionDuration, false);
            EndRemoteControlAddressCollection(asyncResult);
            // The direct cast is safe because Begin always returns a
            // TaskRemoteControlAddressCollection.
            return ((TaskRemoteControlAddressCollection)asyncResult).RemoteControlAddress;
        }

        /// <summary>
        /// Initiate a collection of remote control packets for a period of time.
        /// </summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="taskRepeatInterval">Time to wait between updates</param>
        /// <param name="collectionDuration">Time to remotely collect</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'Remote Control Address Collection' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndRemoteControlAddressCollection via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndRemoteControlAddressCollection.</returns>
        /// <exception cref="CommunicationAgentException">See exception message</exception>
        public IAsyncResult BeginRemoteControlAddressCollection(AsyncCallback userCallback, object stateObject, TimeSpan taskRepeatInterval, TimeSpan collectionDuration, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskRemoteControlAddressCollection(userCallback, stateObject, this, taskRepeatInterval, collectionDuration);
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
        /// Waits for pending asynchronous 'Remote control address Collection'  request to complete 
        /// then performs tasks that terminate an 'Remote control address Collection'  request.
        /// </summary>
        /// <param name="result">The IAsyncResult instance obtained as a return value from a call to 
        /// BeginRemoteControlAddressCollection.<br/> Note the AsyncWaitHandle should
        /// not be accessed after calling EndRemoteControlAddressCollection.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndRemoteControlAddressCollection(IAsyncResult result)
        {
            TestPreconditions();

            TaskRemoteControlAddressCollection task = result as TaskRemoteControlAddressCollection;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndRemoteControlAddressCollection");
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

        #region USB Wireless Programmer Configuration

        /// <summary>
        /// Initiate a 'USB wireless programmer configuration' request.
        /// </summary>
        /// <returns>An IAsyncResult instance that represents asynchronous 'USB wireless programmer configuration' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetUSBWirelessProgrammerConfig via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetUSBWirelessProgrammerConfig.</returns>
        public IAsyncResult BeginGetUSBWirelessProgrammerConfig()
        {
            TestPreconditions();

            Task task = new TaskGetUSBWirelesssProgrammerConfiguration(null, null, this);
            // This request is always queued, even when IsMultiThreaded is false, because End
            // always waits on it; it therefore depends on the task executive running.
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'USB wireless programmer configuration' request to complete 
        /// then performs tasks that terminate an 'USB wireless programmer configuration' request.</summary>
        /// <param name="asyncResult">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetUSBWirelessProgrammerConfig. Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetUSBWirelessProgrammerConfig.</param>
        /// <returns>Xml document that describes 'the USB wireless programmer configuration' request</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument EndGetUSBWirelessProgrammerConfig(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskGetUSBWirelesssProgrammerConfiguration task = asyncResult as TaskGetUSBWirelesssProgrammerConfiguration;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGetUSBWirelessProgrammerConfig");
            }

            // A nonzero RepeatDuration marks a periodic task, which is cancelled here rather than
            // awaited; its result fields then hold whatever the last completed run left in them.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                // The task runs on the executive's thread, so this blocks the caller until that
                // thread signals completion.
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.USBWirelessProgrammerConfiguration;
        }
        
        /// <summary>Gets USB Wireless Programmer Configuration</summary>
        /// <returns>Xml document that describes 'USB wireless programmer configuration'</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument GetUSBWirelessProgrammerConfig()
        {
            // The flag passed here is IsMultiThreaded, not a calledExternally value, so the
            // precondition check changes with the threading mode.
            TestPreconditions(IsMultiThreaded);
          
            IAsyncResult asyncResultNotUsed = BeginGetUSBWirelessProgrammerConfig();
            return EndGetUSBWirelessProgrammerConfig(asyncResultNotUsed);
        }

        #endregion

        #region Wireless Enabled and Firmware Logging Level

        /// <summary>
        /// Initiate a 'set wireless enabled and firmware logging level' request.
        /// </summary>
        /// <param name="enableLogging">0=Wireless commands disabled<br/>>1=Wireless commands enabled</param>
        /// <param name="firmwareLoggingLevel">0x00 None<br/>0x01 Errors only<br/>0x02 Errors and SYNC loss info<br/>0x80 Debug</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'set wireless enabled and firmware logging level' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetWirelessEnabledAndFirmwareLoggingLevel via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetWirelessEnabledAndFirmwareLoggingLevel.</returns>
        public IAsyncResult BeginSetWirelessEnabledAndFirmwareLoggingLevel(bool enableLogging, ushort firmwareLoggingLevel)
        {
            TestPreconditions();
            
            Task task = new TaskSetWirelessEnabledAndFirmwareLoggingLevel(enableLogging, firmwareLoggingLevel, null, null, this);
            // Always queued, never run inline, so this needs the task executive even in
            // single-threaded mode.
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'set wireless enabled and firmware logging level' request to complete 
        /// then performs tasks that terminate an 'set wireless enabled and firmware logging level' request.</summary>
        /// <param name="asyncResult">
        /// The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginSetWirelessEnabledAndFirmwareLoggingLevel. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndSetWirelessEnabledAndFirmwareLoggingLevel.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndSetWirelessEnabledAndFirmwareLoggingLevel(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskSetWirelessEnabledAndFirmwareLoggingLevel task = asyncResult as TaskSetWirelessEnabledAndFirmwareLoggingLevel;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetWirelessEnabledAndFirmwareLoggingLevel");
            }

            // Periodic tasks are cancelled instead of awaited, so an exception from a repeat that
            // never finished is not seen here.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>Set wireless enabled and firmware logging level</summary>
        /// <param name="enableLogging">Enable logging</param>
        /// <param name="firmwareLoggingLevel">Firmware logging level</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void SetWirelessEnabledAndFirmwareLoggingLevel(bool enableLogging, ushort firmwareLoggingLevel)
        {
            TestPreconditions(IsMultiThreaded);
            
            IAsyncResult asyncResultNotUsed = BeginSetWirelessEnabledAndFirmwareLoggingLevel(enableLogging, firmwareLoggingLevel);
            EndSetWirelessEnabledAndFirmwareLoggingLevel(asyncResultNotUsed);
        }

        /// <summary>
        /// Initiate a 'get wireless enabled and firmware logging level' request.
        /// </summary>
        /// <returns>An IAsyncResult instance that represents asynchronous 'get wireless enabled and firmware logging level' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetWirelessEnabledAndFirmwareLoggingLevel via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetWirelessEnabledAndFirmwareLoggingLevel.</returns>
        public IAsyncResult BeginGetWirelessEnabledAndFirmwareLoggingLevel()
        {
            TestPreconditions();
            
            Task task = new TaskGetWirelessEnabledAndFirmwareLoggingLevel(null, null, this);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'get wireless enabled and firmware logging level' request to complete 
        /// then performs tasks that terminate an 'get wireless enabled and firmware logging level' request.</summary>
        /// <param name="asyncResult">
        /// The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetWirelessEnabledAndFirmwareLoggingLevel. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetWirelessEnabledAndFirmwareLoggingLevel.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndGetWirelessEnabledAndFirmwareLoggingLevel(IAsyncResult asyncResult, out bool enableLogging, out ushort firmwareLoggingLevel)
        {
            TestPreconditions();
            
            TaskGetWirelessEnabledAndFirmwareLoggingLevel task = asyncResult as TaskGetWirelessEnabledAndFirmwareLoggingLevel;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetWirelessEnabledAndFirmwareLoggingLevel");
            }

            // A periodic task is cancelled silently, so the out values below come from the last
            // completed run, or keep their defaults if none ran.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            
            // The out parameters are assigned only after ThrowException, so when a task fault is
            // rethrown the caller never receives them.
            enableLogging = task.LoggingEnabled;
            firmwareLoggingLevel = task.FirmwareLoggingLevel;
        }

        /// <summary>Get wireless enabled and firmware logging level</summary>
        /// <param name="enableLogging">Enable logging</param>
        /// <param name="firmwareLoggingLevel">Firmware logging level</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void GetWirelessEnabledAndFirmwareLoggingLevel(out bool enableLogging, out ushort firmwareLoggingLevel)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResultNotUsed = BeginGetWirelessEnabledAndFirmwareLoggingLevel();
            EndGetWirelessEnabledAndFirmwareLoggingLevel(asyncResultNotUsed, out enableLogging, out firmwareLoggingLevel);
        }

        #endregion

        #region Wireless Protocol Error Control Mask

        /// <summary>
        /// Initiate a 'set wireless protocol error control mask' request.
        /// </summary>
        /// <param name="protocolErrorControlMask">Protocol error control mask</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'set wireless protocol error control mask' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetWirelessProtocolErrorControlMask via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetWirelessProtocolErrorControlMask.</returns>
        public IAsyncResult BeginSetWirelessProtocolErrorControlMask(byte protocolErrorControlMask)
        {
            TestPreconditions();

            Task task = new TaskSetWirelessProtocolErrorControlMask(protocolErrorControlMask, null, null, this);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'set wireless protocol error control mask' request to complete 
        /// then performs tasks that terminate an 'set wireless protocol error control mask' request.</summary>
        /// <param name="asyncResult">
        /// The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginSetWirelessProtocolErrorControlMask. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndSetWirelessProtocolErrorControlMask.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndSetWirelessProtocolErrorControlMask(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskSetWirelessProtocolErrorControlMask task = asyncResult as TaskSetWirelessProtocolErrorControlMask;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetWirelessProtocolErrorControlMask");
            }

            // A periodic task is cancelled instead of awaited; only a nonzero RepeatDuration takes
            // this branch.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>Set wireless protocol error control mask</summary>
        /// <param name="protocolErrorControlMask">Protocol error control mask</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void SetWirelessProtocolErrorControlMask(byte protocolErrorControlMask)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResultNotUsed = BeginSetWirelessProtocolErrorControlMask(protocolErrorControlMask);
            EndSetWirelessProtocolErrorControlMask(asyncResultNotUsed);
        }

        #endregion

        #region Wireless Programmer Statistics

        /// <summary>
        /// Initiate a 'get wireless programmer statistics' request.
        /// </summary>
        /// <returns>An IAsyncResult instance that represents asynchronous 'get wireless programmer statistics' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetWirelessProgrammerStatistics via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetWirelessProgrammerStatistics.</returns>
        public IAsyncResult BeginGetWirelessProgrammerStatistics()
        {
            TestPreconditions();

            // The internal callback logs task faults, so a failure is recorded even if the caller
            // never calls End.
            Task task = new TaskGetWirelessProgrammerStatistics(GetWirelessProgrammerStatisticsAsyncCallback, null, this);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'get wireless programmer statistics' request to complete 
        /// then performs tasks that terminate an 'get wireless programmer statistics' request.</summary>
        /// <param name="asyncResult">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetWirelessProgrammerStatistics. Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetWirelessProgrammerStatistics.</param>
        /// <returns>Xml document which describes 'statistics'</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument EndGetWirelessProgrammerStatistics(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskGetWirelessProgrammerStatistics task = asyncResult as TaskGetWirelessProgrammerStatistics;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGetWirelessProgrammerStatistics");
            }

            // A periodic task is cancelled rather than awaited, so the statistics returned below
            // are the ones the last completed run produced.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.GetProgrammerStatistics();
        }

        ///<summary>Report the exception in GetWirelessProgrammerStatistics async callback</summary>
        ///<param name="iar">Async Result Interface</param>
        private void GetWirelessProgrammerStatisticsAsyncCallback(IAsyncResult iar)
        {
            // This is a completion callback run by the task. Throwing here reaches the task's
            // invoker, not the caller of Begin.
            TaskGetWirelessProgrammerStatistics task = iar as TaskGetWirelessProgrammerStatistics;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for GetWirelessProgrammerStatisticsAsyncCallback");
            }

            if (task.Exception != null)
            {
                // This only logs the fault; it still stays on the task, and End rethrows it.
                LogErrorEntry("GetWirelessProgrammerStatisticsAsyncCallback Error", task.Exception);
            }
        }

        /// <summary>Get Programmer Statistics</summary>
        /// <returns>Xml document which describes 'statistics'</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument GetWirelessProgrammerStatistics()
        {
            TestPreconditions(IsMultiThreaded);
            
            IAsyncResult asyncResultNotUsed = BeginGetWirelessProgrammerStatistics();
            return EndGetWirelessProgrammerStatistics(asyncResultNotUsed);
        }

        #endregion

        #region Programmer Wireless Type

        ///<summary>Determines if the current programmer type is wireless</summary>
        ///<returns>true if the programmer is wireless</returns>
        public bool IsProgrammerWireless()
        {
            bool isProgrammerWireless = false;
            // Returns false when no programming service is set, instead of throwing, so the query
            // is usable before connection.
            if (_programmingService != null)
            {
                isProgrammerWireless = _programmingService.IsProgrammerWireless();
            }
            return isProgrammerWireless;
        }

        #region Programmer Remote Type

        ///<summary>Determines if the current programmer type is remote</summary>
        ///<returns>true if the programmer is remote</returns>
        public bool IsProgrammerRemote()
        {
            bool isProgrammerRemote = false;
            if (_programmingService != null)
            {
                isProgrammerRemote = _programmingService.IsProgrammerRemote();
            }
            return isProgrammerRemote;
        }

        #endregion

        #endregion

        #region Programmer is Open Type

        ///<summary>Determines if the programmer communication port is open</summary>
        ///<returns>true if the communication port is open</returns>
        public bool IsProgrammerOpen()
        {
            bool isProgrammerOpen = false;
            if (_programmingService != null)
            {
                isProgrammerOpen = _programmingService.IsOpen;
            }
            return isProgrammerOpen;
        }

        #endregion

        #region Hearing Aid Response Wait Time

        /// <summary>
        /// Initiate a 'get hearing aid response wait time' request.
        /// </summary>
        /// <returns>An IAsyncResult instance that represents asynchronous 'get hearing aid response wait time' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetHearingAidResponseWaitTime via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetHearingAidResponseWaitTime.</returns>
        public IAsyncResult BeginGetHearingAidResponseWaitTime()
        {
            TestPreconditions();

            // The internal callback logs task faults, so a failure is recorded even if the caller
            // never calls End.
            Task task = new TaskGetHearingAidResponseWaitTime(GetHearingAidResponseWaitTimeAsyncCallback, null, this);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'get hearing aid response wait time' request to complete 
        /// then performs tasks that terminate an 'get hearing aid response wait time' request.</summary>
        /// <param name="asyncResult">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetHearingAidResponseWaitTime. Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetHearingAidResponseWaitTime.</param>
        /// <returns>Hearing aid response wait time</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public uint EndGetHearingAidResponseWaitTime(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskGetHearingAidResponseWaitTime task = asyncResult as TaskGetHearingAidResponseWaitTime;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult for EndGetHearingAidResponseWaitTime");
            }

            // A periodic task is cancelled instead of awaited, so the wait time returned is from
            // the last completed run.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.GetHearingAidResponseWaitTime();
        }

        ///<summary>Report the exception in GetHearingAidResponseWaitTime async callback</summary>
        ///<param name="iar">Async Result Interface</param>
        private void GetHearingAidResponseWaitTimeAsyncCallback(IAsyncResult iar)
        {
            TaskGetHearingAidResponseWaitTime task = iar as TaskGetHearingAidResponseWaitTime;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for GetHearingAidResponseWaitTimeAsyncCallback");
            }

            if (task.Exception != null)
            {
                LogErrorEntry("GetHearingAidResponseWaitTimeAsyncCallback Error", task.Exception);
            }
        }

        /// <summary>Get Hearing Aid Response Wait Time</summary>
        /// <returns>Hearing aid response wait time</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public uint GetHearingAidResponseWaitTime()
        {
            TestPreconditions(IsMultiThreaded);
            IAsyncResult asyncResultNotUsed = BeginGetHearingAidResponseWaitTime();
            return EndGetHearingAidResponseWaitTime(asyncResultNotUsed);
        }

        public IAsyncResult BeginSetHearingAidResponseWaitTime(uint HARespTime)
        {
            TestPreconditions();

            Task task = new TaskSetHearingAidResponseWaitTime(HARespTime, null, null, this);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        public void EndSetHearingAidResponseWaitTime(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskSetHearingAidResponseWaitTime task = asyncResult as TaskSetHearingAidResponseWaitTime;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult for EndSetHearingAidResponseWaitTime");
            }

            // A periodic task is cancelled instead of awaited; a one-shot task blocks here until
            // it completes.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        public void SetHearingAidResponseWaitTime(uint HARespTime)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResultNotUsed = BeginSetHearingAidResponseWaitTime(HARespTime);
            EndSetHearingAidResponseWaitTime(asyncResultNotUsed);
        }

        #endregion

        #region Wireless Aid Levels

        /// <summary>Implements the get wireless aid levels asynchronous method.</summary>
        /// <param name="side">The side from which the internal states is read:
        /// <ul>
        /// <li>Side.Left</li>
        /// <li>Side.Right</li>
        /// <li>Side.Any</li>
        /// <li>Side.Binaural</li>
        /// </ul>
        /// </param>
        /// <returns>The wireless aid internal state.</returns>
        internal WirelessAidLevels TaskImplGetWirelessAidLevels(Side side)
        {
            // Runs on the task's thread, so the threading mode is passed as the precondition flag.
            TestPreconditions(IsMultiThreaded);
            // These defaults are reported when the service call fails, because its exception is
            // logged and swallowed below. A failed read therefore looks like all-zero levels, not
            // an error.
            byte signalLevel = 0;
            byte noiseLevel = 0;
            double batteryLevel = 0d;
            byte batteryPercent = 0;
            ushort wirelessChannel = 0;
            byte antenna = 0;
            IProgrammingService programmingService = GetInitializedProgrammingService();
            
            try
            {
                programmingService.GetWirelessAidLevels(side, out signalLevel,
                    out noiseLevel, out batteryLevel, out batteryPercent, out wirelessChannel, out antenna);
            }
            catch (Exception up)
            {
                // Swallowing the fault keeps the cached levels updated and lets the task finish
                // without an exception; callers cannot tell a failure apart from real zero
                // readings.
                BasicLogManager.GetLogger(GetType()).Error("Swallowing GetWirelessAidLevels exception.", up);
            }

            WirelessAidLevels wirelessAidStateResult = new WirelessAidLevels
            {
                Side = side,
                SignalLevel = signalLevel,
                NoiseLevel = noiseLevel,
                BatteryLevel = batteryLevel,
                BatteryPercent = batteryPercent,
                WirelessChannel = wirelessChannel,
                Antenna = antenna
            };

            // Every side passed in, including Any and Both, must be a key in _instruments, or the
            // indexer fails after the hardware read has already been done.
            Instrument instrument = _instruments[side];
            // The latest reading is cached on the instrument so that later readers see it without
            // another hardware round trip.
            instrument.WirelessAidLevels = wirelessAidStateResult;
            
            return wirelessAidStateResult;
        }


        /// <summary>
        /// Initiate a 'get wireless aid levels' request.
        /// </summary>
        /// <param name="side">Side of read</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'get wireless aid levels' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetWirelessAidLevels via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetWirelessAidLevels.</returns>
        public IAsyncResult BeginGetWirelessAidLevels(Side side)
        {
            TestPreconditions();

            Task task = new TaskGetWirelessAidLevels(GetWirelessAidLevelsAsyncCallback, null, this, side);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'get wireless aid levels' request to complete 
        /// then performs tasks that terminate an 'get wireless aid levels' request.</summary>
        /// <param name="asyncResult">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetWirelessAidLevels. Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetWirelessAidLevels.</param>
        /// <returns>The wireless aid levels</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public WirelessAidLevels EndGetWirelessAidLevels(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskGetWirelessAidLevels task = asyncResult as TaskGetWirelessAidLevels;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult for EndGetWirelessAidLevels");
            }

            // A periodic task is cancelled rather than awaited, so GetLevels returns the last
            // completed reading.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.GetLevels();
        }

        ///<summary>Report the exception in GetWirelessAidLevels async callback</summary>
        ///<param name="iar">Async Result Interface</param>
        private void GetWirelessAidLevelsAsyncCallback(IAsyncResult iar)
        {
            TaskGetWirelessAidLevels task = iar as TaskGetWirelessAidLevels;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for GetWirelessAidLevelsAsyncCallback");
            }

            if (task.Exception != null)
            {
                LogErrorEntry("GetWirelessAidLevelsAsyncCallback Error", task.Exception);
            }
        }

        /// <summary>Get Wireless Aid Levels</summary>
        /// <param name="side">Side of read</param>
        /// <returns>The wireless aid levels</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public WirelessAidLevels GetWirelessAidLevels(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResultNotUsed = BeginGetWirelessAidLevels(side);
            return EndGetWirelessAidLevels(asyncResultNotUsed);
        }

        #endregion
        #region Wireless Reset Aid Side

        public IAsyncResult BeginResetAidSide(AsyncCallback userCallback, object stateObject,
            WirelessAidDiscoveryInfo aidDiscoveryInfo, Side newSide, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback)
        {
            TestPreconditions();

            TaskResetAidSide task = new TaskResetAidSide(userCallback, stateObject, this, 
                aidDiscoveryInfo, newSide, connectionTimeOut, oneTimeCallback);

            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        public void EndResetAidSide(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskResetAidSide task = asyncResult as TaskResetAidSide;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult for EndResetAidSide");
            }

            // A periodic task is cancelled rather than awaited; a one-shot reset blocks here until
            // it finishes or times out inside the task.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        public void ResetAidSide(WirelessAidDiscoveryInfo aidDiscoveryInfo, Side newSide, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResult = BeginResetAidSide(null, null, aidDiscoveryInfo, newSide, connectionTimeOut, oneTimeCallback);
            EndResetAidSide(asyncResult);
        }

        #endregion

        #region Wired Reset Aid Side

        public IAsyncResult BeginResetWiredAidSide(AsyncCallback userCallback, object stateObject, Side newSide)
        {
            TestPreconditions();

            TaskResetWiredAidSide task = new TaskResetWiredAidSide(userCallback, stateObject, this, newSide);
            // This pre-processing step runs on the calling thread before the task is queued or
            // executed, so anything it prepares is in place before Execute starts on either path.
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

        public void EndResetWiredAidSide(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskResetWiredAidSide task = asyncResult as TaskResetWiredAidSide;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult for EndResetWiredAidSide");
            }

            // A periodic task is cancelled rather than awaited. Unlike the multithread check in
            // other End methods, WaitOne is called here even in single-threaded mode, where Begin
            // has already run the task inline.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        public void ResetWiredAidSide(Side newSide, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback)
        {
            TestPreconditions(IsMultiThreaded);

            // connectionTimeOut and oneTimeCallback are accepted but not passed on to the wired
            // reset task.
            IAsyncResult asyncResult = BeginResetWiredAidSide(null, null, newSide);
            EndResetWiredAidSide(asyncResult);
        }

        #endregion

        #region Wireless Aid Statistics

        /// <summary>
        /// Initiate a 'get wireless aid statistics' request.
        /// </summary>
        /// <param name="side">Side of read</param>
        /// <returns>An IAsyncResult instance that represents asynchronous 'get wireless aid statistics' 
        /// request status.<br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetWirelessAidStatistics via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetWirelessAidStatistics.</returns>
        public IAsyncResult BeginGetWirelessAidStatistics(Side side)
        {
            TestPreconditions();

            Task task = new TaskGetWirelessAidStatistics(GetWirelessAidStatisticsAsyncCallback, null, this, side);
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        /// <summary>waits for pending asynchronous 'get wireless aid statistics' request to complete 
        /// then performs tasks that terminate an 'get wireless aid statistics' request.</summary>
        /// <param name="asyncResult">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetWirelessAidStatistics. Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetWirelessAidStatistics.</param>
        /// <returns>Xml document which describes 'statistics'</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument EndGetWirelessAidStatistics(IAsyncResult asyncResult)
        {
            TestPreconditions();
            
            TaskGetWirelessAidStatistics task = asyncResult as TaskGetWirelessAidStatistics;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGetWirelessAidStatistics");
            }

            // A periodic task is cancelled rather than awaited, so the statistics document comes
            // from the last completed run.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Task is periodic. EndXXX will not be called on these so cancel the task and move on
                task.SilentCancel();
            }
            else
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }

            return task.GetAidStatistics();
        }

        ///<summary>Report the exception in GetWirelessAidStatistics async callback</summary>
        ///<param name="iar">Async Result Interface</param>
        private void GetWirelessAidStatisticsAsyncCallback(IAsyncResult iar)
        {
            TaskGetWirelessAidStatistics task = iar as TaskGetWirelessAidStatistics;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for GetWirelessAidStatisticsAsyncCallback");
            }

            if (task.Exception != null)
            {
                LogErrorEntry("GetWirelessAidStatisticsAsyncCallback Error", task.Exception);
            }
        }

        /// <summary>Get Wireless Aid Statistics</summary>
        /// <param name="side">Side of read</param>
        /// <returns>Xml document which describes 'statistics'</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public XmlDocument GetWirelessAidStatistics(Side side)
        {
            TestPreconditions(IsMultiThreaded);

            IAsyncResult asyncResultNotUsed = BeginGetWirelessAidStatistics(side);
            return EndGetWirelessAidStatistics(asyncResultNotUsed);
        }

        #endregion

        #region FrequencyBand
        /// <summary>Sets Frequency Band</summary>
        /// <param name="FrequencyBand">Frequency Band</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void SetFrequencyBand(byte FrequencyBand)
        {
            TestPreconditions();
            IAsyncResult asyncResult = BeginSetFrequencyBand(null, null, false, FrequencyBand);
            EndSetFrequencyBand(asyncResult);
        }

        /// <summary>Begin set the current frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="FrequencyBand">Frequency Band</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'set frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public IAsyncResult BeginSetFrequencyBand(AsyncCallback userCallback, object stateObject, byte FrequencyBand)
        {
            // The public overload always marks the call as external, so client calls get the
            // client precondition checks.
            return BeginSetFrequencyBand(userCallback, stateObject, true, FrequencyBand);
        }

        /// <summary>Begin set the current frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <param name="FrequencyBand">Frequency Band</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'set frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        protected IAsyncResult BeginSetFrequencyBand(AsyncCallback userCallback, object stateObject, bool calledExternally, byte FrequencyBand)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskSetFrequencyBand(userCallback, stateObject, this, FrequencyBand);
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

        /// <summary>Waits for pending asynchronous 'set frequency band' request to complete 
        /// then performs tasks that terminate an 'set frequency band' request.</summary>
        /// <param name="result">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginSetFrequencyBand. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndSetFrequencyBand.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndSetFrequencyBand(IAsyncResult result)
        {
            TestPreconditions();

            TaskSetFrequencyBand task = result as TaskSetFrequencyBand;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetFrequencyBand");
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
        #endregion FrequencyBand

        #region Temporary FrequencyBand

        /// <summary>Sets Temporary Frequency Band</summary>
        /// <param name="FrequencyBand">Temporary Frequency Band</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void SetTemporaryFrequencyBand(byte FrequencyBand)
        {
            TestPreconditions();
            IAsyncResult asyncResult = BeginSetTemporaryFrequencyBand(null, null, false, FrequencyBand);
            EndSetTemporaryFrequencyBand(asyncResult);
        }

        /// <summary>Begin set the current temporary frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="FrequencyBand">Temporary Frequency Band</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'set temporary frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetTemporaryFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetTemporaryFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public IAsyncResult BeginSetTemporaryFrequencyBand(AsyncCallback userCallback, object stateObject, byte FrequencyBand)
        {
            return BeginSetTemporaryFrequencyBand(userCallback, stateObject, true, FrequencyBand);
        }

        /// <summary>Begin set the current temporary frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <param name="temporaryFrequencyBand">Temporary Frequency Band</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'set temporary frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndSetTemporaryFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndSetTemporaryFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        protected IAsyncResult BeginSetTemporaryFrequencyBand(AsyncCallback userCallback, object stateObject, bool calledExternally, byte temporaryFrequencyBand)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskSetTemporaryFrequencyBand(userCallback, stateObject, this, temporaryFrequencyBand);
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

        /// <summary>Waits for pending asynchronous 'set temporary frequency band' request to complete 
        /// then performs tasks that terminate an 'set temporary frequency band' request.</summary>
        /// <param name="result">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginSetTemporaryFrequencyBand. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndSetTemporaryFrequencyBand.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        public void EndSetTemporaryFrequencyBand(IAsyncResult result)
        {
            TestPreconditions();

            TaskSetTemporaryFrequencyBand task = result as TaskSetTemporaryFrequencyBand;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetTemporaryFrequencyBand");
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
        #endregion TemporaryFrequencyBand

        #region ProgrammerLoginHandle
         /// <summary>Gets Programmer Login Handle</summary>
        /// <returns>Programmer Login Handle</returns>
         /// <exception cref="CommunicationAgentException"></exception>
        public uint GetProgrammerLoginHandle()
        {
            TestPreconditions();
            IAsyncResult asyncResult = BeginGetProgrammerLoginHandle(null, null, false);
            // In single-threaded mode the handle is already available here, because Begin ran the
            // task inline.
            uint lh = EndGetProgrammerLoginHandle(asyncResult);
            return lh;
        }

        /// <summary>Begin get the current programmer login handle</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'get programmer login handle' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetProgrammerLoginHandle via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetProgrammerLoginHandle.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public IAsyncResult BeginGetProgrammerLoginHandle(AsyncCallback userCallback, object stateObject)
        {
            return BeginGetProgrammerLoginHandle(userCallback, stateObject, true);
        }

        /// <summary>Begin get the current programmer login handle</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'get programmer login handle' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetProgrammerLoginHandle via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetProgrammerLoginHandle.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        protected IAsyncResult BeginGetProgrammerLoginHandle(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskGetProgrammerLoginHandle(userCallback, stateObject, this);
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


        /// <summary>Waits for the pending asynchronous 'Get Programmer Login Handle' request to complete 
        /// then performs tasks that terminate an 'Get Programmer Login Handle' request.</summary>
        /// <param name="result">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetProgrammerLoginHandle. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetProgrammerLoginHandle.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        /// <returns>Programmer Login Handle</returns>
        public uint EndGetProgrammerLoginHandle(IAsyncResult result)
        {
            TestPreconditions();

            TaskGetProgrammerLoginHandle task = result as TaskGetProgrammerLoginHandle;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGetProgrammerLoginHandle");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.GetProgrammerLoginHandle();
        }

        #endregion ProgrammerLoginHandle

        #region FrequencyBand
        /// <summary>Gets Frequency Band</summary>
        /// <returns>Frequency Band</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public byte GetFrequencyBand()
        {
            TestPreconditions();
            IAsyncResult asyncResult = BeginGetFrequencyBand(null, null, false);
            // The band is read after any task fault has been rethrown, so a failed read never
            // returns a value.
            byte FrequencyBand = EndGetFrequencyBand(asyncResult);
            return FrequencyBand;
        }

        /// <summary>Begin get the current frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'get frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        public IAsyncResult BeginGetFrequencyBand(AsyncCallback userCallback, object stateObject)
        {
            return BeginGetFrequencyBand(userCallback, stateObject, true);
        }

        /// <summary>Begin get the current frequency band</summary>
        /// <param name="userCallback">User defined asynchronous callback method. The method signature must
        /// adhere to the System.AsyncCallback delegate.</param>
        /// <param name="stateObject">User defined state object</param>
        /// <param name="calledExternally"><i>true</i> if this method was called by the client, <i>false</i> if called by the Agent.</param>
        /// <returns>An IAsyncResult instance that represents an asynchronous 'get frequency band' request.
        /// <br/> Note that the IAsyncResult instance is disposed of during the
        /// invocation of EndGetFrequencyBand via Task.WaitOne, the AsyncWaitHandle
        /// should not be accessed after calling EndGetFrequencyBand.</returns>
        /// <exception cref="CommunicationAgentException"></exception>
        protected IAsyncResult BeginGetFrequencyBand(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskGetFrequencyBand(userCallback, stateObject, this);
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

        /// <summary>Waits for the pending asynchronous 'get frequency band' request to complete 
        /// then performs tasks that terminate an 'get frequency band' request.</summary>
        /// <param name="result">The System.IAsyncResult instance obtained as a return value from a call to 
        /// BeginGetFrequencyBand. <br/>Note the AsyncWaitHandle should
        /// not be accessed after calling EndGetFrequencyBand.</param>
        /// <exception cref="CommunicationAgentException"></exception>
        /// <returns>Frequency Band</returns>
        public byte EndGetFrequencyBand(IAsyncResult result)
        {
            TestPreconditions();

            TaskGetFrequencyBand task = result as TaskGetFrequencyBand;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndGetFrequencyBand");
            }
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }
            if (task.Exception != null)
            {
                task.ThrowException();
            }
            return task.GetFrequencyBand();
        }
        #endregion FrequencyBand

        #region Pause

        public IAsyncResult BeginPause(int pauseMS, AsyncCallback userCallback, object stateObject)
        {
            TestPreconditions();

            // Side.None is passed because a pause only delays the queue and addresses no
            // instrument.
            Task task = new TaskPause(userCallback, stateObject, this, Side.None, pauseMS);
            // When queued, the pause holds up later queued tasks for pauseMS; in single-threaded
            // mode it blocks the caller instead.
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

        public void EndPause(IAsyncResult result)
        {
            TestPreconditions();
            
            TaskPause task = result as TaskPause;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndPause");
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

        #endregion //Pause
        #endregion //Task Related Public APIs
    }
}
