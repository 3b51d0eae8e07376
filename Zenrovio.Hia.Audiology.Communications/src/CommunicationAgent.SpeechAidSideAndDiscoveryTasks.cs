/*
 * Defines three tasks that the communication agent runs on its comm thread, plus a fixed
 * left/right instrument container. The speech-indicator task saves the voice-language parameter
 * state into a token and clears it. It writes that cleared state to the aid, downloads the speech
 * indicators, and then restores and rewrites the saved state. The two connect tasks are re-run
 * every 250 ms and keep state in fields between runs, so each run either starts the connection,
 * checks for a timeout or completes the work. They end their own repetition with SilentCancel. On
 * any failure they stop the connection, remove the instrument for the side, fire the one-time
 * callback and rethrow.
 */
using System;
using System.Reflection;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        public partial class TaskSpeechIndicatorsDownload : CommunicationAgent.Task
        {
            /// <summary>
            /// Exposes _VoiceSetID, the voice set that the body passes to DownloadSpeechIndicators.
            /// </summary>
            public int VoiceSetID { get { return _VoiceSetID; } }

            /// <summary>
            /// The body has three phases. It first captures and clears the voice state and writes
            /// it, then downloads the speech indicators, then restores and rewrites the state. The
            /// restore sits in a finally block, so the aid gets its saved voice parameters back
            /// even when the download throws.
            /// </summary>
            public override void ExecuteBodyOnCommThread()
            {
                var programmingService = CommunicationAgent.GetInitializedProgrammingService();

                var instrument = CommunicationAgent._instruments[ Side ];
                var audiologyInstrument = instrument.AudiologyInstrument;
                var instrumentHandle = instrument.HiaAudiologyInstrumentHandle;

                VoiceStateToken voiceStateToken = null;

                if (audiologyInstrument.Has(AudiologyFeature.VoicePhrases))
                {
                    var voiceLanguage = audiologyInstrument.Adjustments[ "VoiceLanguage" ];

                    // The cast is direct, so an adjustment that does not implement
                    // IVoiceParameterTokenizer throws InvalidCastException here, before anything
                    // is written to the aid.
                    voiceStateToken = ( (IVoiceParameterTokenizer)voiceLanguage ).GetCurrentStateToken();

                    // A null token means no state was captured. Nothing is then cleared or written
                    // here, and the finally block skips the restore as well.
                    if ((voiceStateToken as VoiceStateToken) != null)
                    {
                        ( voiceLanguage as IVoiceParameterTokenizer ).ClearVoiceState();

                        // Only global parameters and indicator blocks go into this write, to both
                        // volatile and non-volatile memory, rather than every content type of the
                        // instrument.
                        InstrumentContentTypes instructionsForOPOnly =
                            InstrumentContentTypes.GlobalParameters |
                            InstrumentContentTypes.IndicatorBlocks;
                        var virtualInstructions = new WriteTransactionInstructions(
                                this.Side,
                                instructionsForOPOnly,
                                InstrumentWriteOptions.VolatileAndNonVolatile );

                        // The capture comes after ClearVoiceState, so the transaction is built
                        // once the voice state has been cleared in the model.
                        var pendingValuesTransaction = CommunicationAgent.CaptureInstrumentWriteTransaction(
                                virtualInstructions );

                        // This write finishes before DownloadSpeechIndicators starts, because both
                        // calls run in sequence on the comm thread.
                        programmingService.WriteTransaction( instrumentHandle, pendingValuesTransaction );
                    }
                }

                try
                {
                    programmingService.DownloadSpeechIndicators( Side, instrumentHandle, audiologyInstrument, _VoiceSetID, false );
                }
                finally
                {

                // The feature and token checks repeat those of the first phase, so a restore
                // happens only when state was captured and cleared before the download.
                if ((audiologyInstrument.Has(AudiologyFeature.VoicePhrases)) && (voiceStateToken as VoiceStateToken) != null)
                {
                    // The tree of saved parameter values is applied to the model first; only
                    // afterwards is the transaction captured and written, so the write carries the
                    // restored values.
                    RestoreStateFromToken( audiologyInstrument as HIAInstrument, voiceStateToken );

                    InstrumentContentTypes instructionsForOPOnly =
                        InstrumentContentTypes.GlobalParameters |
                        InstrumentContentTypes.IndicatorBlocks;
                    var virtualInstructions = new WriteTransactionInstructions(
                            this.Side,
                            instructionsForOPOnly,
                            InstrumentWriteOptions.VolatileAndNonVolatile );

                    var pendingValuesTransaction = CommunicationAgent.CaptureInstrumentWriteTransaction(
                            virtualInstructions );

                    programmingService.WriteTransaction( instrumentHandle, pendingValuesTransaction );
                }
                }
            }

            /// <summary>
            /// Walks the token tree depth first. It sets each saved parameter back by its memory,
            /// parameter, channel and value, then recurses into the child tokens. A parent's
            /// parameters are therefore applied before those of its children, and a token with no
            /// parameters and no children changes nothing.
            /// </summary>
            private void RestoreStateFromToken( HIAInstrument hiaInstrument, VoiceStateToken voiceStateToken )
            {
                foreach ( var parameterTokenState in voiceStateToken.ParameterState )
                {
                    hiaInstrument.SetParamValue(
                        parameterTokenState.Memory,
                        parameterTokenState.Parameter,
                        parameterTokenState.Channel,
                        parameterTokenState.Value,
                        false);
                }

                foreach (var token in voiceStateToken.ChildTokens)
                {
                    RestoreStateFromToken(hiaInstrument, token);
                }
            }

            /// <summary>
            /// Runs on the main thread after the body. For instruments without voice phrases, it
            /// rolls the model back from _audInstrument through the undo deserialization. When the
            /// agent is not multithreaded it writes global parameters at once, and for firmware
            /// other than TwentyThree it refreshes the voice indicators and writes the voice
            /// notification directory. Instruments with fall management then get their gesture and
            /// fall detection adjustments set.
            /// </summary>
            public override void PostProcessOnMainThread()
            {
                var liveInstrument = CommunicationAgent._instruments[Side];
                var instrument = liveInstrument.AudiologyInstrument;

                if (!instrument.Has(AudiologyFeature.VoicePhrases))
                {
                    (instrument as IUndoItem).DeserializeIntoForUndo(_audInstrument);
                    // The write is issued from here only when the agent is not multithreaded; in
                    // multithreaded mode this method changes the model and writes nothing for
                    // these values.
                    if (!this.CommunicationAgent.IsMultiThreaded)
                    {
                        var virtualInstructions = new WriteTransactionInstructions( this.Side,
                                InstrumentContentTypes.GlobalParameters, InstrumentWriteOptions.VolatileAndNonVolatile );
                        var pendingValuesTransaction =
                            CommunicationAgent.CaptureInstrumentWriteTransaction( virtualInstructions );
                        CommunicationAgent.WriteTransaction( pendingValuesTransaction );
                    }
                    // Firmware TwentyThree skips the voice indicator refresh and its directory
                    // write; only the global-parameter write above applies to it.
                    if ( instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.TwentyThree )
                    {
                        CommonAdjustmentFunctions.RefreshVoiceIndicatorsAfterGainChange( (HIAInstrument)instrument );
                        // The directory write follows RefreshVoiceIndicatorsAfterGainChange, so
                        // the captured transaction holds the refreshed indicator values.
                        if (!this.CommunicationAgent.IsMultiThreaded)
                        {
                            var virtualInstructions = new WriteTransactionInstructions( this.Side,
                                InstrumentContentTypes.VoiceNotificationDirectory, InstrumentWriteOptions.VolatileAndNonVolatile );
                            var pendingValuesTransaction =
                                CommunicationAgent.CaptureInstrumentWriteTransaction( virtualInstructions );
                            CommunicationAgent.WriteTransaction( pendingValuesTransaction );
                        }
                    }
                }

                if (instrument.Has(AudiologyFeature.FallManagement))
                {
                    // A missing GestureExtendedPress adjustment skips only this block; the fall
                    // detection steps below still run.
                    var gestureExtendedPress = instrument.Adjustments["GestureExtendedPress"];
                    if (gestureExtendedPress != null)
                    {
                        // Position 30 is set before ReCalculateEnabledStates, so the recalculation
                        // sees the new position.
                        if (_isManualAlertExtendedPressEnabled)
                        {
                            (gestureExtendedPress as IPositionAdjustment).Position = 30;
                        }

                        ((IRecalculateTaperEnabledStates)gestureExtendedPress).ReCalculateEnabledStates();
                    }

                    // Set Fall Detection configuration.

                    var fallDetectionEnabled = instrument.Adjustments["FallDetectionEnabled"];
                    // Unlike the gesture adjustment, these two lookups are not checked for null
                    // before they are used.
                    var fallDetectionSensitivity = instrument.Adjustments["FallDetectionSensitivity"];
                    // When the flag is false, neither position changes, but FallDetectionEnabled
                    // is still enabled externally below.
                    if (_isAutoFallDetectionEnabled)
                    {
                        // Set "FallDetectionEnabled" position to 1 first.
                        ( fallDetectionEnabled as IPositionAdjustment ).Position = 1;
                        // Once "fallDetectionEnabled" position has been set, set the "fallDetectionSensitivity" position.
                        ( fallDetectionSensitivity as IPositionAdjustment ).Position = this._fallDetectionSensitivityPosition;

                    }
                    ( fallDetectionEnabled as ISetEnablePropertyExternally ).Enable( true );
                }
            }
        }
        /// <summary>
        /// Connects to a discovered wireless aid on a free connection slot, identifies it, reads
        /// its blocks and writes a new side into it. Success and failure both fire the one-time
        /// callback, stop the connection, remove the instrument from the slot and cancel the task.
        /// </summary>
        [System.Reflection.ObfuscationAttribute(Exclude = true)]
        public class TaskResetAidSide : CommunicationAgent.Task
        {
            /// <summary>
            /// Holds the connection address, frequency band and app id of the aid to reach; the
            /// constructor ensures it is not null.
            /// </summary>
            private WirelessAidDiscoveryInfo _aidDiscoveryInfo;
            private TimeSpan                 _connectionTimeout = TimeSpan.Zero;
            /// <summary>
            /// The side to write into the aid; the constructor accepts only Left or Right.
            /// </summary>
            private Side                     _newSide;
            /// <summary>
            /// Stays true until AssignAidToASide has been issued. Later runs check for a timeout
            /// and poll for the connection instead of assigning again.
            /// </summary>
            private bool                     firstTimeThrough = true;
            private AsyncCallback            _oneTimeSuccessFailCallback;
            /// <summary>
            /// Set when the assignment is issued and again after a successful read; the timeout is
            /// measured from this time.
            /// </summary>
            private DateTime                 _dateTimeConnectionInitiated;
            /// <summary>
            /// Stays null until identify, create and read have all succeeded. Once it is set, later
            /// runs skip the connect block and go straight to SetAidSide.
            /// </summary>
            private IAudiologyInstrument     _audiologyInstrument;
            /// <summary>
            /// The handle returned by Detect; it is used for Identify, for the read and for
            /// SetAidSide.
            /// </summary>
            private IAudiologyInstrumentHandle   _audInstHandle;

            public string ProgrammerHandle { get; set; }

            /// <summary>
            /// Constructor for connecting and Creates the Audiology Instrument
            /// </summary>
            public TaskResetAidSide( AsyncCallback userCallback, object stateObject,
                    CommunicationAgent commAgent, WirelessAidDiscoveryInfo aidDiscoveryInfo,
                    Side newSide, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback )
                    : base( userCallback, stateObject, commAgent )
            {
                // The programmer handle is copied from the agent before any argument is checked.
                // High priority puts the task ahead of normal-priority work.
                ProgrammerHandle = this._commAgent.ProgrammerHandle;
                this.Priority = TaskPriority.High;

                // The 250 ms repeat interval drives the polling: each run advances one step, and
                // only SilentCancel ends the repetition.
                this.UseAutoResetEvent = true;
                this._repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds( 250 );

                if(aidDiscoveryInfo == null)
	            {
                    throw new ArgumentNullException( "aidDiscoveryInfo" );
	            }
                this._aidDiscoveryInfo = aidDiscoveryInfo;
                // Any Side other than Left or Right, including Undefined, is rejected, because the
                // aid must be given a concrete side.
                if(newSide == Side.Left || newSide == Side.Right)
	            {
                    this._newSide = newSide;
	            }
                else
                {
                    throw new ArgumentException( "Invalid side", "newSide");
                }
                // A zero timeout is refused, because the body compares elapsed time against it to
                // decide when to give up.
                if(connectionTimeOut == TimeSpan.Zero)
	            {
                    throw new ArgumentException( "A connection takes time to occur; a timeout of 0 is not valid.",
                            "connectionTimeout" );
	            }
                _connectionTimeout = connectionTimeOut;
                this._oneTimeSuccessFailCallback = oneTimeCallback;
            }

            /// <summary>
            /// False marks the task as not a write task; the side change goes out through
            /// SetAidSide instead of a write transaction.
            /// </summary>
            public override bool IsWriteTask
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// False means a failed write does not abort this task.
            /// </summary>
            public override bool AbortOnWriteFailure
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Each run first finds a free connection slot, throwing if there is none. With a
            /// wireless programmer and no instrument yet, it assigns the aid, checks for a timeout
            /// or polls, and on connection detects, identifies, creates and reads the instrument.
            /// Once an instrument exists and the link is up, it writes the new side and cleans up.
            /// With a wired programmer it only cancels itself.
            /// </summary>
            public override void ExecuteBodyOnCommThread()
            {
                // Undefined means both slots are in use. The task then throws before any
                // programmer call, so there is nothing to clean up.
                var connectSide = _commAgent.GetUnconnectedSide();

                if (connectSide == Side.Undefined)
                {
                    throw new AudiologyException("There are no open connections available to reset the side of the desired aid");
                }
                IAudiologyIdentityMda audioIdentity = null;
                IFittingMda fittingGain = null;
                Version hiProFwVersion;
                IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
                var isWirelessProgrammer = CommunicationAgent.IsProgrammerWireless();
                if (isWirelessProgrammer)
                {
                    if (_audiologyInstrument == null)
                    {
                        try
                        {
                            // The free slot is looked up again inside the try, so a failure here
                            // goes through the cleanup in the catch.
                            connectSide = _commAgent.GetUnconnectedSide();

                            if (connectSide == Side.Undefined)
                            {
                                throw new AudiologyException(
                                        "There are no open connections available to reset the aid side to the desired aid");
                            }

                            // We need to kick off our connection
                            if (firstTimeThrough)
                            {
                                // DoNotCare leaves the programmer's band as it is; any other band
                                // is set as a temporary band, cast to a byte.
                                if (_aidDiscoveryInfo.RequiredFrequencyBand != FrequencyBand.DoNotCare)
                                {
                                    programmingService.SetTemporaryFrequencyBand(
                                            (byte)_aidDiscoveryInfo.RequiredFrequencyBand );
                                }
                                // Both flags are passed as true here, while the discovery task
                                // takes them from MustConnectUnsecure and IsPublicAddress.
                                programmingService.AssignAidToASide( connectSide, _aidDiscoveryInfo.ConnectionAddress,
                                    true, true );
                                firstTimeThrough = false;
                                _dateTimeConnectionInitiated = DateTime.Now;
                            }
                            // Keep checking for our timeout, if we haven't timed out try to connect
                            else if ((DateTime.Now - _dateTimeConnectionInitiated > _connectionTimeout)
                                        && (programmingService.IsInstrumentConnected(connectSide) == false))
                            {
                                // The task throws only when the time is up and the aid is still
                                // not connected. For example, with a 5 s timeout, a run at 5.25 s
                                // with no link throws, while a run at 5.25 s that finds the link
                                // up proceeds to Detect.
                                throw new ResetAidSideTimeoutException();
                            }
                            // Check for a connection
                            if (programmingService.IsInstrumentConnected(connectSide))
                            {
                                // An AppId of 0 counts as no app id and is passed to Detect as
                                // null.
                                int? appId = null;

                                if (_aidDiscoveryInfo.AppId != 0)
                                {
                                    appId = _aidDiscoveryInfo.AppId;
                                }

                                _audInstHandle = programmingService.Detect( connectSide, appId );
                                audioIdentity = programmingService.Identify( _audInstHandle, out fittingGain, out hiProFwVersion,
                                    CommunicationAgent.FirmwareDefinitionTypeToUse );

                                if ( audioIdentity != null )
                                {
                                    // The cast to IAudiologyIdentityMdaV1 is direct, so an
                                    // identity of another type throws InvalidCastException, which
                                    // the catch below handles.
                                    var productFamilyId = ((IAudiologyIdentityMdaV1)audioIdentity).ProductFamilyId;

                                    // Each value of NoLongerSupportedProductFamilyIDs is compared
                                    // with the identified family. A match throws, and the catch
                                    // turns that into cleanup plus a rethrow.
                                    foreach ( NoLongerSupportedProductFamilyIDs productFamilyIdEnum in Enum.GetValues( typeof ( NoLongerSupportedProductFamilyIDs ) ) )
                                    {
                                        if ( productFamilyId == (int)productFamilyIdEnum )
                                        {
                                            // Off-Limits! Hijack the exception stream. We don't want to stop trying to connect to
                                            // other Sides if these devices are found.
                                            throw new UnrecognizedCircuitException("This is a ProductFamilyID that we no longer support.");
                                        }
                                    }
                                }
                                // CreateInstrument is reached even when Identify returned null,
                                // since the family check runs only for a non-null identity.
                                _audiologyInstrument = ((IFirmwareDefinitionHandle)_audInstHandle).FirmwareDefinitionSupport.CreateInstrument( _audInstHandle, audioIdentity );

                                // Global parameters are always read. Families that are 2.4 GHz
                                // wireless also read both wireless information blocks and CM3_RAM.
                                InstrumentContentTypes blocksToRead = InstrumentContentTypes.GlobalParameters;
                                // 17984 : Reset Side within the connection dialog does not Dock Side B on 2.4G (Only Reads 01 block).
                                if ( _audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily() )
                                    blocksToRead |= InstrumentContentTypes.WirelessInformation1
                                                 |  InstrumentContentTypes.WirelessInformation2
                                                 |  InstrumentContentTypes.CM3_RAM;

                                var readInstructions = new ReadTransactionInstructions(connectSide,
                                                                                      _commAgent.ProgrammerHandle,
                                                                                      blocksToRead, false);
                                // The read result is applied to the new model, so the instrument
                                // holds the aid's current values before SetAidSide runs.
                                var readTransaction =  programmingService.ReadAndCreateTransaction( _audInstHandle, readInstructions );
                                ((IFirmwareDefinitionHandle)_audInstHandle).FirmwareDefinitionSupport.ApplyReadTransaction(  _audInstHandle,  _audiologyInstrument,
                                    readTransaction, false );
                                // Restarts the clock after a successful read.
                                _dateTimeConnectionInitiated = DateTime.Now;
                            }
                        }
                        catch
                        {
                            // Cleanup on failure runs in this order: stop repeating, then stop the
                            // connection and ignore any error, remove the slot's instrument, then
                            // fire the callback, logging any error. The rethrow at the end passes
                            // on the original exception, not any error from the cleanup.
                            SilentCancel();

                            try
                            {
                                programmingService.StopOneConnection(_aidDiscoveryInfo.ConnectionAddress);
                            }
                            catch
                            {
                            }

                            _commAgent.RemoveInstrument( connectSide );

                            try
                            {
                                if (_oneTimeSuccessFailCallback != null)
                                {
                                    // BeginInvoke runs the callback asynchronously and passes this
                                    // task as its IAsyncResult argument.
                                    _oneTimeSuccessFailCallback.BeginInvoke(this, null, null);
                                }
                            }
                            catch
                            {
                                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                            }
                            throw;
                        }
                    }

                    // This step can run in the same call as a successful read. If the link has
                    // dropped since the read, the run does nothing and the next run checks again.
                    if (_audiologyInstrument != null &&
                        programmingService.IsInstrumentConnected(connectSide))
                    {
                        try
                        {
                            // Writes _newSide into the aid through the detected handle and the
                            // model that was read.
                            programmingService.SetAidSide(_audInstHandle, _audiologyInstrument, _newSide);
                            try
                            {
                                if (_oneTimeSuccessFailCallback != null)
                                {
                                    _oneTimeSuccessFailCallback.BeginInvoke(this, null, null);
                                }
                                // The return still runs the finally block, so a successful side
                                // change also stops the connection, removes the instrument and
                                // cancels the task.
                                return;
                            }
                            catch
                            {
                                BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1, "");
                            }
                        }
                        finally
                        {
                            // This call is not wrapped in a try. If it throws, the exception
                            // leaves the finally block before RemoveInstrument and SilentCancel
                            // run.
                            programmingService.StopOneConnection(_aidDiscoveryInfo.ConnectionAddress);

                            try
                            {
                                _commAgent.RemoveInstrument( connectSide );
                            }
                            catch
                            {
                            }

                            SilentCancel();
                        }
                    }
                }
                else
                {
                    // With a wired programmer the task cancels itself without connecting and
                    // without firing the callback.
                    SilentCancel();
                }
            }
        }
        /// <summary>
        /// Connects to a discovered wireless aid on the side named in its discovery info. It builds
        /// the audiology instrument and reads global parameters and wireless configuration. On
        /// success it publishes the handle as the agent's wireless diagnostics handle, cancels
        /// itself and fires the one-time callback; the model stays readable through Instrument.
        /// </summary>
        [System.Reflection.ObfuscationAttribute(Exclude = true)]
        internal class TaskConnectAndCreateInstrumentFromDiscovery : CommunicationAgent.Task
        {
            private WirelessAidDiscoveryInfo _aidDiscoveryInfo;
            /// <summary>
            /// Stays false until discovery has been switched off and the aid assigned; later runs
            /// only check the timeout and poll.
            /// </summary>
            private bool _assignAidToSideCalled;
            private DateTime _dateTimeConnectionInitiated;
            private IAudiologyInstrument _audiologyInstrument;
            /// <summary>
            /// Guards Instrument, so a thread reading the result sees the value set on the comm
            /// thread.
            /// </summary>
            private object _audiologyInstrumentLock = new object();
            private IAudiologyInstrumentHandle _audInstHandle;
            private TimeSpan _connectionTimeout = TimeSpan.Zero;
            private AsyncCallback _oneTimeSuccessFailCallback;

            /// <summary>
            /// Constructor for connecting and Creates the Audiology Instrument
            /// </summary>
            public TaskConnectAndCreateInstrumentFromDiscovery( AsyncCallback userCallback, object stateObject,
                    CommunicationAgent commAgent, WirelessAidDiscoveryInfo aidDiscoveryInfo, TimeSpan connectionTimeOut, AsyncCallback oneTimeCallback )
                    : base( userCallback, stateObject, commAgent )
            {
                // Has the same priority, repeat interval and argument checks as the reset task,
                // but takes no side; the side comes from the discovery info.
                this.Priority = TaskPriority.High;
                
                this.UseAutoResetEvent = true;
                this._repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds( 250 );

                if (aidDiscoveryInfo == null)
                {
                    throw new ArgumentNullException( "aidDiscoveryInfo" );
                }
                _aidDiscoveryInfo = aidDiscoveryInfo;
                if (connectionTimeOut == TimeSpan.Zero)
                {
                    throw new ArgumentException( "A connection takes time to occur; a timeout of 0 is not valid.",
                            "connectionTimeout" );
                }
                _connectionTimeout = connectionTimeOut;
                this._oneTimeSuccessFailCallback = oneTimeCallback;
            }

            /// <summary>
            /// False marks the task as not a write task; it only reads from the aid.
            /// </summary>
            public override bool IsWriteTask
            {
                get
                {
                    return false;
                }
            }

            public override bool AbortOnWriteFailure
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Null until CreateInstrument succeeds. If a later step fails, Instrument keeps the
            /// created object even though the catch removes the agent's instrument for that side.
            /// </summary>
            public IAudiologyInstrument Instrument
            {
                get
                {
                    lock (_audiologyInstrumentLock)
                    {
                        return _audiologyInstrument;
                    }
                }
                private set
                {
                    lock (_audiologyInstrumentLock)
                    {
                        _audiologyInstrument = value;
                    }
                }
            }

            /// <summary>
            /// Each run advances one step until the instrument is created or the time runs out.
            /// Unlike the reset task, a wired programmer or an instrument that already exists makes
            /// a run do nothing, without cancelling.
            /// </summary>
            public override void ExecuteBodyOnCommThread()
            {
                IAudiologyIdentityMda audioIdentity = null;
                IFittingMda fittingGain = null;
                Version hiProFwVersion;
                IProgrammingService programmingService =
                    this.CommunicationAgent.GetInitializedProgrammingService();
                var isWirelessProgrammer = CommunicationAgent.IsProgrammerWireless();

                if (isWirelessProgrammer && (_audiologyInstrument == null))
                {
                    try
                    {
                        if (!_assignAidToSideCalled)
                        {
                            // Discovery is switched off before the assignment, so the programmer
                            // stops scanning while it connects.
                            programmingService.SetDiscoveryMode(DiscoveryMode.Off);
                            programmingService.AssignAidToASide(_aidDiscoveryInfo.Side,
                                                               _aidDiscoveryInfo.ConnectionAddress,
                                                               _aidDiscoveryInfo.MustConnectUnsecure,
                                                               _aidDiscoveryInfo.IsPublicAddress);
                            _assignAidToSideCalled = true;
                            _dateTimeConnectionInitiated = DateTime.Now;
                        }
                        else if ((DateTime.Now - _dateTimeConnectionInitiated) > _connectionTimeout)
                        {
                            // Unlike the reset task, this check ignores the connection state, so a
                            // run after the timeout throws even if the aid has just connected.
                            throw new ConnectAndCreateInstrumentFromDiscoveryTimeoutException();
                        }

                        // While the aid is not connected, the run ends here and the next one polls
                        // again.
                        if (programmingService.IsInstrumentConnected(_aidDiscoveryInfo.Side))
                        {
                            int? appId = null;
                            // An AppId of 0 counts as no app id and is passed to Detect as null.
                            if (_aidDiscoveryInfo.AppId != 0)
                            {
                                appId = _aidDiscoveryInfo.AppId;
                            }
                            _audInstHandle = programmingService.Detect( _aidDiscoveryInfo.Side, appId );
                            audioIdentity = programmingService.Identify( _audInstHandle, out fittingGain, out hiProFwVersion,
                                CommunicationAgent.FirmwareDefinitionTypeToUse );

                            if ( audioIdentity != null )
                            {
                                var productFamilyId = ((IAudiologyIdentityMdaV1)audioIdentity).ProductFamilyId;

                                foreach ( NoLongerSupportedProductFamilyIDs productFamilyIdEnum in Enum.GetValues( typeof ( NoLongerSupportedProductFamilyIDs ) ) )
                                {
                                    if ( productFamilyId == (int)productFamilyIdEnum )
                                    {
                                        // Off-Limits! Hijack the exception stream. We don't want to stop trying to connect to
                                        // other Sides if these devices are found.
                                        throw new UnrecognizedCircuitException("This is a ProductFamilyID that we no longer support.");
                                    }
                                }
                            }
                            
                            // Set through the property so the lock covers the assignment.
                            this.Instrument = ((IFirmwareDefinitionHandle)_audInstHandle).FirmwareDefinitionSupport.CreateInstrument( _audInstHandle, audioIdentity );

                            var readInstructions = new ReadTransactionInstructions(_aidDiscoveryInfo.Side,
                                                                                  _commAgent.ProgrammerHandle,
                                                                                  InstrumentContentTypes.GlobalParameters |
                                                                                  InstrumentContentTypes.Wireless_Configuration,
                                                                                   false);
                            // Reads global parameters and wireless configuration and applies them
                            // to the new model before the handle is published.
                            var readTransaction =
                                programmingService.ReadAndCreateTransaction(_audInstHandle, readInstructions);
                            ((IFirmwareDefinitionHandle)_audInstHandle).FirmwareDefinitionSupport.ApplyReadTransaction( _audInstHandle, this.Instrument,
                                readTransaction, false );

                            // The agent gets the handle before the task cancels itself and fires
                            // the callback, so the callback can already use it.
                            this.CommunicationAgent.WirelessDiagnosticsInstrumentHandle = _audInstHandle;
                            SilentCancel();
                            try
                            {
                                if (_oneTimeSuccessFailCallback != null)
                                {
                                    _oneTimeSuccessFailCallback.BeginInvoke(this, null, null);
                                }
                            }
                            catch
                            {
                                BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1, "" );
                            }
                        }
                    }
                    catch
                    {
                        // The failure path mirrors the reset task: cancel, stop the connection and
                        // ignore any error, remove the instrument for the discovery side, fire the
                        // callback, then rethrow the original exception.
                        SilentCancel();

                        try
                        {
                            programmingService.StopOneConnection(_aidDiscoveryInfo.ConnectionAddress);
                        }
                        catch
                        {
                        }
                        this._commAgent.RemoveInstrument( _aidDiscoveryInfo.Side );

                        try
                        {
                            if (_oneTimeSuccessFailCallback != null)
                            {
                                _oneTimeSuccessFailCallback.BeginInvoke(this, null, null);
                            }
                        }
                        catch
                        {
                            BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1, "" );
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Holds one instrument per side, created in the constructor, so an indexed lookup never
        /// returns null.
        /// </summary>
        public class Instruments
        {
            private Instrument[] _instruments;

            public Instruments(CommunicationAgent agent)
            {
                _instruments = new Instrument[ 2 ];
                _instruments[ 0 ] = new Instrument(Side.Left, agent);
                _instruments[ 1 ] = new Instrument(Side.Right, agent);
            }

            /// <summary>
            /// Left maps to slot 0 and Right to slot 1; any other Side, including Undefined, throws
            /// ArgumentException.
            /// </summary>
            public Instrument this[ Side side ]
            {
                get
                {
                    if (side == Side.Left)
                    {
                        return _instruments[ 0 ];
                    }
                    else if (side == Side.Right)
                    {
                        return _instruments[ 1 ];
                    }
                    else
                    {
                        throw new ArgumentException( "Invalid side specified." );
                    }
                }
            }
        }
    }
}
