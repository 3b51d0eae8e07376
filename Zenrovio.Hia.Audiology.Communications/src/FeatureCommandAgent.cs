using System;
using System.Configuration;
using System.Globalization;

using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// This class provides miscellaneous API calls that are IAsyncResult capable. THis class
    /// is only accessible from the CommunicationAgent class file.
    /// </summary>
    public sealed partial class FeatureCommandAgent
    {
        // Mute status:
        private bool m_currentMuteStatus;
        private int m_currentMemoryIndex;

        /// <summary>
        /// RTD Delegate Declarations:
        /// </summary>
        private AsyncCallback _realtimePollingSuccessCallback;
        private AsyncCallback _realtimePollingErrorCallback;

        private bool m_checkedForUnitTestFlag;
        private bool m_unitTestFlagIsSet;

        private readonly CommunicationAgent _commAgent;
        private readonly Side _side;
        private readonly bool _isSpeedPort;

        private AdjustmentChangeTransaction _adjustmentChangeTransaction;

        #region New CommAgent Functions

        /// <summary>
        /// Only Left or Right is accepted. Both, or any other value, throws, because each agent
        /// serves exactly one ear.
        /// </summary>
        internal FeatureCommandAgent(CommunicationAgent commAgent, Side side)
        {
            if (side != Side.Left && side != Side.Right)
            {
                throw new System.ArgumentException("Invalid side specified.");
            }

            _commAgent = commAgent;
            _side = side;

            // The SpeedPort flag is derived once from the programmer handle name, by a
            // case-sensitive substring match. It later selects corrections in ApplyCorrections.
            if (commAgent.ProgrammerHandle != null &&
                commAgent.ProgrammerHandle.Contains("SpeedPortProgrammer"))
            {
                _isSpeedPort = true;
            }
            else
            {
                _isSpeedPort = false;
            }
        }


        /// <summary>
        /// Wait for the instrument to not be busy, such as when writing
        /// the memories is completed.
        /// </summary>
        public void WaitForInstrumentNotBusy()
        {
            IProgrammingService programmingService = _commAgent.GetCurrentProgrammingService();
            if (programmingService != null)
            {
                // With no current programming service this returns at once without waiting.
                programmingService.WaitForInstrumentNotBusy(
                    _commAgent._instruments[_side].HiaAudiologyInstrumentHandle);
            }
        }

        /// <summary>
        /// Check if a command is supported
        /// </summary>
        /// <param name="featureCommand">Command to check</param>
        /// <returns>True if command is supported</returns>
        public bool IsCommandSupported(FeatureCommand featureCommand)
        {
            IProgrammingService programmingService = _commAgent.GetCurrentProgrammingService();

            // Each supported feature maps to its own capability query. With no programming service
            // the answer is false rather than an exception.
            switch (featureCommand)
            {
                case FeatureCommand.GenerateToneFW1_17:
                    return (programmingService != null) &&
                        programmingService.IsCommandSupported(
                        _commAgent._instruments[_side].HiaAudiologyInstrumentHandle,
                        "StartCustomToneSequence");
                case FeatureCommand.RTDInputAndGainMeasurement:
                    return (programmingService != null) &&
                        programmingService.IsRTDInputAndGainMeasurementSupported(
                        _commAgent._instruments[_side].HiaAudiologyInstrumentHandle);
                case FeatureCommand.RealTimeData:
                    return (programmingService != null) &&
                        programmingService.IsRealTimeDataMeasurementSupported(
                        _commAgent._instruments[_side].HiaAudiologyInstrumentHandle);
                // Any other feature throws rather than returning false. Adding a FeatureCommand
                // value needs a matching case here.
                default:
                    throw new System.NotImplementedException(
                        "You must manually code support for the type you supplied in this function");
            }
        }

        /// <summary>
        /// Mute the instrument
        /// </summary>
        /// <param name="muteOn"></param>
        // This method can not access other instances parameters
        public void Mute(bool muteOn)
        {
            _commAgent.TestPreconditions();
            
            // Passing false marks this as an internal call, since the public Mute already tested
            // preconditions above.
            IAsyncResult asyncResult = BeginMute(muteOn, null, null, false);
            EndMute(asyncResult);
        }

        /// <summary>
        /// Start an asynchronous call to Mute
        /// </summary>
        /// <param name="muteOn"></param>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        /// <returns></returns>
        public IAsyncResult BeginMute(bool muteOn, AsyncCallback userCallback, object stateObject)
        {
            return BeginMute(muteOn, userCallback, stateObject, true);
        }

        private IAsyncResult BeginMute(bool muteOn, AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskMute(userCallback, stateObject, _commAgent, _side, muteOn);


            // Pre-processing always runs on the calling thread, before the task is queued or run
            // inline. It must not be moved into the branch.
            taskObj.PreProcessOnMainThread();
            // Multithreaded agents queue the task and return at once. Otherwise the task runs to
            // completion here, so the End call needs no wait.
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynchronous call to Mute
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndMute(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskMute taskObj = result as TaskMute;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndMute");
            }
            // Only a queued task needs waiting on. An inline task has already finished.
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            // Update our status (variable is in this class):
            this.CurrentMuteStatus = taskObj.MuteOn;
        }

        /// <summary>
        /// Set the mute status back to the known one
        /// </summary>
        // This method can not access other instances parameters
        public void SynchronizeMuteStatus()
        {
            // This re-sends the mute state last set through this agent, for example after the
            // device state may have been lost. Its initial value is false, so calling it before
            // any Mute unmutes the device.
            Mute(this.CurrentMuteStatus);
        }

        /// <summary>
        /// Is the instrument currently muted?
        /// </summary>
        // This method can not access other instances parameters
        public bool CurrentMuteStatus
        {
            get
            {
                return this.m_currentMuteStatus;
            }
            set
            {
                this.m_currentMuteStatus = value;
            }
        }

        /// <summary>
        /// Get the current mute state from the aid
        /// </summary>
        /// <returns>If True the aid is currently muted</returns>
        public bool GetMuteState()
        {
            _commAgent.TestPreconditions();

            // The final true asks the device for its current mute state, not the cached one.
            IAsyncResult asyncResult = BeginGetMuteState(null, null, false, true);
            bool retVal = EndGetMuteState(asyncResult);

            return retVal;
        }
        
        /// <summary>
        /// Get the last known mute state
        /// </summary>
        /// <returns>If True the aid is currently muted</returns>
        public bool GetLastMuteState()
        {
            _commAgent.TestPreconditions();

            // False asks the task for the last known state instead of querying the device.
            IAsyncResult asyncResult = BeginGetMuteState(null, null, false, false);
            bool retVal = EndGetMuteState(asyncResult);

            return retVal;
        }
        
        /// <summary>
        /// Start asynchronous call to get mute state
        /// </summary>
        public IAsyncResult BeginGetMuteState(AsyncCallback userCallback, object stateObject, bool currentMuteState)
        {
            return BeginGetMuteState(userCallback, stateObject, true, currentMuteState);
        }

        private IAsyncResult BeginGetMuteState(AsyncCallback userCallback, object stateObject,
                  bool calledExternally, bool currentMuteState)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskGetMuteState(userCallback, stateObject, _commAgent, _side, currentMuteState);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynchronous call to get mute state
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool EndGetMuteState(IAsyncResult result)
        {
            bool retVal = false;
            _commAgent.TestPreconditions();
            TaskGetMuteState taskObj = result as TaskGetMuteState;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndGetMuteState");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
            else
            {
                // MuteState is read only when there was no exception. On failure the method
                // throws, so false is never returned for an error.
                retVal = taskObj.MuteState;
            }

            // Post-processing runs on the calling thread after the result is read, even though the
            // task may have run on a worker.
            taskObj.PostProcessOnMainThread();

            return retVal;
        }

        /// <summary>
        /// Clears all of the datalog bits to 0
        /// </summary>
        // This method can not access other instances parameters
        public void ClearDataLog()
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginClearDataLog(null, null, false);
            EndClearDataLog(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to clear all of the datalog bits to 0
        /// </summary>
        public IAsyncResult BeginClearDataLog(AsyncCallback userCallback, object stateObject)
        {
            return BeginClearDataLog(userCallback, stateObject, true);
        }
        private IAsyncResult BeginClearDataLog(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskClearDataLog(userCallback, stateObject, _commAgent, _side);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to clear all of the datalog bits to 0
        /// </summary>
        // This method can not access other instances parameters
        public void EndClearDataLog(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskClearDataLog taskObj = result as CommunicationAgent.TaskClearDataLog;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndClearDataLog");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Sets the Cros/BiCros device type
        /// </summary>
        /// <param name="crosBiCrosDeviceType"></param>
        public void SetCrosBiCrosDeviceType(CrosBiCrosDeviceType crosBiCrosDeviceType)
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginSetCrosBiCrosDeviceType(crosBiCrosDeviceType, null, null, false);
            EndSetCrosBiCrosDeviceType(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to set the Cros/BiCros device type
        /// </summary>
        public IAsyncResult BeginSetCrosBiCrosDeviceType(
            CrosBiCrosDeviceType crosBiCrosDeviceType, AsyncCallback userCallback, object stateObject)
        {
            IAsyncResult retVal = BeginSetCrosBiCrosDeviceType(
                crosBiCrosDeviceType, userCallback, stateObject, true);

            return retVal;
        }

        private IAsyncResult BeginSetCrosBiCrosDeviceType(
            CrosBiCrosDeviceType crosBiCrosDeviceType,
            AsyncCallback userCallback, 
            object stateObject, 
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskSetCrosBiCrosDeviceType(
                userCallback, stateObject, _commAgent, _side, crosBiCrosDeviceType);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        ///  Ends an asynch call to set the Cros/BiCros device type
        /// </summary>
        public void EndSetCrosBiCrosDeviceType(IAsyncResult asyncResult)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskSetCrosBiCrosDeviceType taskObj = 
                asyncResult as CommunicationAgent.TaskSetCrosBiCrosDeviceType;

            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndSetCrosBiCrosDeviceType");
            }
           
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Clear the adaptive DSP
        /// </summary>
        // This method can not access other instances parameters
        public void ClearSelfLearning()
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginClearSelfLearning(null, null, false);
            EndClearSelfLearning(asyncResult);
        }

        /// <summary>
        /// Start an asynchronous request to clear the adaptive DSP
        /// </summary>
        public IAsyncResult BeginClearSelfLearning(AsyncCallback userCallback, object stateObject)
        {
            return BeginClearSelfLearning(userCallback, stateObject, true);
        }
        private IAsyncResult BeginClearSelfLearning(AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskClearSelfLearning(userCallback, stateObject, _commAgent, _side);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Finish an asynchronous request to clear the adaptive DSP
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndClearSelfLearning(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskClearSelfLearning taskObj = result as TaskClearSelfLearning;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndClearSelfLearning");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Sets the EEPROM data logging bit
        /// </summary>
        /// <param name="dataLogOn"></param>
        public void EnableDataLogInEEPROM(bool dataLogOn)
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginEnableDataLogInEEPROM(dataLogOn, null, null, false);
            EndEnableDataLogInEEPROM(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to set the EEPROM data logging bit
        /// </summary>
        public IAsyncResult BeginEnableDataLogInEEPROM(bool dataLogOn, AsyncCallback userCallback, object stateObject)
        {
            return BeginEnableDataLogInEEPROM(dataLogOn, userCallback, stateObject, true);
        }
        private IAsyncResult BeginEnableDataLogInEEPROM(bool dataLogOn, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskEnableDataLogInEEPROM(userCallback, stateObject, _commAgent, _side, dataLogOn);

            
            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to set the EEPROM data logging bit
        /// </summary>
        // This method can not access other instances parameters
        public void EndEnableDataLogInEEPROM(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskEnableDataLogInEEPROM taskObj = result as TaskEnableDataLogInEEPROM;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndEnableDataLogInEEPROM");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Sets the RAM data logging bit
        /// </summary>
        /// <param name="dataLogOn"></param>
        public void EnableDataLogInRAM(bool dataLogOn)
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginEnableDataLogInRAM(dataLogOn, null, null, false);
            EndEnableDataLogInRAM(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to set the RAM data logging bit
        /// </summary>
        public IAsyncResult BeginEnableDataLogInRAM(bool dataLogOn, AsyncCallback userCallback, object stateObject)
        {
            return BeginEnableDataLogInRAM(dataLogOn, userCallback, stateObject, true);
        }

        private IAsyncResult BeginEnableDataLogInRAM(bool dataLogOn, AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskEnableDataLogInRAM(userCallback, stateObject, _commAgent, _side, dataLogOn);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to set the RAM data logging bit
        /// </summary>
        // This method can not access other instances parameters
        public void EndEnableDataLogInRAM(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskEnableDataLogInRAM taskObj = result as TaskEnableDataLogInRAM;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndEnableDataLogInRAM");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Enables / Disables the Volume control bit
        /// </summary>
        /// <param name="enable"></param>
        // This method can not access other instances parameters
        public void EnableAidControls(bool enable)
        {
            // No precondition test is made before Begin, unlike Mute. Begin runs it with
            // calledExternally false.
            IAsyncResult asyncResult = BeginEnableAidControls(null, null, enable, false);
            EndEnableAidControls(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to enable / disables the Volume control bit
        /// </summary>
        public IAsyncResult BeginEnableAidControls(AsyncCallback userCallback, object stateObject, bool enable)
        {
            return BeginEnableAidControls(userCallback, stateObject, enable, true);
        }
        private IAsyncResult BeginEnableAidControls(AsyncCallback userCallback, object stateObject, bool enable, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskEnableAidControls(userCallback, stateObject, _commAgent, _side, enable);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to enable / disables the Volume control bit
        /// </summary>
        // This method can not access other instances parameters
        public void EndEnableAidControls(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskEnableAidControls taskObj = result as TaskEnableAidControls;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Configures the Feedback Canceller to be initialized (feedback canceller section = 0x11)
        /// </summary>
        // This method can not access other instances parameters
        public void ConfigureFBCInitialization()
        {
            IAsyncResult asyncResult = BeginConfigureFBCInitialization(null, null, false);
            EndConfigureFBCInitialization(asyncResult);
        }

        /// <summary>
        /// Starts an asynch call to configure the Feedback Canceller to be initialized (feedback canceller section = 0x11)
        /// </summary>
        public IAsyncResult BeginConfigureFBCInitialization(AsyncCallback userCallback, object stateObject)
        {
            return BeginConfigureFBCInitialization(userCallback, stateObject, true);
        }

        private IAsyncResult BeginConfigureFBCInitialization(AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskConfigureFBCInitialization(userCallback, stateObject, _commAgent, _side);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to configure the Feedback Canceller to be initialized (feedback canceller section = 0x11)
        /// </summary>
        // This method can not access other instances parameters
        public void EndConfigureFBCInitialization(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskConfigureFBCInitialization taskObj = result as TaskConfigureFBCInitialization;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Reset the Feedback Canceller
        /// </summary>
        // This method can not access other instances parameters
        public void ResetFBCInitialization()
        {
            IAsyncResult asyncResult = BeginResetFBCInitialization(null, null, false);
            EndResetFBCInitialization(asyncResult);
        }

        /// <summary>
        /// Starts an asynch reset the Feedback Canceller
        /// </summary>
        public IAsyncResult BeginResetFBCInitialization(AsyncCallback userCallback, object stateObject)
        {
            return BeginResetFBCInitialization(userCallback, stateObject, true);
        }
        private IAsyncResult BeginResetFBCInitialization(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskResetFBCInitialization(userCallback, stateObject, _commAgent, _side);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch reset the Feedback Canceller
        /// </summary>
        // This method can not access other instances parameters
        public void EndResetFBCInitialization(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskResetFBCInitialization taskObj = result as CommunicationAgent.TaskResetFBCInitialization;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Get the reboot status
        /// </summary>
        /// <returns></returns>
        // This method can not access other instances parameters
        public bool GetRebootStatus()
        {

            // The returned flag reflects the device at the time the task ran, not at the time End
            // is called.
            IAsyncResult asyncResult = BeginGetRebootStatus(null, null, false);
            bool retVal = EndGetRebootStatus(asyncResult);
            return retVal;
        }

        /// <summary>
        /// Initiates the process of getting the reboot status
        /// </summary>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        /// <returns></returns>
        public IAsyncResult BeginGetRebootStatus(AsyncCallback userCallback, object stateObject)
        {
            return BeginGetRebootStatus(userCallback, stateObject, true);
        }

        private IAsyncResult BeginGetRebootStatus(AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskGetRebootStatus(userCallback, stateObject, _commAgent, _side);

            
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Gets the state of reboot at the time it was queried.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        // This method can not access other instances parameters
        public bool EndGetRebootStatus(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskGetRebootStatus taskObj = result as TaskGetRebootStatus;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }


            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            return taskObj.AidHasBeenRebooted;
        }

        #endregion

        #region Memories
              
        /// <summary>
        /// Returns the 0 based memory index that was last actived (can't read it from 
        /// the hardware, so we keep track of it here)
        /// </summary>
        // This method can not access other instances parameters
        public int CurrentMemoryIndex
        {
            // The index cannot be read from hardware, so it only reflects activations made through
            // this agent. Its initial value is 0.
            get { return this.m_currentMemoryIndex; }
        }

        /// <summary>
        /// This method activates a memory.
        /// ---This API is synchronous with a timeout---
        /// </summary>
        /// <param name="memoryIndex"></param>
        // This method can not access other instances parameters
        public void ActivateMemory(int memoryIndex)
        {
            _commAgent.TestPreconditions();

            try
            {
                ActivateSpecificMemory(memoryIndex);
            }
            catch (CommunicationsException ex)
            {
                // The exception is rethrown unchanged. Only CommunicationsException is caught;
                // other exceptions pass through without the catch.
                throw ex;
            }
        }

        /// <summary>
        /// This method activates the Ram Active memory
        /// ---This API is synchronous with a timeout---
        /// </summary>
        // This method can not access other instances parameters
        public void ActivateRAMActive()
        {
            _commAgent.TestPreconditions();

            try
            {
                IAsyncResult asyncResult = BeginActivateRAMActive(null, null);
                EndActivateRAMActive(asyncResult);
            }
            catch (CommunicationsException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method activates the current memory that we know we are on.  This is helpful if you 
        /// program an instruments memories as you will reset the aid back to whatever memory you were
        /// on at the time.
        /// ---This API is synchronous with a timeout---
        /// </summary>
        // This method can not access other instances parameters
        public void SynchronizeActiveMemory()
        {
            _commAgent.TestPreconditions();


            try
            {
                // This re-sends the last index activated through this agent. The index starts at 0
                // before any activation.
                ActivateSpecificMemory(this.m_currentMemoryIndex);
            }
            catch (CommunicationsException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method activates a memory.
        /// </summary>
        /// <param name="memoryIndex"></param>
        private void ActivateSpecificMemory(int memoryIndex)
        {
            try
            {
                IAsyncResult asyncResult = BeginActivateMemory(memoryIndex, null, null);
                EndActivateMemory(asyncResult);
            }
            catch (CommunicationsException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method activates a memory.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="userCallback">The method to be called when the asynchronous write operation is complete.</param>
        /// <param name="stateObject">A user-provided object that distinguishes this particular asynchronous write request from other requests.</param>
        public IAsyncResult BeginActivateMemory(int memoryIndex, AsyncCallback userCallback, object stateObject)
        {
            _commAgent.TestPreconditions();

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            Instrument instrument = _commAgent._instruments[_side];
            // Memory activation needs the audiology instrument definition to be read. The
            // connection check runs first, so a disconnected, unread device reports not
            // responding.
            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            CommunicationAgent.Task taskObj =
                new TaskActivateMemory(userCallback, stateObject, _commAgent, instrument.AudiologyInstrument, _side, memoryIndex);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }


            return taskObj;
        }

        /// <summary>
        /// This method activates a memory.
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndActivateMemory(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskActivateMemory taskObj = result as TaskActivateMemory;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndActivateMemory");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            // The index is recorded only after the task finished without an exception, because
            // ThrowException leaves the method first. A failed activation keeps the previous
            // index.
            this.m_currentMemoryIndex = taskObj.MemoryIndex;
        }

        /// <summary>
        /// This method activates the ram active memory.
        /// </summary>
        /// <param name="userCallback">The method to be called when the asynchronous write operation is complete.</param>
        /// <param name="stateObject">A user-provided object that distinguishes this particular asynchronous write request from other requests.</param>
        public IAsyncResult BeginActivateRAMActive(AsyncCallback userCallback, object stateObject)
        {
            _commAgent.TestPreconditions();

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            Instrument instrument = _commAgent._instruments[_side];
            
            // Same requirement as BeginActivateMemory: connection is checked before the read
            // state.
            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            CommunicationAgent.Task taskObj =
                new TaskActivateRAMActive(userCallback, stateObject, instrument.AudiologyInstrument, _commAgent, _side);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }


            return taskObj;
        }

        /// <summary>
        /// This method activates the ram active memory.
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndActivateRAMActive(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskActivateRAMActive taskObj = result as TaskActivateRAMActive;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndActivateRAMActive");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        #endregion

        /// <summary>
        /// This API is obsolete; please use CommunicationAgent.ChangeManufacturer instead.
        /// </summary>
        /// <param name="side">Hearing aid selected</param>
        // This method can not access other instances parameters
        public void WriteBlankProductLineID(Side side)
        {
            // This API will now call the ChangeManufacturer API with a non-exsistent manufacturer ID. 
            // In HIA10, we will call the ChangeManufacturer API with a proper input for the legacy 
            // functionality and what this API is also planned to become obsolete.  

            _commAgent.ChangeManufacturer(side, 0);
        }

        #region FirmwareVersion1.17 Functions Start
        /// <summary>
        /// Turns the supplied FW1.17 tone on/off
        /// ---This API is synchronous with a timeout---
        /// </summary>
        /// <param name="turnOn"></param>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        // This method can not access other instances parameters
        public void GenerateTone(bool turnOn, int frequency, double level)
        {
            IAsyncResult asyncResult = BeginGenerateTone(turnOn, frequency, level, null, null, false);
            EndGenerateTone(asyncResult);
        }

        /// <summary>
        /// Start an asynch call to Turn the supplied FW1.17 tone on/off
        /// </summary>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        public IAsyncResult BeginGenerateTone(bool turnOn, int frequency, double level, 
            AsyncCallback userCallback, object stateObject)
        {
            return BeginGenerateTone(turnOn, frequency, level, userCallback, stateObject, true);
        }

        private IAsyncResult BeginGenerateTone(bool turnOn, int frequency, double level, 
            AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            Instrument instrument = _commAgent._instruments[_side];
            
            // Unlike most Begin methods, the read check comes before the connection check. An
            // unread, disconnected device throws InvalidOperationException.
            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            if (instrument.ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskToneGeneration(userCallback, 
                stateObject, _commAgent, _side, turnOn, frequency, level);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to turn the supplied fw1.17 tone on/off
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndGenerateTone(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskToneGeneration taskObj = result as TaskToneGeneration;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndGenerateTone");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        /// <summary>
        /// Turn on the supplied Firmware 1.17 tone sequence
        /// </summary>
        /// <param name="toneSequence"></param>
        public void GenerateToneSequence(ToneSequence toneSequence)
        {
            IAsyncResult asyncResult = BeginGenerateToneSequence(toneSequence, null, null, false);
            EndGenerateToneSequence(asyncResult);
        }

        /// <summary>
        /// Start an asynch call to turn on the supplied Firmware 1.17 tone sequence
        /// ---This API is synchronous with a timeout---
        /// </summary>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        public IAsyncResult BeginGenerateToneSequence(ToneSequence toneSequence,
            AsyncCallback userCallback, object stateObject)
        {
            return BeginGenerateToneSequence(toneSequence, userCallback, stateObject, true);
        }
        private IAsyncResult BeginGenerateToneSequence(ToneSequence toneSequence,
            AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            CommunicationAgent.Task taskObj =
            new CommunicationAgent.TaskToneSequenceGeneration(userCallback, stateObject, _commAgent, _side, toneSequence);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to turn on the supplied firmware version 1.17 tone sequence
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndGenerateToneSequence(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskToneSequenceGeneration taskObj = result as CommunicationAgent.TaskToneSequenceGeneration;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndGenerateToneSequence");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        #endregion FirmwareVersion1.17 Functions End

        #region Custom Tone Start

        /// <summary>
        /// Turns on the supplied 3.0 CGS tone sequence
        /// ---This API is synchronous with a timeout---
        /// </summary>
        // This method can not access other instances parameters
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices." +
            " Use the version of the method that does not contain those parameters (which is hard-coded" +
            " to 192 ms and 32 ms respectively).")]
        public void GenerateCustomTone(double toneDuration, double rampDuration, int frequency, double level, 
            double interStimulusTime, int minSeqCount, bool pulsed)
        {
            IAsyncResult asyncResult = BeginGenerateCustomTone(toneDuration, rampDuration, 
                frequency, level, interStimulusTime, minSeqCount, pulsed, null, null, false);
            EndGenerateCustomTone(asyncResult);
        }

        /// <summary>
        /// Turns on the supplied 3.0 CGS tone sequence
        /// ---This API is synchronous with a timeout---
        /// </summary>
        // This method can not access other instances parameters
        public void GenerateCustomTone(int frequency, double level,
            double interStimulusTime, int minSeqCount, bool pulsed)
        {
            IAsyncResult asyncResult = BeginGenerateCustomTone(frequency, level,
                interStimulusTime, minSeqCount, pulsed, null, null, false);
            EndGenerateCustomTone(asyncResult);
        }

        /// <summary>
        /// Start an asynch call to turn on the 3.0 CGS tone sequence
        /// </summary>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        // This method can not access other instances parameters
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices." +
            " Use the version of the method that does not contain those parameters (which is hard-coded" +
            " to 192 ms and 32 ms respectively).")]
        public IAsyncResult BeginGenerateCustomTone(double toneDuration, double rampDuration, 
            int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed,
            AsyncCallback userCallback, object stateObject)
        {

            return BeginGenerateCustomTone(toneDuration, rampDuration, frequency,
                level, interStimulusTime, minSeqCount, pulsed, userCallback, stateObject, true);
        }

        public IAsyncResult BeginGenerateCustomTone(int frequency, double level,
            double interStimulusTime, int minSeqCount, bool pulsed,
            AsyncCallback userCallback, object stateObject)
        {

            return BeginGenerateCustomTone(frequency, level, interStimulusTime, minSeqCount, pulsed,
                userCallback, stateObject, true);
        }

        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices." +
            " Use the version of the method that does not contain those parameters (which is hard-coded" +
            " to 192 ms and 32 ms respectively).")]
        private IAsyncResult BeginGenerateCustomTone(double toneDuration, double rampDuration,
            int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed,
            AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            Instrument instrument = _commAgent._instruments[_side];

            // The read check comes before the connection check here too.
            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            if (instrument.ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            // This overload passes the deprecated tone and ramp durations through to the task. The
            // other overload leaves them to the task.
            CommunicationAgent.Task taskObj = new TaskCustomToneGeneration(userCallback,
                stateObject, _commAgent, _side, toneDuration, rampDuration, frequency, 
                level, interStimulusTime, minSeqCount, pulsed);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        private IAsyncResult BeginGenerateCustomTone(int frequency, double level,
            double interStimulusTime, int minSeqCount, bool pulsed,
            AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            Instrument instrument = _commAgent._instruments[_side];

            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            if (instrument.ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            // No tone or ramp duration is passed; the task supplies its own.
            CommunicationAgent.Task taskObj = new TaskCustomToneGeneration(userCallback,
                stateObject, _commAgent, _side, frequency, level, interStimulusTime, minSeqCount, pulsed);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to turn on the supplied 3.0 CGS tone sequence
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndGenerateCustomTone(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskCustomToneGeneration taskObj = result as TaskCustomToneGeneration;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndGenerateCustomTone");
            }
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        #endregion Custom Tone End

        #region Custom Tone Sequence Start

        /// <summary>
        /// Turns on the supplied 3.0 CGS tone sequence
        /// ---This API is synchronous with a timeout---
        /// </summary>
        /// <param name="customToneSequence"></param>
        // This method can not access other instances parameters
        public void GenerateCustomToneSequence(CustomToneSequence customToneSequence)
        {
            IAsyncResult asyncResult = BeginGenerateCustomToneSequence(customToneSequence, null, null, false);
            EndGenerateCustomToneSequence(asyncResult);
        }

        /// <summary>
        /// Start an asynch call to turn on the 3.0 CGS tone sequence
        /// </summary>
        /// <param name="customToneSequence"></param>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        // This method can not access other instances parameters
        public IAsyncResult BeginGenerateCustomToneSequence(CustomToneSequence customToneSequence,
            AsyncCallback userCallback, object stateObject)
        {
            return BeginGenerateCustomToneSequence(
                customToneSequence, userCallback, stateObject, true);
        }

        private IAsyncResult BeginGenerateCustomToneSequence(CustomToneSequence customToneSequence,
            AsyncCallback userCallback, object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            Instrument instrument = _commAgent._instruments[_side];

            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            if (instrument.ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskCustomToneSequenceGeneration(userCallback, 
                stateObject, _commAgent, _side, customToneSequence);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends an asynch call to turn on the supplied 3.0 CGS tone sequence
        /// </summary>
        /// <param name="result"></param>
        // This method can not access other instances parameters
        public void EndGenerateCustomToneSequence(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskCustomToneSequenceGeneration taskObj =
                result as TaskCustomToneSequenceGeneration;
            if (taskObj == null)
            {
                throw new System.ArgumentException(
                    "Invalid IAsyncResult argument for EndGenerateCustomToneSequence");
            }

            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        #endregion Custom Tone Sequence End

        #region Stop Custom Tone Start

        /// <summary>
        /// Stops the custom tone
        /// </summary>
        // This method can not access other instances parameters
        public void StopCustomTone()
        {
            IAsyncResult asyncResult = BeginStopCustomTone(null, null, false);
            EndStopCustomTone(asyncResult);
        }

        /// <summary>
        /// Begins an asynch call to stop the custom tone
        /// ---This API is synchronous with a timeout---
        /// </summary>
        /// <param name="userCallback"></param>
        /// <param name="stateObject"></param>
        // This method can not access other instances parameters
        public IAsyncResult BeginStopCustomTone(AsyncCallback userCallback, object stateObject)
        {
            return BeginStopCustomTone(userCallback, stateObject, true);
        }

        private IAsyncResult BeginStopCustomTone(AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            Instrument instrument = _commAgent._instruments[_side];

            if (instrument.AudiologyInstrument == null)
            {
                throw new System.InvalidOperationException("Audiology instrument has not been read.");
            }

            if (instrument.ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskStopCustomToneGeneration(userCallback, 
                stateObject, _commAgent, _side);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        // This method can not access other instances parameters
        public void EndStopCustomTone(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskStopCustomToneGeneration taskObj = result as CommunicationAgent.TaskStopCustomToneGeneration;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndStopCustomTone");
            }

            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }

        #endregion Stop Custom Tone End

        #region Realtime Data Start

        /// <summary>
        /// Asynch call to start / stop the Realtime Data stream.
        /// ---This API is synchronous with a timeout---
        /// </summary>
        public void RealtimeDataStartStop(bool turnOn, RealTimeDataFlags realTimeDataFlags)
        {
            IAsyncResult asyncResult = BeginRealtimeDataStartStop(turnOn, realTimeDataFlags, null, null, false);
            EndRealtimeDataStartStop(asyncResult);
        }

        /// <summary>
        /// Begin Asynch call to start / stop the Realtime Data stream.
        /// </summary>
        public IAsyncResult BeginRealtimeDataStartStop(bool turnOn, 
             RealTimeDataFlags realTimeDataFlags, AsyncCallback userCallback, object stateObject)
        {
            return BeginRealtimeDataStartStop(turnOn, realTimeDataFlags, 
                userCallback, stateObject, InstrumentOperationInitiator.Consumer, true);
        }
        private IAsyncResult BeginRealtimeDataStartStop(bool turnOn, RealTimeDataFlags realTimeDataFlags, AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            return BeginRealtimeDataStartStop(turnOn, realTimeDataFlags, userCallback, stateObject,
                InstrumentOperationInitiator.Consumer, calledExternally);
        }
        private IAsyncResult BeginRealtimeDataStartStop(bool turnOn, RealTimeDataFlags realTimeDataFlags, AsyncCallback userCallback, object stateObject,
            InstrumentOperationInitiator initiator, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            CommunicationAgent.Task taskObj = new TaskRealtimeStartStop(userCallback, stateObject, _commAgent, _side, turnOn, realTimeDataFlags, initiator);

            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }


            return taskObj;
        }

        /// <summary>
        /// End an asynch call to Start / stop the Realtime Data stream.
        /// </summary>
        // This method can not access other instances parameters
        public void EndRealtimeDataStartStop(IAsyncResult asyncResult)
        {
            _commAgent.TestPreconditions();
            TaskRealtimeStartStop taskObj = asyncResult as TaskRealtimeStartStop;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }

            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Begin Asynch call to poll for Realtime Data
        /// </summary>
        public IAsyncResult BeginRealtimeDataPolling(TimeSpan pollFrequency,
            AsyncCallback successCallback, AsyncCallback errorCallback, object stateObject)
        {
            _commAgent.TestPreconditions();

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException();
            }

            // Setup the TaskRealtimeDataPolling object so it will return recursively:
            TaskRealtimeDataPolling taskObj =
                new TaskRealtimeDataPolling(
                    new AsyncCallback(this.RealtimePollingCallback), 
                    stateObject, 
                    _commAgent, 
                    _side, 
                    pollFrequency);

            // Setup callbacks:
            _realtimePollingSuccessCallback = successCallback;
            // The success and error callbacks are stored on this agent, not on the task. A second
            // BeginRealtimeDataPolling on the same side replaces the callbacks that the first poll
            // will call from then on.
            _realtimePollingErrorCallback = errorCallback;

            // Setup pre-processing for entry into the task executive
            taskObj.PreProcessOnMainThread();

            // Add the task to the task executive service
            TaskExecutive.Instance.AddTask(taskObj);

            return taskObj;
        }
        internal void RealtimePollingCallback(IAsyncResult ar)
        {
            // The cast is unchecked. This method is registered only as the completion callback of
            // the polling task created in BeginRealtimeDataPolling, so it always receives a
            // TaskRealtimeDataPolling.
            TaskRealtimeDataPolling taskObj = (TaskRealtimeDataPolling)ar;

            // A null Exception means this poll cycle succeeded and its data can be read with
            // GetPendingRealtimeData. Otherwise the error is logged before the caller's error
            // callback runs, so it is recorded even when no error callback was given.
            if (taskObj.Exception == null)
            {
                // Our downloader finished.  Call our callback method:
                try
                {
                    if (_realtimePollingSuccessCallback != null)
                    {
                        _realtimePollingSuccessCallback(ar);
                    }
                }
                catch (Exception e)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(
                        "RTD polling success callback threw an exception", e);
                }
            }
            else
            {
                // Our downloader finished with an error.  Call our callback method:
                BasicLogManager.GetLogger(this.GetType()).Info(
                    "RTD polling error:", taskObj.Exception);

                try
                {
                    if (_realtimePollingErrorCallback != null)
                    {
                        _realtimePollingErrorCallback(ar);
                    }
                }
                catch (Exception e)
                {
                    BasicLogManager.GetLogger(this.GetType()).Info(
                        "RTD polling error callback threw an exception", e);
                }
            }
        }        

        /// <summary>
        /// Copy IRealTimeData objects to the user array.  Call this method from within
        /// the BeginRealtimeDataPolling callback methods.
        /// </summary>
        public IRealTimeData[] GetPendingRealtimeData(IAsyncResult asyncResult)
        {
            return GetPendingRealtimeData(asyncResult, false);
        }

        /// <summary>
        /// Copy IRealTimeData objects to the user array.  Call this method from within
        /// the BeginRealtimeDataPolling callback methods.
        /// </summary>
        public IRealTimeData[] GetPendingRealtimeData(IAsyncResult asyncResult, bool bUseActual)
        {
            TaskRealtimeDataPolling taskObj = asyncResult as TaskRealtimeDataPolling;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }

            // Grab the collected data, which will clear out the data queue:
            IRealTimeData[] collectedData = taskObj.GetCollectedData();

            // bUseActual true skips the unit-test substitution, so the caller gets real device
            // data even when the config flag is set.
            if (!bUseActual)
            {
                PerformUnitTestModifications(ref collectedData);
            }

            // Corrections run after any unit-test substitution, so hardcoded test frames are
            // corrected the same way as real ones.
            return ApplyCorrections(collectedData);
        }

        /// <summary>
        /// Corrections for real time data
        /// </summary>
        /// <param name="realTimeData"></param>
        /// <returns></returns>
        private IRealTimeData[] ApplyCorrections(IRealTimeData[] realTimeData)
        {
            IProgrammingService programmingService = _commAgent.GetCurrentProgrammingService();
            // Some programming services won't be instantiated for the state of the app, and will be null.
            // In that case, leave realtime data uncorrected.
            if (programmingService != null)
            {
                // The array is corrected in place and the same array is returned. Each element is
                // replaced with the corrected value from the programming service. An empty array
                // passes through unchanged.
                for (int i = 0; i < realTimeData.Length; i++)
                {
                    realTimeData[i] = programmingService.ApplyModelCorrectionsToRealTimeData(
                        _side,
                        _commAgent._instruments[_side].AudiologyInstrument,
                        realTimeData[i],
                        this.m_currentMemoryIndex,
                        this._isSpeedPort);
                }
            }

            return realTimeData;
        }

        private void PerformUnitTestModifications(ref IRealTimeData[] collectedData)
        {
            // Without a read audiology instrument there is no firmware to choose a test frame by,
            // so the data is returned untouched.
            IAudiologyInstrument audiologyInstrument = _commAgent._instruments[_side].AudiologyInstrument;
            if (audiologyInstrument == null)
            {
                return;
            }

            // Perform modifications to allow for the unit testing of effects that aren't available
            // in the RTD, using hardcoded values that are independant of the actual instruments:
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware == 
                      Definition.Firmware.PM33)
            {
                IRealTimeData hardcodedRTD = new RealTimeData_v2(
                    new double[]  {-40, -41, -42, -43, -44, -45, -46, -47, -48, -49, -50, -51},
                    new double[]  {10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10},
                    -30.0,
                    new bool[] {true, true, true, true, false, false, false, false},
                    null,
                    0.5, 
                    true, false, false, false,
                    new double[] { -10.0, -9.0, -8.0, -7.0, -6.0, -5.0, -4.0, -3.0 },  // front mic responses
                    new double[] { -2.0, -3.0, -4.0, -5.0, -6.0, -7.0, -8.0, -9.0 } // rear mic responses
                    );

                // Check our app config file to see if we are doing the unit testing for the
                // RTD decision table:
                if (!this.m_checkedForUnitTestFlag)
                {
                    string unitTestFlag = ConfigurationManager.AppSettings.Get("UnitTestRealTimeDisplay");
                    // The match is case-insensitive under the invariant culture, so "True" and
                    // "TRUE" both turn substitution on. A missing setting compares unequal to
                    // "true" and leaves it off.
                    this.m_unitTestFlagIsSet =
                        0 == string.Compare(unitTestFlag, "true", true, CultureInfo.InvariantCulture);
                    this.m_checkedForUnitTestFlag = true;
                }

                if (this.m_unitTestFlagIsSet)
                {
                    // When the flag is set, every element is replaced with the same hardcoded
                    // instance. The array keeps its length, but all entries share one object,
                    // which ApplyCorrections then replaces element by element.
                    for (int i = 0; i < collectedData.Length; i++)
                    {
                        // Replace the data with the hardcoded stuff:
                        collectedData[i] = hardcodedRTD;
                    }
                }
            }
            else
            {
                // "Tatra" RealTimeData
                IRealTimeData hardcodedRTD = new TatraRealTimeData(
                    new double[] { -40, -41, -42, -43, -44, -45, -46, -47, -48, -49, -50, -51 },
                    new double[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 },
                    -30.0,
                    new bool[] { true, true, true, true, true, true, true, true, false, false, false, false, false, false, true, true  },
                    null,
                    0.5,
                    new double[] { -10.0, -9.0, -8.0, -7.0, -6.0, -5.0, -4.0, -3.0, -10.0, -9.0, -8.0, -7.0, -6.0, -5.0, -4.0, -3.0},  // front mic responses
                    new double[] { -2.0, -3.0, -4.0, -5.0, -6.0, -7.0, -8.0, -9.0, -2.0, -3.0, -4.0, -5.0, -6.0, -7.0, -8.0, -9.0}, // rear mic responses
                    true, false, false, false, false, false, false, false
                    );

                // Check our app config file to see if we are doing the unit testing for the
                // RTD decision table:
                if (!this.m_checkedForUnitTestFlag)
                {
                    // Same cached flag as the PM33 branch. Whichever branch runs first reads the
                    // setting, and the other branch reuses the result.
                    string unitTestFlag = ConfigurationManager.AppSettings.Get("UnitTestRealTimeDisplay");
                    this.m_unitTestFlagIsSet =
                        0 == string.Compare(unitTestFlag, "true", true, CultureInfo.InvariantCulture);
                    this.m_checkedForUnitTestFlag = true;
                }

                if (this.m_unitTestFlagIsSet)
                {
                    for (int i = 0; i < collectedData.Length; i++)
                    {
                        // Replace the data with the hardcoded stuff:
                        collectedData[i] = hardcodedRTD;
                    }
                }
            }

        }

        /// <summary>
        /// Copy IRealTimeData objects to the user array and stop polling.  Call this method
        /// on the main thread.
        /// </summary>
        public IRealTimeData[] EndRealtimeDataPolling(IAsyncResult asyncResult)
        {
            return EndRealtimeDataPolling(asyncResult, false);
        }

        /// <summary>
        /// Copy IRealTimeData objects to the user array and stop polling.  Call this method
        /// on the main thread.
        /// </summary>
        public IRealTimeData[] EndRealtimeDataPolling(IAsyncResult asyncResult, bool bUseActual)
        {
            _commAgent.TestPreconditions();
            TaskRealtimeDataPolling taskObj = asyncResult as TaskRealtimeDataPolling;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument");
            }

            // Issue #2197: Calling WaitOne on an asynchronous repeated task causes the
            // calling thread to lock forever, so we need to instead issue a silent
            // cancellation request.  The main thread is handling the display of a
            // dialog saying the app is busy, but shouldn't display that dialog for
            // a task that is repeating.
            if (taskObj.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                taskObj.SilentCancel();
            }
            else
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
            
            // Grab the collected data, which will clear out the data queue:
            IRealTimeData[] collectedData = taskObj.GetCollectedData();

            // Correct the realtime data for SpeedPort
            return ApplyCorrections(collectedData);
        }
        #endregion Realtime Data End

        #region Feedback Canceller Functions Start

        /// <summary>
        /// Cancels the feedback canceller initialization
        /// </summary>
        // This method can not access other instances parameters
        public void CancelFBCInitialization(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskFeedbackCanceller2 taskObj = result as CommunicationAgent.TaskFeedbackCanceller2;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelFBCInitialization - input is NULL");
            }

            // Cancelling only signals the task. The caller still has to call
            // EndPerformFBCInitialization to collect the result or the exception.
            taskObj.FBCInitializationCancel();
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        /// <param name="side">The side to initialize</param>
        // This method can not access other instances parameters
        public void PerformFBCInitialization(Side side)
        {
            IAsyncResult asyncResult = BeginPerformFBCInitialization(side, null, null, false, null, null);
            EndPerformFBCInitialization(asyncResult);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        public IAsyncResult BeginPerformFBCInitialization(Side side, AsyncCallback userCallback,
            object stateObject)
        {
            // No mic response overrides: null front and rear arrays are passed to the task.
            return BeginPerformFBCInitialization(side, userCallback, stateObject, null, null);
        }
        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        public IAsyncResult BeginPerformFBCInitialization(Side side, AsyncCallback userCallback,
            object stateObject, double[] frontMicResponseOverride, double[] rearMicResponseOverride)
        {
            return BeginPerformFBCInitialization(side, userCallback, stateObject, true, frontMicResponseOverride, rearMicResponseOverride);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        private IAsyncResult BeginPerformFBCInitialization(Side side, AsyncCallback userCallback,
            object stateObject, bool calledExternally, double[] frontMicResponseOverride,
            double[] rearMicResponseOverride)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Side.Binaural requires both ears to be connected. The left check runs first, so with
            // both disconnected the exception names the left side.
            if (side == Side.Left || side == Side.Binaural)
            {
                // Ensure we're still connected:
                if (_commAgent._instruments[Side.Left].ConnectionStatus != InstrumentConnectionStatus.Connected)
                {
                    throw new InstrumentNotRespondingException(Side.Left);
                }
            }

            if (side == Side.Right || side == Side.Binaural)
            {
                // Ensure we're still connected:
                if (_commAgent._instruments[Side.Right].ConnectionStatus != InstrumentConnectionStatus.Connected)
                {
                    throw new InstrumentNotRespondingException(Side.Right);
                }
            }

            // Setup the TaskDataDownload object so it will return recursively:
            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskFeedbackCanceller2(
                userCallback, stateObject, _commAgent, side, frontMicResponseOverride, rearMicResponseOverride);

            // Add the task to the task executive service
            TaskExecutive.Instance.AddTask(taskObj);

            return taskObj;
        }

        /// <summary>
        /// Ends the blocking call to perform an asynchronous measurement and return the data.
        /// </summary>
        // This method can not access other instances parameters
        public void EndPerformFBCInitialization(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            CommunicationAgent.TaskFeedbackCanceller2 taskObj = result as CommunicationAgent.TaskFeedbackCanceller2;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndPerformFBCInitialization - Result is NULL");
            }

            // The wait is unconditional here, unlike the other End methods, because
            // BeginPerformFBCInitialization always queues the task.
            taskObj.WaitOne();

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }
        #endregion Feedback Canceller Functions End
        #region Clear Feedback Canceller Initialization Start

        /// <summary>
        /// Clears the Feedback Canceller Initialization in a programmed instrument, on the side specified.
        /// </summary>
        // This method can not access other instances parameters
        public void ClearFBCInitialization()
        {
            IAsyncResult asyncResult = BeginClearFBCInitialization(null, null, false);
            EndClearFBCInitialization(asyncResult);
        }

        /// <summary>
        /// Start an asynch call to clear Feedback Canceller Initialization in a programmed instrument, on the side specified.
        /// </summary>
        public IAsyncResult BeginClearFBCInitialization(AsyncCallback userCallback,
            object stateObject)
        {
            return BeginClearFBCInitialization(userCallback, stateObject, true);
        }

        private IAsyncResult BeginClearFBCInitialization(AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                // This overload takes a message string, where other methods pass the side.
                throw new InstrumentNotRespondingException("No instrument connected");
            }

            // Setup the TaskClearFeedbackCanceller object so it will return recursively:
            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskClearFeedbackCancellerData(
                userCallback, stateObject, _commAgent, _side);

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynch call to Clear Feedback Canceller Initialization in a programmed instrument, on the side specified.
        /// </summary>
        // This method can not access other instances parameters
        public void EndClearFBCInitialization(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskClearFeedbackCancellerData taskObj = result as CommunicationAgent.TaskClearFeedbackCancellerData;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndClearFBCInitialization - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        #endregion Clear Feedback Canceller Initialization End
        #region Real Ear Measurement Start

        /// <summary>
        /// Cancels real ear measurement
        /// </summary>
        // This method can not access other instances parameters
        public void CancelRealEarMeasurement(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskRealEarMeasurement taskObj = result as CommunicationAgent.TaskRealEarMeasurement;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelRealEarMeasurment - input is NULL");
            }

            taskObj.RealEarMeasurementCancel();
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        public void PerformRealEarMeasurement(Side side)
        {
            IAsyncResult asyncResult = BeginPerformRealEarMeasurement(side, null, null, false);
            EndPerformRealEarMeasurement(asyncResult);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        public IAsyncResult BeginPerformRealEarMeasurement(Side side, AsyncCallback userCallback,
            object stateObject)
        {
            return BeginPerformRealEarMeasurement(side, userCallback, stateObject, true);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        private IAsyncResult BeginPerformRealEarMeasurement(Side side, AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Setup the TaskRealEarMeasurement object so it will return recursively:
            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskRealEarMeasurement(
                userCallback, stateObject, _commAgent, side);


            // Add the task to the task executive service
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends the blocking call to perform an asynchronous measurement and return the
        /// data.
        /// </summary>
        // This method can not access other instances parameters
        public void EndPerformRealEarMeasurement(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            CommunicationAgent.TaskRealEarMeasurement taskObj = result as CommunicationAgent.TaskRealEarMeasurement;
            if (taskObj == null)
            {
                // A wrong result type raises NullReferenceException here, not ArgumentException as
                // in the other End methods. Callers that catch by type must allow for that.
                throw new System.NullReferenceException("Invalid IAsyncResult argument for EndPerformRealEarMeasurement - Result is NULL");
            }

            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }
        #endregion Real Ear Measurement End
        #region Advanced Real Ear Measurement Start Cancel

        /// <summary>
        /// Cancels advanced real ear measurement
        /// </summary>
        // This method can not access other instances parameters
        public void CancelAdvancedRealEarMeasurement(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskAdvancedRealEarMeasurement taskObj = result as TaskAdvancedRealEarMeasurement;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelAdvancedRealEarMeasurment - input is NULL");
            }

            taskObj.AdvancedRealEarMeasurementCancel();
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        // This method can not access other instances parameters
        public void PerformAdvancedRealEarMeasurement(Side side, bool softLevelEnable, bool averageLevelEnable,
            bool loudLevelEnable, double softLevel, double averageLevel)
        {
            IAsyncResult asyncResult = BeginPerformAdvancedRealEarMeasurement(side, null, null, false, softLevelEnable,
                averageLevelEnable, loudLevelEnable, softLevel, averageLevel);
            EndPerformAdvancedRealEarMeasurement(asyncResult);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        public IAsyncResult BeginPerformAdvancedRealEarMeasurement(Side side, AsyncCallback userCallback,
            object stateObject, bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable,
            double softLevel, double averageLevel)
        {
            return BeginPerformAdvancedRealEarMeasurement(side, userCallback, stateObject, true, softLevelEnable,
                averageLevelEnable, loudLevelEnable, softLevel, averageLevel);
        }

        /// <summary>
        /// Performs a blocking call to initialize the feedback canceller.
        /// </summary>
        private IAsyncResult BeginPerformAdvancedRealEarMeasurement(Side side, AsyncCallback userCallback,
            object stateObject, bool calledExternally, bool softLevelEnable, bool averageLevelEnable,
            bool loudLevelEnable, double softLevel, double averageLevel)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Setup the TaskAdvancedRealEarMeasurement object so it will return recursively:
            CommunicationAgent.Task taskObj = new TaskAdvancedRealEarMeasurement(userCallback, stateObject, _commAgent, side,
                softLevelEnable, averageLevelEnable, loudLevelEnable, softLevel, averageLevel);

            // Preprocess the measurement in the main thread before it starts in the background
            taskObj.PreProcessOnMainThread();

            // Add the task to the task executive service
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends the blocking call to perform an asynchronous measurement and return the
        /// data.
        /// </summary>
        // This method can not access other instances parameters
        public void EndPerformAdvancedRealEarMeasurement(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            TaskAdvancedRealEarMeasurement taskObj = result as TaskAdvancedRealEarMeasurement;
            if (taskObj == null)
            {
                // As in EndPerformRealEarMeasurement, a wrong result type raises
                // NullReferenceException.
                throw new System.NullReferenceException("Invalid IAsyncResult argument for EndPerformAdvancedRealEarMeasurement - Result is NULL");
            }

            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }
        #endregion Advanced Real Ear Measurement End Cancel
        #region Self-Diagnostics Start

        /// <summary>
        /// Runs the Self Diagnostics in baseline mode.
        /// </summary>
        // This method can not access other instances parameters
        public void RunSelfDiagnosticsBaseline()
        {
            IAsyncResult asyncResult = BeginSelfDiagnosticsBaseline(null, null, false);
            EndSelfDiagnosticsBaseline(asyncResult);
        }

        /// <summary>
        /// Verify the Self Diagnostics Baseline.
        /// </summary>
        // This method can not access other instances parameters
        public void ValidateSelfDiagnosticsBaseline()
        {
            // Passing true applies the checks meant for external calls, even though this method is
            // itself the public entry point.
            _commAgent.TestPreconditions(true);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // No user callback or state: this method begins the task and waits on it itself, so no
            // IAsyncResult is given back to the caller.
            CommunicationAgent.Task taskObj = new TaskValidateSelfDiagnosticsData(null, null, _commAgent, _side);

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            // Preconditions are tested again before waiting, as in the separate End methods. The
            // state may have changed while the task was being queued or run.
            _commAgent.TestPreconditions();
            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Begin an asynchronous call to run the Self Diagnostics in baseline mode.
        /// </summary>
        public IAsyncResult BeginSelfDiagnosticsBaseline(AsyncCallback userCallback,
            object stateObject)
        {
            return BeginSelfDiagnosticsBaseline(userCallback, stateObject, true);
        }

        private IAsyncResult BeginSelfDiagnosticsBaseline(AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            CommunicationAgent.Task taskObj = new TaskSelfDiagnosticsBaseline(userCallback,
                stateObject, _commAgent, _side);

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynch call to the Self Diagnostics in baseline mode.
        /// </summary>
        // This method can not access other instances parameters
        public void EndSelfDiagnosticsBaseline(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskSelfDiagnosticsBaseline taskObj = result as TaskSelfDiagnosticsBaseline;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for" +
                    " EndSelfDiagnosticsBaseline - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Cancels Self Diagnostics baseline
        /// </summary>
        // This method can not access other instances parameters
        public void CancelSelfDiagnosticBaseline(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskSelfDiagnosticsBaseline taskObj = result as TaskSelfDiagnosticsBaseline;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelSelfDiagnosticBaseline - input is NULL");
            }

            taskObj.SelfDiagnosticsBaselineCancel();
        }

        /// <summary>
        /// Runs the Self Diagnostics in test mode.
        /// </summary>
        // This method can not access other instances parameters
        public void RunSelfDiagnosticsTest()
        {
            IAsyncResult asyncResult = BeginSelfDiagnosticsTest(null, null, false);
            EndSelfDiagnosticsTest(asyncResult);
        }

        // This method can not access other instances parameters
        public IAsyncResult BeginSelfDiagnosticsTest(AsyncCallback userCallback, 
            object stateObject)
        {
            return BeginSelfDiagnosticsTest(userCallback, stateObject, true);
        }

        private IAsyncResult BeginSelfDiagnosticsTest(AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            CommunicationAgent.Task taskObj = new TaskSelfDiagnosticsTest(userCallback,
                stateObject, _commAgent, _side);

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynch call  to the Self Diagnostics in test mode.
        /// </summary>
        // This method can not access other instances parameters
        public void EndSelfDiagnosticsTest(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskSelfDiagnosticsTest taskObj = result as TaskSelfDiagnosticsTest;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndSelfDiagnosticsTest - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Cancels Self Diagnostics test
        /// </summary>
        // This method can not access other instances parameters
        public void CancelSelfDiagnosticTest(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskSelfDiagnosticsTest taskObj = result as TaskSelfDiagnosticsTest;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelSelfDiagnosticTest - input is NULL");
            }

            taskObj.SelfDiagnosticsTestCancel();
        }
        #endregion Self-Diagnostics End
        #region Self-Diagnostics Clear Start

        /// <summary>
        /// Clears Self-Diagnostics on the side specified.  This is a blocking call.
        /// </summary>
        // This method can not access other instances parameters
        public void RunSelfDiagnosticsClear()
        {
            IAsyncResult asyncResult = BeginSelfDiagnosticsClear(null, null, false);
            EndSelfDiagnosticsClear(asyncResult);
        }

        /// <summary>
        /// Begin performing the Self-Diagnostics measurement and return immediately.
        /// </summary>
        public IAsyncResult BeginSelfDiagnosticsClear(AsyncCallback userCallback, object stateObject)
        {
            return BeginSelfDiagnosticsClear(userCallback, stateObject, true);
        }

        private IAsyncResult BeginSelfDiagnosticsClear(AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // Setup the TaskSelfDiagnosticsClear object so it will return recursively:
            CommunicationAgent.Task taskObj = new TaskSelfDiagnosticsClear(userCallback,
                stateObject, _commAgent, _side);

            // Preprocess the clearing on the main thread before it is sent off to the other 
            // workers
            taskObj.PreProcessOnMainThread();

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends the asynchronous call to clear self-diagnostics.
        /// </summary>
        // This method can not access other instances parameters
        public void EndSelfDiagnosticsClear(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            TaskSelfDiagnosticsClear taskObj = result as TaskSelfDiagnosticsClear;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndSelfDiagnosticsClear - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }
        #endregion Self-Diagnostics Clear End
        #region Firmware Download Start

        /// <summary>
        /// Does the field HA firmware upgrade.  This is a blocking call.
        /// </summary>
        // This method can not access other instances parameters
        public void RunHAFirmwareFieldUpgrade()
        {
            // Both upgrade requests are 0, which selects the default product and tier upgrade.
            IAsyncResult asyncResult = BeginHAFirmwareFieldUpgrade(null, null, false,0,0);
            EndHAFirmwareFieldUpgrade(asyncResult);
        }

        /// <summary>
        /// Does the field HA firmware upgrade for the requested upgrade type.  This is a blocking call.
        /// </summary>
        // This method can not access other instances parameters
        public void RunHAFirmwareFieldUpgrade(uint productUpgradeRequest)
        {
            // No tier is passed, so the optional tierUpdateRequest stays 0.
            IAsyncResult asyncResult = BeginHAFirmwareFieldUpgrade(null, null, false, productUpgradeRequest);
            EndHAFirmwareFieldUpgrade(asyncResult);
        }

        /// <summary>
        /// Begin the field HA firmware upgrade process and return immediately.
        /// </summary>
        public IAsyncResult BeginHAFirmwareFieldUpgrade(AsyncCallback userCallback, object stateObject)
        {
            return BeginHAFirmwareFieldUpgrade(userCallback, stateObject, true, 0,0);
        }

        // This method can not access other instances parameters
        public IAsyncResult BeginHAFirmwareFieldUpgrade(AsyncCallback userCallback, object stateObject,
            uint productUpgradeRequest, uint tierUpdateRequest = 0)
        {
            return BeginHAFirmwareFieldUpgrade(userCallback, stateObject, true, productUpgradeRequest, tierUpdateRequest);
        }
        private IAsyncResult BeginHAFirmwareFieldUpgrade(AsyncCallback userCallback, object stateObject,
            bool calledExternally, uint productUpgradeRequest, uint tierUpdateRequest = 0)
        {
            _commAgent.TestPreconditions(calledExternally);


            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // Get the FW upgrade info
            HAFirmwareFieldUpgradeInfo fieldUpgradeInfo = GetHAFirmwareFieldUpgradeInfo();
            if (fieldUpgradeInfo == null)
            {
                throw new System.InvalidOperationException(
                    "Firmware upgrade information is not available: the instrument has not been read or no programming service is initialized.");
            }
            // The tier request is written into the upgrade info object, not passed to the task
            // separately. A tier of 0 is the default for calls that do not ask for one.
            fieldUpgradeInfo.TierUpdateSelected = tierUpdateRequest;

            // Setup the TaskHAFirmwareUpgrade object so it will return recursively:
            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskHAFirmwareUpgrade(userCallback,
                stateObject, _commAgent, _side, fieldUpgradeInfo, productUpgradeRequest);

            // Preprocess the upgrade on the main thread before it is sent off to the other 
            // workers
            taskObj.PreProcessOnMainThread();

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }        

        /// <summary>
        /// Ends the asynchronous call to do an HA field firmware upgrade.
        /// </summary>
        // This method can not access other instances parameters
        public void EndHAFirmwareFieldUpgrade(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskHAFirmwareUpgrade taskObj = result as CommunicationAgent.TaskHAFirmwareUpgrade;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndHAFirmwareFieldUpgrade - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Cancels the HA field firmware upgrade.
        /// </summary>
        // This method can not access other instances parameters
        public void CancelHAFirmwareFieldUpgrade(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            CommunicationAgent.TaskHAFirmwareUpgrade taskObj = result as CommunicationAgent.TaskHAFirmwareUpgrade;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for CancelHAFirmwareFieldUpgrade - input is NULL");
            }

            taskObj.HAFirmwareUpgradeCancel();
        }


        /// <summary>
        /// Gets information about whether an HA field firmware upgrade is possible 
        /// </summary>
        // This method can not access other instances parameters
        public HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo()
        {
            HAFirmwareFieldUpgradeInfo fwFieldUpgradeInfo = null;

            // Get the audiology instrument handle
            Instrument selectedInstrument = _commAgent._instruments[_side];
            IAudiologyInstrumentHandle audiologyInstrumentHandle = selectedInstrument.HiaAudiologyInstrumentHandle;
            IAudiologyIdentityMda audiologyInstrumentIdentityMda = selectedInstrument.AudiologyIdentity;
            IFittingMda fittingMda = selectedInstrument.FittingMda;
            Version firmwareVersion = selectedInstrument.FirmwareVersionInfo;

            // Make sure the pertinent info has been read
            if ((audiologyInstrumentHandle == null) ||
                (audiologyInstrumentIdentityMda == null) ||
                (fittingMda == null))
            {
                // A null return means the instrument has not been read far enough to judge whether
                // an upgrade is possible. Callers must treat null as "unknown", not as "no
                // upgrade".
                return fwFieldUpgradeInfo;
            }

            // Get the initialized programming service
            IProgrammingService ps = _commAgent.GetInitializedProgrammingService();
            if (ps == null)
            {
                // No initialized programming service also gives null, not an exception.
                return fwFieldUpgradeInfo;
            }

            // Convert to the proper audiology instrument config
            Definition.AudiologyInstrumentConfig config =
                AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(
                audiologyInstrumentIdentityMda, fittingMda);

            // Determine if the device is a Demo Unit
            var demoUnit = false;
            // Fitting data older than V6 carries no demo flag, so such devices are treated as not
            // demo units.
            if (fittingMda is IFittingMdaV6)
            {
                demoUnit = ((IFittingMdaV6)fittingMda).IsDemoUnit;
            }

            // Determine the Cros/BiCros device type
            var crosBiCrosDeviceType = CrosBiCrosDeviceType.BiCros;
            if (fittingMda is IFittingMdaV6)
            {
                crosBiCrosDeviceType = ((IFittingMdaV6)fittingMda).CrosBiCrosDeviceType;
            }         

            return ps.GetHAFirmwareFieldUpgradeInfo(
                audiologyInstrumentHandle, fittingMda, config, firmwareVersion, demoUnit, crosBiCrosDeviceType);
        }

        public IAsyncResult BeginClearSettingsResetDevice(AsyncCallback userCallback, object stateObject)
        {
            // This creates a TaskRestoreFactorySettings. Finish it with EndRestoreFactorySettings,
            // which is the only End method that accepts that type.
            IAsyncResult asyncResult = BeginClearSettingsResetDevice_Impl(userCallback, stateObject, true);
            return asyncResult;
        }

        public IAsyncResult BeginReceiverGainChangeWithoutPreservingSettings(AsyncCallback userCallback,
                                                    object stateObject,
                                                    RICReceiverMatrix matrix,
                                                    RICReceiverMatrix sessionMatrix,
                                                    ModelingVent vent,
                                                    EarpieceType earpiece,
                                                    EarbudType earbud)
        {
            // This also creates a TaskRestoreFactorySettings, using the receiver overload. Finish
            // it with EndRestoreFactorySettings as well.
            IAsyncResult asyncResult = BeginReceiverGainChangeWithoutPreservingSettings_Impl(userCallback, stateObject, true,
                                                    matrix, sessionMatrix, vent, earpiece, earbud);
            return asyncResult;
        }

        // This method can not access other instances parameters
        private IAsyncResult BeginClearSettingsResetDevice_Impl(AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);


            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // Setup the TaskRestoreFactorySettings object so it will return recursively:
            CommunicationAgent.Task taskObj = new TaskRestoreFactorySettings(userCallback,
                stateObject, _commAgent, _side);

            // Preprocess the upgrade on the main thread before it is sent off to the other 
            // workers
            taskObj.PreProcessOnMainThread();


            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        // This method can not access other instances parameters
        private IAsyncResult BeginReceiverGainChangeWithoutPreservingSettings_Impl(AsyncCallback userCallback,
            object stateObject, bool calledExternally,
            RICReceiverMatrix matrix,
            RICReceiverMatrix sessionMatrix,
            ModelingVent vent,
            EarpieceType earpiece,
            EarbudType earbud)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // Setup the TaskRestoreFactorySettings object so it will return recursively:
            CommunicationAgent.Task taskObj = new TaskRestoreFactorySettings(userCallback,
                stateObject, _commAgent, _side, matrix, sessionMatrix, vent, earpiece, earbud);

            // Preprocess the upgrade on the main thread before it is sent off to the other 
            // workers
            taskObj.PreProcessOnMainThread();

            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends the asynchronous call to restore factory settings.
        /// </summary>
        // This method can not access other instances parameters
        public void EndRestoreFactorySettings(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskRestoreFactorySettings taskObj = result as TaskRestoreFactorySettings;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndRestoreFactorySettings  - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }
        #endregion Firmware Download End

        #region Swap Fit Start
        /// <summary>
        /// calledExternally is taken from the caller here, unlike other public Begin methods that
        /// always pass true. The caller decides which precondition checks apply.
        /// </summary>
        public IAsyncResult BeginSwapFit(AsyncCallback userCallback,
                                           object stateObject,
                                           bool calledExternally,
                                           IAudiologyInstrument source,
                                           Matrix newMatrix,
                                           ModelingVent vent,
                                           int apiId,
                                           EarpieceType earpiece,
                                           EarbudType earbud,
                                           Connector connector,
                                           string tubeSize,
                                           IProgressObserver progressObserver,
                                           int userPreferenceVoiceLanguagePosition,
                                           bool attemptInlineReceiverChange = false)
        {
            IAudiologyInstrument instrument = source;
            // The direct cast requires fitting data of at least IFittingMdaV1. Anything else
            // throws InvalidCastException before any precondition test.
            var fittingMda = (IFittingMdaV1)instrument.FittingMDA;
            // The receiver type currently in the fitting is passed on as the target receiver type.
            // This overload keeps the receiver and does not force a receiver change.
            RICReceiverTypeEnum currentReceiverType = fittingMda.RICReceiverType;
            var currentShellCode = instrument.Definition.AudiologyInstrumentConfig.ShellCode;
            
            // Fixed to false. Only the longer overload lets a caller force a receiver change
            // regardless of the current matrix.
            bool ignoreCurrentMatrixAndForceReceiverChange = false;

            IAsyncResult asyncResult = BeginSwapFit(userCallback,
                                                    stateObject,
                                                    calledExternally,
                                                    source,
                                                    newMatrix,
                                                    vent,
                                                    apiId,
                                                    earpiece,
                                                    earbud,
                                                    connector,
                                                    tubeSize,
                                                    currentReceiverType,
                                                    progressObserver,
                                                    userPreferenceVoiceLanguagePosition,
                                                    attemptInlineReceiverChange,
                                                    ignoreCurrentMatrixAndForceReceiverChange);
            return asyncResult;
        }

        public IAsyncResult BeginSwapFit(AsyncCallback userCallback,
                                           object stateObject,
                                           bool calledExternally,
                                           IAudiologyInstrument source,
                                           Matrix newMatrix,
                                           ModelingVent vent,
                                           int apiId,
                                           EarpieceType earpiece,
                                           EarbudType earbud,
                                           Connector connector,
                                           string tubeSize,
                                           RICReceiverTypeEnum ricReceiverType,
                                           IProgressObserver progressObserver,
                                           int userPreferenceVoiceLanguagePosition,
                                           bool attemptInlineReceiverChange = false,
                                           bool ignoreCurrentMatrixAndForceReceiverChange = false)
        {
            _commAgent.TestPreconditions(calledExternally);

            // Ensure we're still connected:
            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            // Setup the TaskSwapFit object so it will return recursively:
            CommunicationAgent.Task taskObj = new TaskSwapFit(userCallback,
                stateObject, source, _commAgent, _side, newMatrix, vent, apiId,
                earpiece, earbud, connector, tubeSize, ricReceiverType, progressObserver,
                attemptInlineReceiverChange, ignoreCurrentMatrixAndForceReceiverChange,
                userPreferenceVoiceLanguagePosition);

            // Preprocess the upgrade on the main thread before it is sent off to the other 
            // workers
            taskObj.PreProcessOnMainThread();


            // Perform the request:
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Ends the asynchronous call for a swap fit
        /// </summary>
        // This method can not access other instances parameters
        public void EndSwapFit(IAsyncResult result)
        {
            _commAgent.TestPreconditions();
            TaskSwapFit taskObj = result as TaskSwapFit;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndSwapFit  - Result is NULL");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }

            taskObj.PostProcessOnMainThread();
        }

        /// <summary>
        /// Does a swap fit
        /// </summary>
        // This method can not access other instances parameters
        public void DoSwapFit(AsyncCallback userCallback,
                                           object stateObject,
                                           bool calledExternally,
                                           IAudiologyInstrument source,
                                           Matrix newMatrix,
                                           ModelingVent vent,
                                           int apiId,
                                           EarpieceType earpiece,
                                           EarbudType earbud,
                                           Connector connector,
                                           string tubeSize,
                                           RICReceiverTypeEnum ricReceiverType,
                                           IProgressObserver progressObserver,
                                           int userPreferenceVoiceLanguagePosition,
                                           bool attemptInlineReceiverChange = false,
                                           bool ignoreCurrentMatrixAndForceReceiverChange = false)
        {
            IAsyncResult asyncResult = BeginSwapFit(userCallback,
                                                    stateObject,
                                                    calledExternally,
                                                    source,
                                                    newMatrix,
                                                    vent,
                                                    apiId,
                                                    earpiece,
                                                    earbud,
                                                    connector,
                                                    tubeSize,
                                                    ricReceiverType,
                                                    progressObserver,
                                                    userPreferenceVoiceLanguagePosition,
                                                    attemptInlineReceiverChange,
                                                    ignoreCurrentMatrixAndForceReceiverChange);
            // Blocks until the swap fit task completes. Any task exception is rethrown from
            // EndSwapFit.
            EndSwapFit(asyncResult);
        }

        #endregion
        #region Speech Indicator 
        public void UpdateSpeechIndicatorDirectory()
        {
            // The programming service and instrument are used without null checks. An
            // uninitialized service or an unread instrument fails with NullReferenceException.
            IProgrammingService programmingService = _commAgent.GetInitializedProgrammingService();
            IAudiologyInstrument audiologyInstrument = _commAgent._instruments[_side].AudiologyInstrument;
            IAudiologyInstrumentHandle audiologyInstrumentHandle = _commAgent._instruments[_side].HiaAudiologyInstrumentHandle;

            programmingService.UpdateSpeechIndicatorDirectory(_side, audiologyInstrumentHandle, audiologyInstrument);
        } 
        #endregion

        #region Speech Notifications
        /// <summary>
        /// Downloads the speech notifications contained in the selected Speech Domain directory. 
        /// Wait for the instrument's completion after the request.
        /// </summary>
        // This method can not access other instances parameters
        public void DownloadSpeechNotifications(int VoiceSetID)
        {
            // VoiceSetID is passed through to the download task unchanged. No range check is made
            // here.
            IAsyncResult asyncResult = BeginDownloadSpeechNotifications(null, null, VoiceSetID, false);
            EndDownloadSpeechNotifications(asyncResult);
        }

        /// <summary>
        /// Downloads the speech notifications contained in the selected Speech Domain directory. 
        /// </summary>
        public IAsyncResult BeginDownloadSpeechNotifications(AsyncCallback userCallback,
            object stateObject, int VoiceSetID)
        {
            return BeginDownloadSpeechNotifications(userCallback, stateObject, VoiceSetID, true);
        }

        private IAsyncResult BeginDownloadSpeechNotifications(AsyncCallback userCallback,
            object stateObject, int VoiceSetID, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            if (_commAgent._instruments[_side].ConnectionStatus != InstrumentConnectionStatus.Connected)
            {
                throw new InstrumentNotRespondingException(_side);
            }

            CommunicationAgent.Task taskObj = new CommunicationAgent.TaskSpeechIndicatorsDownload(userCallback,
                stateObject, _commAgent, _side, VoiceSetID);

            // Begin the adjustment change transaction thus preventing the other excecution calls 
            // from setting the adjustments. 
            this._adjustmentChangeTransaction = _commAgent._instruments[_side].AudiologyInstrument.BeginAdjustmentChangeTransaction();

            // Perform the request:
            taskObj.PreProcessOnMainThread();
            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// End an asynch call that downloads the speech notifications contained in the selected Speech Domain directory. 
        /// </summary>
        // This method can not access other instances parameters
        public void EndDownloadSpeechNotifications(IAsyncResult result)
        {
            try
            {
                _commAgent.TestPreconditions();
                CommunicationAgent.TaskSpeechIndicatorsDownload taskObj = result as CommunicationAgent.TaskSpeechIndicatorsDownload;
                if (taskObj == null)
                {
                    throw new System.ArgumentException("Invalid IAsyncResult argument");
                }

                // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
                if (_commAgent.IsMultiThreaded)
                {
                    taskObj.WaitOne();
                }

                if (taskObj.Exception != null)
                {
                    taskObj.ThrowException();
                }

                // Do the post processing work after the response has been returned.
                taskObj.PostProcessOnMainThread();

            }
            finally
            {
                // Dispose the adjustment change transaction thus completing the adjustment
                // transaction that was started initially.
                this._adjustmentChangeTransaction.Dispose();

            }
        }
        #endregion

        #region Wireless Connection Functions Start
        /// <summary>
        /// Processes a wireless connection between two devices
        /// </summary>
        public void InitiateWirelessConnection(Side side, WirelessProtocol Protocol, string Address,
            bool mustConnectUnsecured, bool isPublicAddress)
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginInitiateWirelessConnection(side, Protocol, Address,
                mustConnectUnsecured, isPublicAddress, null, null, false);
            // The side passed in reaches Begin but the task is built with this agent's own side.
            EndInitiateWirelessConnection(asyncResult);
        }

        // This method can not access other instances parameters
        public IAsyncResult BeginInitiateWirelessConnection(Side side, WirelessProtocol Protocol, string Address,
            bool mustConnectUnsecured, bool isPublicAddress, AsyncCallback userCallback, object stateObject)
        {
            

            return BeginInitiateWirelessConnection(side, Protocol, Address, mustConnectUnsecured, isPublicAddress,
                userCallback, stateObject, true);
        }

        private IAsyncResult BeginInitiateWirelessConnection(Side side, WirelessProtocol Protocol, string Address,
            bool mustConnectUnsecured, bool isPublicAddress, AsyncCallback userCallback, object stateObject,
            bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            // No connection check is made before creating the task. Connection state is left to
            // the task.
            CommunicationAgent.Task taskObj = new TaskInitiateWirelessConnection(userCallback, stateObject,
                _commAgent, _side, Address, mustConnectUnsecured, isPublicAddress);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        /// <summary>
        /// Cancels ongoing TaskInitiateWirelessConnection
        /// </summary>
        // This method can not access other instances parameters
        public void CancelTaskInitiateWirelessConnection(IAsyncResult result)
        {
            TaskInitiateWirelessConnection taskObj = result as TaskInitiateWirelessConnection;
            if (taskObj == null)
            {
                throw new System.ArgumentException("result should be implemented as a concrete" + 
                    " class of TaskInitiateWirelessConnection.", "result");
            }

            // Abort signals the task to stop. EndInitiateWirelessConnection is still needed to
            // observe the outcome.
            taskObj.Abort();
        }

        // This method can not access other instances parameters
        public void EndInitiateWirelessConnection(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            TaskInitiateWirelessConnection taskObj = result as TaskInitiateWirelessConnection;
            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for" +
                    " EndInitiateWirelessConnection");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }
        #endregion Wireless Connection Functions End

        #region GetWirelessAidLevels Functions Start

        // This method can not access other instances parameters
        public WirelessAidLevels GetWirelessAidLevels(Side side) 
        {
            _commAgent.TestPreconditions();

            IAsyncResult asyncResult = BeginGetWirelessAidLevels(side, null, null, false);
            EndGetWirelessAidLevels(asyncResult);

            // The cast is safe because the private Begin always returns a
            // TaskGetWirelessAidLevels. The levels are read after End, so a task exception is
            // thrown before GetLevels is reached.
            TaskGetWirelessAidLevels tgwal = (TaskGetWirelessAidLevels)asyncResult;

            WirelessAidLevels returnValues = tgwal.GetLevels();

            return returnValues;
        }

        // This method can not access other instances parameters
        public WirelessAidLevels GetWirelessAidLevels(IAsyncResult taskHandle)
        {
            // The levels are read without waiting. Call this only after the task has completed,
            // for example from its callback or after EndGetWirelessAidLevels.
            TaskGetWirelessAidLevels tgwal = taskHandle as TaskGetWirelessAidLevels;

            if (tgwal == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for GetWirelessAidLevels");
            }

            WirelessAidLevels returnValues = tgwal.GetLevels();

            return returnValues;
        }

        // This method can not access other instances parameters
        public IAsyncResult BeginGetWirelessAidLevels(Side side, AsyncCallback userCallback, object stateObject)
        {
            return BeginGetWirelessAidLevels(side, userCallback, stateObject, true);
        }
        private IAsyncResult BeginGetWirelessAidLevels(Side side, AsyncCallback userCallback,
            object stateObject, bool calledExternally)
        {
            _commAgent.TestPreconditions(calledExternally);

            // The side argument is used rather than this agent's side, and there is no connection
            // check. Either ear can be queried from one agent.
            CommunicationAgent.Task taskObj = new TaskGetWirelessAidLevels(userCallback, stateObject,
                _commAgent, side);

            if (_commAgent.IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(taskObj);
            }
            else 
            {
                taskObj.Execute();
            }

            return taskObj;
        }

        // This method can not access other instances parameters
        public void EndGetWirelessAidLevels(IAsyncResult result)
        {
            _commAgent.TestPreconditions();

            TaskGetWirelessAidLevels taskObj = result as TaskGetWirelessAidLevels;

            if (taskObj == null)
            {
                throw new System.ArgumentException("Invalid IAsyncResult argument for EndGetWirelessAidLevels");
            }

            // Wait for the thread to finish (if multithreading is enabled, and no error occured in setup)
            if (_commAgent.IsMultiThreaded)
            {
                taskObj.WaitOne();
            }

            if (taskObj.Exception != null)
            {
                taskObj.ThrowException();
            }
        }
        #endregion Wireless Connection Functions End

        #region wire pairing stuff
        public void EnterBLEPairingMode(Side side, int durationInMilliseconds)
        {
            _commAgent.TestPreconditions();
            try
            {
                // Pairing goes straight to the communication agent with the given side. No task is
                // created and no End call is needed.
                _commAgent.EnterBLEPairingMode(side, durationInMilliseconds);
            }
            catch (CommunicationsException ex)
            {
                throw ex;
            }
        }

        public void ExitBLEPairingMode(Side side)
        {
            _commAgent.TestPreconditions();
            try
            {
                // Exiting pairing also delegates directly with the given side.
                _commAgent.ExitBLEPairingMode(side);
            }
            catch (CommunicationsException ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
