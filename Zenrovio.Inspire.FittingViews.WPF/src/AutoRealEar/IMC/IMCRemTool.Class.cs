/*
 * Wraps one IMC module as a real-ear measurement tool. It launches the module, waits for the
 * module to hand back its server, and then sends commands to that server while data, heartbeats
 * and errors arrive through callbacks. Launch and ServerReady meet on a shared signal under one
 * lock, so only a server delivered before the timeout is kept; Disconnect stops that server on a
 * background task. Each non-heartbeat data event, error event or failed command pushes back a 500
 * ms idle timer, and errors collect in a bucket until the tool falls quiet. At that point the
 * running operation, or the tool itself when none is running, takes the worst collected error and
 * reports it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.OfficeSystem.Noah4;

using Himsa.IMC2.DataDefinitions;

using Newtonsoft.Json;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
    
    /// <summary>
    /// Adapts a single IMC module to the RemTool base. The module supplies the identity strings and
    /// is asked to launch, with this object passed to it as the IIMCClient that receives the server
    /// and the callbacks.
    /// </summary>
    internal class IMCRemTool : RemTool, IIMCClient
    {
        /// <summary>
        /// Module names are matched exactly and case-sensitively against IModule.Name by
        /// IsOfficiallySupported and IsSimulated.
        /// </summary>
        public const string OTOSuite = "OTOsuite";
        public const string AvantREM = "AvantREM";
        public const string Maestro = "Maestro";
        public const string IMCClientComplianceTester = "IMC Client Compliance Tester Module";
        public const string MedRxStudio = "MedRx Studio";

        /// <summary>
        /// Returns true only for AvantREM, OTOsuite, Maestro and MedRx Studio. The compliance
        /// tester name and any other name give false.
        /// </summary>
        public static bool IsOfficiallySupported(IModule module)
        {
            return module.Name == AvantREM
                || module.Name == OTOSuite
                || module.Name == Maestro
                || module.Name == MedRxStudio;
        }

        /// <summary>
        /// Id, DisplayName and ModelName all return the module name, so two modules with the same
        /// name also share an Id.
        /// </summary>
        public override string Id => Module.Name;
        public override string DisplayName => Module.Name;

        public override string ModelName => Module.Name;

        /// <summary>
        /// Only the compliance tester module counts as simulated.
        /// </summary>
        public override bool IsSimulated => Module.Name == IMCClientComplianceTester;

        public override RemToolCalibrationCapability CalibrationCapability => RemToolCalibrationCapability.Calibration;

        public IMCRemTool(IModule module) : base()
        {
            this.Module = module;
        }

        /// <summary>
        /// Creates one operation of each kind, each constructed with this tool.
        /// </summary>
        protected override void OnInitializeOperations()
        {
            this.LaunchOperation = new IMCRemLaunchOperation(this);
            this.CalibrationOperation = new IMCRemCalibrationOperation(this);
            this.UnaidedOperation = new IMCRemUnaidedOperation(this);
            this.AidedOperation = new IMCRemAidedOperation(this);

        }

        /// <summary>
        /// Holds the server lock for the whole teardown, so Launch, ServerReady and the heartbeat
        /// timeout cannot observe a half-cleared state.
        /// </summary>
        public override void Disconnect()
        {
            lock (_lockIMCServer)
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.Disconnect: Disconnecting");

                // Stop runs on a separate task so Disconnect does not block on the module. The
                // current server is passed as the task state, which captures it before the field
                // is cleared below. Exceptions from Stop are only logged.
                Task.Factory.StartNew((server) =>
                {
                    try
                    {
                        AutoRealEarHelper.LogMessage($"IMCRemTool.Disconnect: Stopping IMC server");
                        (server as IIMCServerEx)?.Stop();
                        AutoRealEarHelper.LogMessage($"IMCRemTool.Disconnect: Stopped IMC server");
                    }
                    catch (Exception ex)
                    {
                        AutoRealEarHelper.LogMessage($"IMCRemTool.Disconnect: Exception thrown by IMCServer.Stop: {ex.Message}");
                    }

                }, IMCServer);

                // With the server cleared, SetConnected and the heartbeat timeout skip status
                // updates from here on.
                IMCServer = null;

                // Disposes the heartbeat watchdog so no further heartbeat timeout is scheduled
                // after disconnect.
                this._disconnectTimer?.Dispose();
                this._disconnectTimer = null;

                base.Disconnect();
            }
        }

        public IModule Module { get; }

        /// <summary>
        /// Set once a server has been accepted or once Launch gives up. While it is set,
        /// ServerReady ignores any server it is given.
        /// </summary>
        ManualResetEvent _serverReadySignal = new ManualResetEvent(false);
        /// <summary>
        /// Guards IMCServer, the ready signal and the heartbeat timer.
        /// </summary>
        object _lockIMCServer = new object();
        public IIMCServerEx IMCServer { get; private set; }

        /// <summary>
        /// One-shot heartbeat watchdog. The first heartbeat creates it and each later heartbeat
        /// re-arms it.
        /// </summary>
        System.Threading.Timer _disconnectTimer;

        /// <summary>
        /// Returns true if a server was delivered within the timeout, false otherwise. Example: if
        /// ServerReady arrives after 3 s, the wait ends early, the tool is marked connected and
        /// true is returned. If nothing arrives within 15000 ms, Launch sets the signal itself and
        /// returns false.
        /// </summary>
        public bool Launch()
        {
            // Cleared first so that a signal left set by an earlier launch does not end this wait
            // at once, and so that ServerReady will accept a new server.
            _serverReadySignal.Reset();
            Module.LaunchIMCModule(this);
            // Waits outside the lock, because ServerReady needs that lock to store the server and
            // set the signal.
            _serverReadySignal.WaitOne(LaunchTimeoutInMilliseconds);
            lock (_lockIMCServer)
            {
                // Rechecks under the lock because a server may arrive just as the wait times out.
                // Under the lock, only one of the two outcomes can win.
                if (_serverReadySignal.WaitOne(0))
                {
                    // A null server passed to ServerReady still counts as ready, so true is
                    // returned without marking the tool connected.
                    if (IMCServer != null)
                    {
                        AutoRealEarHelper.LogMessage($"IMCRemTool.Launch: Connected");
                        SetConnected();
                    }

                    return true;
                }
                else
                {
                    // Setting the signal on timeout closes the window: a ServerReady arriving
                    // after this point finds the signal set and discards its server.
                    _serverReadySignal.Set();
                    return false;
                }
            }
        }

        /// <summary>
        /// Marks the tool connected while a server is present. With heartBeat true it also arms or
        /// re-arms a one-shot 10-second watchdog. If no heartbeat re-arms the watchdog in time, the
        /// status drops to Unknown, and the next heartbeat restores Connected and re-arms the same
        /// timer.
        /// </summary>
        private void SetConnected(bool heartBeat = false)
        {
            lock (_lockIMCServer)
            {
                if (IMCServer != null)
                {
                    this.UpdateConnectionStatus(RemToolConnectionStatus.Connected);

                    if (heartBeat)
                    {
                        if (_disconnectTimer == null)
                        {
                            _disconnectTimer = new Timer((o) =>
                            {
                                AutoRealEarHelper.LogMessage($"IMCRemTool heartbeat timeout.");
                                lock (_lockIMCServer)
                                {
                                    if (IMCServer != null)
                                    {
                                        this.UpdateConnectionStatus(RemToolConnectionStatus.Unknown);
                                    }
                                }
                            }, null, 10000, Timeout.Infinite);
                        }
                        else
                        {
                            // Change restarts the countdown at 10000 ms with no repeat, which also
                            // revives a timer that has already fired.
                            _disconnectTimer?.Change(10000, Timeout.Infinite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current operation.
        /// </summary>
        public IMCRemOperation CurrentOperation { get; set; }

        /// <summary>
        /// Upper bound on how long Launch waits for ServerReady: 15000 ms. Subclasses can override
        /// it.
        /// </summary>
        protected virtual int LaunchTimeoutInMilliseconds { get { return 15000; } }

        /// <summary>
        /// The default accepts every ended status for every operation by returning true. The method
        /// is virtual so that subclasses can apply their own check.
        /// </summary>
        public virtual bool ValidateEndedStatus(IMCRemOperation operation, string toolStatus)
        {
            return true;
        }

        #region Process Data Ready Events

        /// <summary>
        /// Every data event counts as activity and restarts the idle countdown, even when no
        /// operation receives it. Only an operation in Executing or Stopping state gets the data.
        /// </summary>
        protected virtual void OnData(DataReady data)
        {
            ExtendIdleAndRecordActivity();

            // Reads the property once, so the state check and the call use the same operation even
            // if another thread replaces it.
            var currentOperation = this.CurrentOperation;
            if (currentOperation != null && (currentOperation.State == RemOperationState.Executing || currentOperation.State == RemOperationState.Stopping))
            {
                currentOperation.OnData(data);
            }
        }

        /// <summary>
        /// Errors are not handled here. They are queued and handled once the tool has been quiet
        /// for 500 ms.
        /// </summary>
        protected virtual void OnError(Himsa.IMC2.DataDefinitions.ErrorInfo error)
        {
            ExtendIdleAndRecordActivity(error);
        }

        /// <summary>
        /// Exposed publicly. OnIdle holds this lock while it dispatches errors, so error dispatch
        /// never interleaves with other code that holds the same lock.
        /// </summary>
        private readonly object _lockOperationStateChanges = new object();
        public object LockOperationStateChanges { get { return _lockOperationStateChanges; } }
        #endregion

        /// <summary>
        /// Maps each third-octave band to its centre frequency in Hz. SetMaxSoundLevel looks up all
        /// 21 entries.
        /// </summary>
        private Dictionary<ThirdOctave, int> _thirdOctaveValues = new Dictionary<ThirdOctave, int>()
        {
            {ThirdOctave.f100_Hz, 100 },
            {ThirdOctave.f125_Hz, 125 },
            {ThirdOctave.f160_Hz, 160 },
            {ThirdOctave.f200_Hz, 200 },
            {ThirdOctave.f250_Hz, 250 },
            {ThirdOctave.f315_Hz, 315 },
            {ThirdOctave.f400_Hz, 400 },
            {ThirdOctave.f500_Hz, 500 },
            {ThirdOctave.f630_Hz, 630 },
            {ThirdOctave.f800_Hz, 800 },
            {ThirdOctave.f1000_Hz, 1000 },
            {ThirdOctave.f1250_Hz, 1250 },
            {ThirdOctave.f1600_Hz, 1600 },
            {ThirdOctave.f2000_Hz, 2000 },
            {ThirdOctave.f2500_Hz, 2500 },
            {ThirdOctave.f3150_Hz, 3150 },
            {ThirdOctave.f4000_Hz, 4000 },
            {ThirdOctave.f5000_Hz, 5000 },
            {ThirdOctave.f6300_Hz, 6300 },
            {ThirdOctave.f8000_Hz, 8000 },
            {ThirdOctave.f10000_Hz, 10000 }
        };

        /// <summary>
        /// _lockErrors guards the error bucket, and _lockIdle guards the idle signal and timer.
        /// _idleSignal is set while the tool is idle and reset by any recorded activity. It starts
        /// set, so ProcessErrors does not block before any activity has happened.
        /// </summary>
        object _lockErrors = new object();
        List<RemToolError> _errorBucket = new List<RemToolError>();
        ManualResetEvent _idleSignal = new ManualResetEvent(initialState: true);
        object _lockIdle = new object();
        Timer _idleTimer = null;

        /// <summary>
        /// Optionally queues an error, marks the tool busy and moves the idle deadline 500 ms into
        /// the future. Example: events at 0 ms, 300 ms and 700 ms keep pushing the timer back, so
        /// OnIdle fires at 1200 ms and all errors from that burst are handled together.
        /// </summary>
        private void ExtendIdleAndRecordActivity(ErrorInfo? errorInfo = null)
        {
            lock (_lockIdle)
            {
                if (errorInfo != null)
                {
                    lock (_lockErrors)
                    {
                        // The error is converted when it arrives, so a max-level error carries the
                        // LastMaxSoundLevel value current at that moment.
                        _errorBucket.Add(this.CreateRemToolError(errorInfo.Value));
                    }
                }

                // The reset happens under _lockIdle, so OnIdle cannot set the signal between this
                // reset and the timer restart.
                _idleSignal.Reset();

                if (_idleTimer == null)
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.ExtendIdleAndRecordActivity: Initializing idle timer.");
                    _idleTimer = new Timer((o) => { this.OnIdle(); }, null, 500, Timeout.Infinite);
                }
                else
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.ExtendIdleAndRecordActivity: Extending idle timer.");
                    _idleTimer.Change(500, Timeout.Infinite);
                }
            }
        }

        
        /// <summary>
        /// Runs on the timer thread after 500 ms without activity. It first sets the idle signal,
        /// which releases any ProcessErrors caller waiting for quiet. It then dispatches the queued
        /// errors to the current operation if that operation is Executing or Stopping; otherwise it
        /// passes the worst error to RaiseError.
        /// </summary>
        private void OnIdle()
        {
            lock (_lockIdle)
            {
                // The timer is discarded so the next activity creates a new one.
                _idleTimer?.Dispose();
                _idleTimer = null;

                // A set signal means another OnIdle already ran for this quiet period, so the
                // errors are not dispatched twice.
                if (_idleSignal.WaitOne(0))
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.OnIdle: Tool is idle; already handled.");
                    return;
                }
                else
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.OnIdle: Tool is idle.  Setting idle signal and processing errors.");
                    _idleSignal.Set();
                }
            }

            // The idle lock is released before the operation lock is taken, so activity can still
            // be recorded while this call waits.
            AutoRealEarHelper.LogMessage($"IMCRemTool.OnIdle: Waiting for operation state lock.");
            lock (this.LockOperationStateChanges)
            {
                var currentOperation = this.CurrentOperation;
                if (currentOperation != null && (currentOperation.State == RemOperationState.Executing || currentOperation.State == RemOperationState.Stopping))
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.OnIdle: Telling current operation to process errors.");
                    currentOperation.ProcessErrors();
                }
                else
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.OnIdle: Processing errors.");
                    // With no running operation, the tool raises the worst error itself. An empty
                    // bucket yields null, and nothing is raised.
                    var error = this.ProcessErrors();
                    if (error != null)
                    {
                        RaiseError(error);
                    }
                }
            }
        }


        public enum StopMeasurementType
        {
            Wait,
            NoWait,
            StopProbeTubeCalibration,
            StopInSituCalibration
        }

        /// <summary>
        /// Blocks until the tool is idle, then returns the single worst queued error and empties
        /// the queue. The first Critical error wins, then the first MaxLevelExceeded, then the
        /// first error of any type. Example: for [General A, MaxLevelExceeded B, General C], all
        /// three are logged and B is returned. With treatAllErrorsCritical, B comes back as
        /// Critical with the same text, exception and data.
        /// </summary>
        public RemToolError ProcessErrors(bool treatAllErrorsCritical = false)
        {
            AutoRealEarHelper.LogMessage($"IMCRemTool.ProcessErrors: Waiting for tool to idle.");
            // Waits with no timeout for as long as activity keeps resetting the signal. It must
            // not be called while holding _lockIdle, because OnIdle needs that lock to set the
            // signal.
            this._idleSignal.WaitOne();

            lock (this._lockErrors)
            {
                if (!this._errorBucket.Any())
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.ProcessErrors: No errors.");
                    return null; ;
                }

                var error = this._errorBucket.FirstOrDefault(e => e.Type == RemToolErrorType.Critical)
                    ?? this._errorBucket.FirstOrDefault(e => e.Type == RemToolErrorType.MaxLevelExceeded)
                    ?? this._errorBucket.First();

                foreach (var remError in this._errorBucket)
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.ProcessErrors: {(remError == error ? "**" : "  ")} ERROR: {remError.Type} ({remError.Error})");
                }

                // Errors that were not chosen are dropped here and appear only in the log above.
                this._errorBucket.Clear();

                if (treatAllErrorsCritical && error.Type != RemToolErrorType.Critical)
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.ProcessErrors: Promoting worst (**) error to Critical.");
                    error = new RemToolError(RemToolErrorType.Critical, error.Error, error.Exception, error.Data);
                }

                return error;
            }
        }

        /// <summary>
        /// FitLevelExceeds becomes MaxLevelExceeded with LastMaxSoundLevel as its data. ErrorInfo
        /// and Disconnected become Critical, and every other IMC error type becomes General. Only
        /// the status text is kept as the message.
        /// </summary>
        private RemToolError CreateRemToolError(Himsa.IMC2.DataDefinitions.ErrorInfo error)
        {
            var type = RemToolErrorType.General;
            object data = null;

            if (error.ErrorType == IMCErrorType.FitLevelExceeds)
            {
                type = RemToolErrorType.MaxLevelExceeded;
                data = this.LastMaxSoundLevel;
            }
            else if (error.ErrorType == IMCErrorType.ErrorInfo || error.ErrorType == IMCErrorType.Disconnected)
            {
                type = RemToolErrorType.Critical;
            }

            return new RemToolError(type, error.StatusText, data: data);
        }

        /// <summary>
        /// Called by the module with its server. Only the first server after a Launch reset is
        /// stored. Later calls, or calls after Launch has timed out, leave IMCServer unchanged. The
        /// ref parameter is only read.
        /// </summary>
        public void ServerReady(ref IIMCServerEx imcServer)
        {
            lock (_lockIMCServer)
            {
                if (!_serverReadySignal.WaitOne(0))
                {
                    this.IMCServer = imcServer;

                    _serverReadySignal.Set();
                }
            }
        }

        /// <summary>
        /// Hands each callback to a thread-pool task so the module's call returns at once, and logs
        /// exceptions instead of propagating them. Because each event gets its own task, events may
        /// be handled out of arrival order.
        /// </summary>
        public void DataReady(object data)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    HandleDataReady(data);
                }
                catch (Exception ex)
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.DataReady: Unhandled exception: {ex}");
                }
            });
        }

        /// <summary>
        /// A Busy DataReady is a heartbeat: it only refreshes the connection watchdog and does not
        /// count as idle-timer activity. Other DataReady events go to OnData and ErrorInfo goes to
        /// OnError. TargetData and any other type are only logged.
        /// </summary>
        private void HandleDataReady(object data)
        {
            if (data is Himsa.IMC2.DataDefinitions.DataReady dataData)
            {
                if (dataData.Status == DataReadyType.Busy)
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.HandleDataReady: Heart beat received.");
                    this.SetConnected(true);
                }
                else
                {
                    AutoRealEarHelper.LogMessage($"IMCRemTool.HandleDataReady: DataReady Received; Status: {dataData.Status} -- StatusText: {dataData.StatusText} -- CurrentOperation: {this.CurrentOperation?.GetType().Name}");
                    this.OnData(dataData);
                }
            }
            else if (data is Himsa.IMC2.DataDefinitions.ErrorInfo errorData)
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.HandleDataReady: ErrorInfo Received; ErrorType: {errorData.ErrorType} -- StatusText: {errorData.StatusText} -- CurrentOperation: {this.CurrentOperation?.GetType().Name}");
                this.OnError(errorData);
            }
            else if (data is TargetData targetData)
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.HandleDataReady: TargetData Received; EventType: {targetData.EventType} StatusText: {targetData.StatusText} -- CurrentOperation: {this.CurrentOperation?.GetType().Name}");
            }
            else
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.HandleDataReady: Received a DataReady event of an unexpected type!");
            }
        }

        #region Command Support
        /// <summary>
        /// Overload with no payload that accepts only IMC_SUCCEEDED.
        /// </summary>
        public IMC2RetParam ExecuteCommand(IMCCommandEnum command, int info)
        {
            object data = null;
            return this.ExecuteCommand(command, info, ref data, null);
        }

        /// <summary>
        /// Sends a command to the server and returns its result. IMC_SUCCEEDED and any result in
        /// allowedResults are returned. IMC_EXCEPTION with ErrorInfo in data, or any other result,
        /// is queued as an error for idle processing and thrown as IMCCommandResultException. data
        /// is passed by reference, and callers read the server's reply from it.
        /// </summary>
        public virtual IMC2RetParam ExecuteCommand(IMCCommandEnum command, int info, ref object data, IMC2RetParam[] allowedResults = null)
        {
            // Starts at IMC_UNEXPECTED, so a call that leaves the result untouched is reported as
            // unexpected and throws unless the caller allows that value.
            int IMC2RetParamAsInt = (int)IMC2RetParam.IMC_UNEXPECTED;

            // Serialized before the call, so the log shows the payload as sent.
            var dataString = data == null ? "<null>" : JsonConvert.SerializeObject(data);

            AutoRealEarHelper.LogMessage(
                $"IMCRemTool.ExecuteCommand: Calling the {command} command.  Info parameter: {info} -- Data parameter: {dataString}");

            try
            {
                // With no server connected this call throws; the exception is logged and rethrown
                // like any other.
                IMCServer.CommandEx((int)command, info, ref data, ref IMC2RetParamAsInt);
            }
            catch (RemotingException rex)
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.ExecuteCommand: A remoting exception was caught during the {command} command: {rex}");
                throw;
            }
            catch (Exception ex)
            {
                AutoRealEarHelper.LogMessage($"IMCRemTool.ExecuteCommand: An exception was caught during the {command} command: {ex}");
                throw;
            }

            var imc2RetParam = (IMC2RetParam)IMC2RetParamAsInt;

            AutoRealEarHelper.LogMessage(
                $"IMCRemTool.ExecuteCommand: The returned result from the {command} command is {imc2RetParam}.");

            // An IMC_EXCEPTION whose data is not ErrorInfo falls through to the next branch and is
            // treated as an unexpected result.
            if (imc2RetParam == IMC2RetParam.IMC_EXCEPTION && data is Himsa.IMC2.DataDefinitions.ErrorInfo error)
            {
                AutoRealEarHelper.LogMessage(
                    $"IMCRemTool.ExecuteCommand: OcerError executing command {command}.  Error Type: {error.ErrorType}, Error Status: {error.StatusText}");

                // Recording the error also starts the idle countdown, so OnIdle dispatches the
                // error later, after the exception has been thrown.
                this.ExtendIdleAndRecordActivity(error);

                throw new IMCCommandResultException(command, imc2RetParam, error);
            }
            else if (imc2RetParam != IMC2RetParam.IMC_SUCCEEDED)
            {
                if (allowedResults == null || !allowedResults.Contains(imc2RetParam))
                {
                    AutoRealEarHelper.LogMessage(
                        $"IMCRemTool.ExecuteCommand: Unexpected result executing command {command}.  Result: {imc2RetParam}");

                    // This ErrorInfo type maps to Critical in CreateRemToolError, so an unexpected
                    // result is later reported as a critical error with no status text set.
                    this.ExtendIdleAndRecordActivity(new ErrorInfo() { ErrorType = IMCErrorType.ErrorInfo });

                    throw new IMCCommandResultException(command, imc2RetParam);
                }
            }

            return imc2RetParam;
        }
        #endregion

        #region IMC Related Data Conversion & Tracking
        /// <summary>
        /// Maps the tool's Side to the IMC side. Binaural becomes Both, and any other value throws
        /// ArgumentException.
        /// </summary>
        public TSide IMCSide
        {
            get
            {
                switch (this.Side)
                {
                    case Side.Left:
                        return TSide.Left;

                    case Side.Right:
                        return TSide.Right;

                    case Side.Binaural:
                        return TSide.Both;

                    default:
                        throw new ArgumentException($"TSide doesn't have a matching side for: {this.Side}");
                }
            }
        }

        /// <summary>
        /// Inverse of IMCSide: Both maps back to Binaural, and any other value throws
        /// ArgumentException.
        /// </summary>
        public Side ConvertSide(TSide side)
        {
            switch (side)
            {
                case TSide.Left:
                    return Side.Left;

                case TSide.Right:
                    return Side.Right;

                case TSide.Both:
                    return Side.Binaural;

                default:
                    throw new ArgumentException($"TSide has an unexpected value: {side}");
            }

        }

        /// <summary>
        /// The last level sent by SetMaxSoundLevel, after -1 has been replaced by 999. It is
        /// attached as data to max-level errors.
        /// </summary>
        public int LastMaxSoundLevel { get; set; }

        /// <summary>
        /// Sets the max sound level the hardware can output.
        /// </summary>
        /// <param name="maxSoundLevel">The max sound level.</param>
        /// <exception cref="IMCCommandResultException">Thrown if the IMCResult is anything other than IMC_SUCCEEDED.</exception>
        public void SetMaxSoundLevel(int maxSoundLevel)
        {
            // Example: SetMaxSoundLevel(-1) sends 999 at all 21 bands and stores 999;
            // SetMaxSoundLevel(110) sends 110 at every band.
            maxSoundLevel = (maxSoundLevel == -1) ? 999 : maxSoundLevel;

            var measurePoints = new List<MeasurementPoint>(21);
            // Iterates by index over the enum names and casts each index back to ThirdOctave. This
            // relies on the members being numbered 0 to 20 in declaration order and each having an
            // entry in _thirdOctaveValues.
            var enumValues = Enum.GetNames(typeof(ThirdOctave));
            for (int index = 0; index < enumValues.Length; index++)
            {
                var mp = new MeasurementPoint();
                mp.Frequency = _thirdOctaveValues[(ThirdOctave)index];
                mp.Output = maxSoundLevel;
                measurePoints.Add(mp);
            }

            var soundLevel = new Himsa.IMC2.DataDefinitions.SoundLevel();
            soundLevel.Side = this.IMCSide;
            soundLevel.MeasurePoints = measurePoints;
            // Stored before the command runs, so a FitLevelExceeds error sent in response already
            // sees the new level. The value also stays updated if the command throws.
            this.LastMaxSoundLevel = maxSoundLevel;

            object data = soundLevel;
            // No result other than IMC_SUCCEEDED is allowed, so any other outcome throws
            // IMCCommandResultException.
            this.ExecuteCommand(IMCCommandEnum.SetSoundLevel, 0, ref data);
        }

        /// <summary>
        /// Sends measurement conditions for the tool's side. The server may answer IMC_DEFFERED
        /// with its own conditions in data; these are compared with the request and any differences
        /// are logged without failing. Any other non-success result throws.
        /// </summary>
        public void SetMeasurementConditions(Himsa.IMC2.DataDefinitions.TMeasurementIdentification measurementIdentification, int inputLevel, Himsa.IMC2.DataDefinitions.TSignalType signalType, int signalDuration)
        {
            var requestedMC = this.CreateMeasurementConditions(this.Side, measurementIdentification, inputLevel, signalType, signalDuration);
            int info = 0;
            object data = requestedMC;

            IMC2RetParam retParam = this.ExecuteCommand(IMCCommandEnum.SetMeasurementConditions, info, ref data, new IMC2RetParam[]
            {
                IMC2RetParam.IMC_DEFFERED
            });

            if (retParam == IMC2RetParam.IMC_DEFFERED)
            {
                // On IMC_DEFFERED the reply in data is cast to MeasurementConditions, so the
                // server must return that type there.
                var returnedMC = (Himsa.IMC2.DataDefinitions.MeasurementConditions)data;
                CompareMeasurementConditions(requestedMC, returnedMC);
            }
        }

        /// <summary>
        /// Fills a fixed set of conditions around the caller's measurement type, level, signal type
        /// and duration. The side comes from IMCSide, so this throws for a Side that IMCSide cannot
        /// map. Example: a signalDuration of 5 gives an AveragingTime of 5000.
        /// </summary>
        private Himsa.IMC2.DataDefinitions.MeasurementConditions CreateMeasurementConditions(Side side,
                TMeasurementIdentification measurementIdentification, int inputLevel, TSignalType signalType, int signalDuration)
        {
            var measurementConditions = new Himsa.IMC2.DataDefinitions.MeasurementConditions()
            {
                Side = this.IMCSide,
                CouplerType = TCouplerType.FittingRangeEarphone,
                MeasurementIdentification = measurementIdentification,
                MeasurementMode = TMeasurementMode.Normal,
                MeasurementResolution = TMeasurementResolution.Live,
                SignalType = signalType,
                SignalLevel = inputLevel,
                SignalDuration = signalDuration,
                SignalOutput = TSignalOutput.Microphone,
                FreeFieldAngle = 0,
                ReferenceMicrophonePostion = TReferenceMicrophonePosition.One,
                AveragingType = TAveragingType.Segments,
                AveragingTime = signalDuration * 1000, // signalDuration is measured in seconds; AveragingTime is measured in ms.
                VocalEffort = TVocalEffort.Normal,
                Percentiles = null
            };

            return measurementConditions;
        }

        /// <summary>
        /// Logs each field where the returned conditions differ from the request; it never throws
        /// or changes either object. Percentiles are checked only for their count and first two
        /// values. A TransducerId requested as null, or as empty with null returned, is not
        /// reported.
        /// </summary>
        private void CompareMeasurementConditions(Himsa.IMC2.DataDefinitions.MeasurementConditions requested, Himsa.IMC2.DataDefinitions.MeasurementConditions returned)
        {
            if (requested.CouplerType != returned.CouplerType)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: CouplerType: Requested: {0} Returned: {1}", requested.CouplerType, returned.CouplerType));
            }
            if (requested.MeasurementIdentification != returned.MeasurementIdentification)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: MeasurementIdentification: Requested: {0} Returned: {1}", requested.MeasurementIdentification, returned.MeasurementIdentification));
            }
            if (requested.MeasurementMode != returned.MeasurementMode)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: MeasurementMode: Requested: {0} Returned: {1}", requested.MeasurementMode, returned.MeasurementMode));
            }
            if (requested.MeasurementResolution != returned.MeasurementResolution)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: MeasurementResolution: Requested: {0} Returned: {1}", requested.MeasurementResolution, returned.MeasurementResolution));
            }
            if (requested.SignalDuration != returned.SignalDuration)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: SignalDuration: Requested: {0} Returned: {1}", requested.SignalDuration, returned.SignalDuration));
            }
            if (requested.SignalLevel != returned.SignalLevel)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: SignalLevel: Requested: {0} Returned: {1}", requested.SignalLevel, returned.SignalLevel));
            }
            if (requested.VocalEffort != returned.VocalEffort)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: VocalEffort: Requested: {0} Returned: {1}", requested.VocalEffort, returned.VocalEffort));
            }
            if (requested.FreeFieldAngle != returned.FreeFieldAngle)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: FreeFieldAngle: Requested: {0} Returned: {1}", requested.FreeFieldAngle, returned.FreeFieldAngle));
            }
            if (requested.SignalType != returned.SignalType)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: SignalType: Requested: {0} Returned: {1}", requested.SignalType, returned.SignalType));
            }
            if (requested.Percentiles != null)
            {
                if (returned.Percentiles == null)
                {
                    AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                        "Set Measurement Conditions: Number of Percentiles: Requested: {0} Returned: 0", requested.Percentiles.Length));
                }
                else
                {
                    if (requested.Percentiles.Length != returned.Percentiles.Length)
                    {
                        AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                            "Set Measurement Conditions: Number of Percentiles: Requested: {0} Returned: {1}", requested.Percentiles.Length, returned.Percentiles.Length));
                    }
                    if (requested.Percentiles.Length != 0 && returned.Percentiles.Length != 0 && requested.Percentiles[0] != returned.Percentiles[0])
                    {
                        AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                            "Set Measurement Conditions: Percentiles[0]: Requested: {0} Returned: {1}", requested.Percentiles[0], returned.Percentiles[0]));
                    }
                    if (requested.Percentiles.Length > 1 && returned.Percentiles.Length > 1 && requested.Percentiles[1] != returned.Percentiles[1])
                    {
                        AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                            "Set Measurement Conditions: Percentiles[1]: Requested: {0} Returned: {1}", requested.Percentiles[1], returned.Percentiles[1]));
                    }
                }
            }
            if (requested.CouplerAdapter != returned.CouplerAdapter)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: CouplerAdapter: Requested: {0} Returned: {1}", requested.CouplerAdapter, returned.CouplerAdapter));
            }
            if (requested.EarPiece != returned.EarPiece)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: EarPiece: Requested: {0} Returned: {1}", requested.EarPiece, returned.EarPiece));
            }
            if (requested.TransducerType != returned.TransducerType)
            {
                AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                    "Set Measurement Conditions: TransducerType: Requested: {0} Returned: {1}", requested.TransducerType, returned.TransducerType));
            }
            if (requested.TransducerId != null)
            {
                if (returned.TransducerId == null)
                {
                    if (requested.TransducerId != "")
                    {
                        AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                            "Set Measurement Conditions: TransducerId: Requested: {0} Returned: null", requested.TransducerId));
                    }
                }
                else if (requested.TransducerId != returned.TransducerId)
                {
                    AutoRealEarHelper.LogMessage(string.Format(CultureInfo.InvariantCulture,
                        "Set Measurement Conditions: TransducerId: Requested: {0} Returned: {1}", requested.TransducerId, returned.TransducerId));
                }
            }
        }

        #endregion
        /// <summary>
        /// SetMaxSoundLevel casts the indexes 0 to 20 to these members, so they must keep
        /// consecutive implicit values starting at 0, and any new member needs a matching
        /// _thirdOctaveValues entry.
        /// </summary>
        private enum ThirdOctave
        {
            f100_Hz,
            f125_Hz,
            f160_Hz,
            f200_Hz,
            f250_Hz,
            f315_Hz,
            f400_Hz,
            f500_Hz,
            f630_Hz,
            f800_Hz,
            f1000_Hz,
            f1250_Hz,
            f1600_Hz,
            f2000_Hz,
            f2500_Hz,
            f3150_Hz,
            f4000_Hz,
            f5000_Hz,
            f6300_Hz,
            f8000_Hz,
            f10000_Hz
        }

    }

}
