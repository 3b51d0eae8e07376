/*
 * Runs the hearing-aid jobs that the communication agent places on its communication thread:
 * playing a pure tone through a briefly connected aid, generating and stopping custom tone
 * sequences, running and clearing feedback-canceller initialization, running real-ear measurement,
 * and cancelling a firmware upgrade. Each task puts its device work in ExecuteBodyOnCommThread,
 * and the feedback tasks also override PostProcessOnMainThread to update the model and write the
 * fitting back afterwards. Most tasks look up an already connected instrument by side in the
 * agent's shared static _instruments map and get the programming service from
 * GetInitializedProgrammingService. The feedback and real-ear cancel methods lock the task object
 * and either cancel the service's running orchestrator or set a flag that the execute body checks
 * under the same lock before creating one. OtherInstrument pairs a left and a right instrument so
 * either one can find its partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Audiology.InstrumentBase;
using System.Threading.Tasks;

namespace Zenrovio.Hia.Audiology.Communications
{
    // This class is intended to represent an agent driving on program running at other
    // end of wire and has exclusive control of Instrument access from desk
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        #region Nested Types

        public partial class TaskPresentTone : Task
        {
            public override bool AbortOnWriteFailure
            {
                get
                {
                    return false;
                }
            }
            /// <summary>
            /// Only sets a flag. The running body sees it at its next CheckForCancel, which throws
            /// PresentToneCancelled. A cancel therefore takes effect between steps, not in the
            /// middle of a connection wait, tone duration or interval sleep.
            /// </summary>
            public void PresentToneCancel()
            {
                lock (this)
                {
                    this._presentToneCancelRequest = true;                    
                }
            }
            /// <summary>
            /// Works in two phases. First it claims a free side, connects the aid, waits up to the
            /// connection timeout, detects and identifies the aid and disables its controls. Then
            /// it works out a level from the audiograms, caps it to the playable range and plays
            /// the tone _count times. Both phases restore controls, stop the connection, release
            /// the side and invoke the callback before leaving. A cancellation ends the method
            /// quietly instead of rethrowing.
            /// </summary>
            public override void ExecuteBodyOnCommThread()
            {
                // Kept in a field because StartAidConnection, StopAidConnection,
                // WaitForConnectionToBeEstablished and DetectIdentifyAndCreateInstrument all call
                // through _ips.
                _ips = CommunicationAgent.GetInitializedProgrammingService();

                bool isConnected;

                // try to establish an instrument programmer connection.
                try
                {
                    // power up aid
                    StartAidConnection();
                    CheckForCancel();

                    // Each blocking step is followed by a cancel check, so a cancel requested
                    // while connecting stops the task before the next step starts.
                    isConnected = WaitForConnectionToBeEstablished();
                    CheckForCancel();

                    // important for bifrost and higher due to hardware programmer optimizations.
                    // important for bifrost and higher for update tone so that subsequent programming operations do not have to open and re-stabilize the link with hardware.
                    if (isConnected)
                    {
                        this.DetectIdentifyAndCreateInstrument(this._aidDiscoveryInfo.AppId);
                        // Passing false turns the aid's own controls off while the tone plays.
                        // Both cleanup paths pass true to turn them back on.
                        _ips.EnableAidControls(this._audInstHandle,false);
                    }
                    else
                    {
                        throw new PresentToneTimeoutException("Failed to establish a connection with the aid");
                    }                 
                }
                catch (Exception ex)
                {
                    // If StartAidConnection found no free side, _sideUsed is None and no aid was
                    // assigned, so there is no connection to stop and no instrument to remove.
                    if (this._sideUsed != Side.None)
                    {
                        try
                        {
                            // Restoring controls is best-effort here, because the handle may not
                            // exist if detection never ran. Swallowing the error lets the
                            // connection still be stopped and the side released.
                            _ips.EnableAidControls(this._audInstHandle, true);
                        }
                        // ReSharper disable EmptyGeneralCatchClause
                        catch (Exception)
                        // ReSharper restore EmptyGeneralCatchClause
                        {
                        }

                        this.StopAidConnection();

                        // we are done presenting tone so we dont need open connection anymore, need to remove
                        // since open connection might reference this thread when it goes out of scope
                        CommunicationAgent.RemoveInstrument(this._sideUsed);
                    }
                    
                    // The callback is invoked on every failure path of the connection phase,
                    // including cancellation, so an async caller always learns that the task has
                    // ended.
                    this.PerformCallBack();

                    // A cancellation is a normal end: it is swallowed after cleanup. Any other
                    // exception is rethrown with "throw;", which keeps its original stack.
                    if (ex is PresentToneCancelled)
                    {
                        return;
                    }

                    throw;
                }

                // the aid is powered up and the wireless session has been established
                // determine the level to present the tone at
                double playLevel = Double.MinValue;
                // The finally block of this phase runs cleanup and the callback exactly once,
                // whether the tone loop finishes, is cancelled or fails. That is why the catch
                // below does not call PerformCallBack itself.
                try
                {
                    // Cast with "as" and dereferenced on the next line, so this phase needs the
                    // instrument's fitting MDA to implement IFittingMdaV1.
                    IFittingMdaV1 fittingMda = this._audiologyInstrument.FittingMDA as IFittingMdaV1;

                    Audiogram instrumentAudiogram = fittingMda.GetAudiogramCopy(true); 
                    CheckForCancel();
    
                    // try to calculate the default
                    if (!this.CalculateLevel(instrumentAudiogram, this._audiologyInstrument.Side, fittingMda.FittingFormula,out playLevel))
                    {
                        // just in case the aid has not been fitted or PTA Calculations failed, use the office audiogram if available.
                        if (!this.CalculateLevel(this._officeSystemAudiogram, this._audiologyInstrument.Side, fittingMda.FittingFormula, out playLevel))
                        {
                            // The fallback order is the instrument's audiogram, then the office
                            // audiogram, then a fixed 70 dB, which equals the floor CalculateLevel
                            // applies.
                            playLevel = 70d; // just fake it
                        }
                    }

                    // the requester may want to play the tone at a higher or lower level
                    playLevel += this._additionalLevel;

                    // after applying additionalLevel if you are out of range, make sure to play
                    // at the lowest value possible to inform the user of this problem.
                    double maximumPlayableRange = GetMaximumPlayableRangeForAFrequency(_frequency.Value);
                    // Only an upper cap is applied. For example, a computed 95 dB against a
                    // rounded playable value of 85 dB at this frequency plays at 85 dB. A negative
                    // _additionalLevel can still take the level below the 70 dB floor.
                    if(playLevel > maximumPlayableRange)
                    {
                        playLevel = maximumPlayableRange;
                    }                    

                    // DE31081, addressing issue with low level tone presented not functioning on Quebec devices.
                    // the firmware requires a little delay after a connection is opened before it will be ready to switch to present tone mode.
                    if (this._audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz())
                    {
                        //empirical testing on Eros showed that this 2 second delay eliminated the observed problem of tone presenter occasionally playing the stale initial level.
                        System.Threading.Thread.Sleep(2000);
                    }

                    // Each pass plays one burst and decrements _count, so _count is the number of
                    // bursts. A count of zero or less skips playback, but the finally block still
                    // cleans up and calls back.
                    while (this._count > 0)
                    {
                        CheckForCancel();

                        // tell it to play the tone
                        _ips.WirelessPresentTone(this._audInstHandle, this._audiologyInstrument, true, this._frequency.Value, playLevel);
                        // wait the duration
                        System.Threading.Thread.Sleep(this._duration);
                        // signal to turn it off
                        _ips.WirelessPresentTone(this._audInstHandle, this._audiologyInstrument, false, this._frequency.Value, playLevel);

                        // A cancel is checked only after the off command, so the loop never exits
                        // with the tone it switched on still playing. A cancel that arrives during
                        // the on-time is acted on only after that burst ends.
                        CheckForCancel();

                        // sleep the interval time before playing it again
                        System.Threading.Thread.Sleep((int)_interval.TotalMilliseconds);
                        // The count is decremented after the interval sleep, so the last burst is
                        // also followed by one interval pause before cleanup.
                        this._count--;
                    }              
                }
                catch (Exception ex)
                {
                    // No callback here, because the finally block below delivers it for
                    // cancellation as well as for errors.
                    if (ex is PresentToneCancelled)
                    {
                        return;
                    }

                    throw;
                }
                finally
                {
                    // Unlike the first catch, this cleanup is not guarded by a side check:
                    // reaching this phase means a side was assigned and the aid connected.
                    try
                    {
                        _ips.EnableAidControls(this._audInstHandle, true);
                    }
                    // ReSharper disable EmptyGeneralCatchClause
                    catch(Exception)
                    // ReSharper restore EmptyGeneralCatchClause
                    {
                    }

                    this.StopAidConnection();

                    // we are done presenting tone so we dont need open connection anymore, need to remove
                    // since open connection might reference this thread when it goes out of scope
                    CommunicationAgent.RemoveInstrument(this._sideUsed);

                    // The single callback for the playback phase. It covers success, cancellation
                    // and failure alike.
                    PerformCallBack();
                }
            }
            /// <summary>
            /// Returns false, leaving level at Double.MinValue, when the audiogram is null, is
            /// invalid for this side and formula, or lacks the needed thresholds. On success, level
            /// is the pure-tone average plus 25, raised to at least 70. For example, thresholds of
            /// 30, 40 and 50 give 40 + 25 = 65, which is raised to 70. Thresholds of 60, 70 and 80
            /// give 70 + 25 = 95, which is kept.
            /// </summary>
            bool CalculateLevel(Audiogram audioGram, Side side, FittingFormula fittingFormula,out double level)
            {
                bool isSuccessful = false;
                level = Double.MinValue;
                if (audioGram!=null && audioGram.Valid(side, fittingFormula))
                {                   
                    isSuccessful = this.CalculatePureToneAverage(audioGram.GetATLCurve(side), out level);
                    
                    // never play below 70 db
                    if (isSuccessful)
                    {
                        if (level < 70)
                        {
                            level = 70;
                        }                        
                    }
                }

                return isSuccessful;
            }
            //CalculatePureToneAverage will determine if we can or cannot calculate the audiogram to produce a reasonable level.
            //PRO3-1722 Ability to present tone to high loss aids
            bool CalculatePureToneAverage(AudiogramCurve atlCurve, out double pureToneAverage)
            {
                bool isSuccessful = false;
                pureToneAverage = Double.MinValue;

                // All three of 500, 1000 and 2000 Hz must be present, and none may equal -32767,
                // or the method returns false. The mean is rounded to a whole number, with
                // midpoints rounded away from zero. For example, 35, 40 and 50 average 41.67 and
                // round to 42; 30, 40 and 51.5 average exactly 40.5 and round to 41.
                if (atlCurve.ContainsKey(500) && atlCurve[500].Value != -32767d
                 && atlCurve.ContainsKey(1000) && atlCurve[1000].Value != -32767d
                 && atlCurve.ContainsKey(2000) && atlCurve[2000].Value != -32767d)
                {
                    pureToneAverage = Math.Round((atlCurve[500].Value + atlCurve[1000].Value + atlCurve[2000].Value) / (double)3, MidpointRounding.AwayFromZero);
                    pureToneAverage += 25; //add 25 dB boost to approximate live voice.
                    isSuccessful = true;
                }

                return isSuccessful;
            }

            private void StartAidConnection()
            {
                // Asks the agent for a side with no instrument connected and assigns this aid's
                // connection address to it. If no side is free, the task fails before any aid is
                // contacted.
                this._sideUsed = CommunicationAgent.GetUnconnectedSide();

                if (this._sideUsed != Side.None)
                {
                    _ips.AssignAidToASide(this._sideUsed, this._aidDiscoveryInfo.ConnectionAddress, true, true);
                    // WaitForConnectionToBeEstablished measures its timeout window from this
                    // timestamp.
                    this._dateTimeConnectionInitiated = DateTime.Now;
                }
                else
                {
                    // this one should never get thrown in an application
                    // when this gets hit, it indicates that there is not enough open connections to present it like
                    // the application wants.
                    throw new AudiologyException("There are no open connections available to present tone to the desired aid");
                }
            }

            private void StopAidConnection()
            {
                try
                {
                    // Errors from stopping are swallowed so that cleanup still goes on to
                    // RemoveInstrument and the callback.
                    _ips.StopOneConnection(this._aidDiscoveryInfo.ConnectionAddress);
                }
                // ReSharper disable EmptyGeneralCatchClause
                catch
                // ReSharper restore EmptyGeneralCatchClause
                {
                }
            }

            private bool WaitForConnectionToBeEstablished()
            {
                // sleep between checks to avoid tight spinning loops using cpu
                bool isConnected = false;
                // Polls about five times across the timeout window. For example, a 10 s timeout
                // gives 2 s sleeps and checks at roughly 0, 2, 4, 6 and 8 s after the connection
                // started. The method returns true at the first successful poll. A zero timeout
                // skips the loop and returns false.
                int waitTimePerIteration = (int)(this._connectionTimeout.TotalMilliseconds / 5);

                // Elapsed time is counted from the connection start, not from the call, so any
                // delay before this method runs shortens the polling.
                while (!isConnected && (DateTime.Now - this._dateTimeConnectionInitiated).CompareTo(this._connectionTimeout) < 0)
                {
                    // this is a slight speedup/optimization so we dont have to wait 
                    // the whole timeout.
                    isConnected = _ips.IsInstrumentConnected(this._sideUsed);

                    if (!isConnected)
                    {
                        this.CheckForCancel();
                        Thread.Sleep(waitTimePerIteration);
                    }
                }

                return isConnected;
            }

            private void DetectIdentifyAndCreateInstrument(int appID)
            {
                Version firmwareVersion;
                int? nullableAppId = null;

                // An app id of 0 is passed to Detect as null rather than as the value 0.
                if(appID != 0)
                {
                    nullableAppId = appID;
                }
                this._audInstHandle = _ips.Detect(this._sideUsed, nullableAppId);
                this.CheckForCancel();

                // Identify also fills the _fittingMda field through its out parameter. The
                // identity result must pass the support check before an instrument is built from
                // it.
                this._identityMda = _ips.Identify(this._audInstHandle, out this._fittingMda, out firmwareVersion, FirmwareDefinitionType.FirmwareDefinition);
                this.CheckForCancel();

                this.VerifyProductIsSupported(this._identityMda);                        

                // The handle must implement IFirmwareDefinitionHandle. Its firmware-definition
                // support builds the instrument object that the level calculation and tone
                // commands use.
                this._audiologyInstrument = ((IFirmwareDefinitionHandle)_audInstHandle).FirmwareDefinitionSupport.CreateInstrument(this._audInstHandle, this._identityMda);
            }

            private void VerifyProductIsSupported(IAudiologyIdentityMda identityMda)
            {
                // Throws ArgumentException for a null identity and UnrecognizedCircuitException
                // when the product family id matches any value of
                // NoLongerSupportedProductFamilyIDs. The cast requires the identity to implement
                // IAudiologyIdentityMdaV1.
                if (identityMda != null)
                {
                    //verify app supports product
                    IAudiologyIdentityMdaV1 identityMdav1 = (IAudiologyIdentityMdaV1)identityMda;
                    int productFamilyId = identityMdav1.ProductFamilyId;
                    var productFamilies = Enum.GetValues(typeof(NoLongerSupportedProductFamilyIDs)).Cast<NoLongerSupportedProductFamilyIDs>();
                    foreach (var fam in productFamilies)
                    {
                        if(productFamilyId == (int)fam)
                            throw new UnrecognizedCircuitException("This is a ProductFamilyID that we no longer support.");
                    }
                }
                else
                {
                    throw new ArgumentException("Identify MDA is NULL");
                }
            }

            private void PerformCallBack()
            {
                // allows async callers to be called when work is done.
                try
                {
                    if (this._oneTimeSuccessFailCallback != null)
                    {
                        // BeginInvoke starts the callback asynchronously, so the communication
                        // thread does not wait for the caller's code. Errors raised while starting
                        // it are logged at debug level and swallowed.
                        this._oneTimeSuccessFailCallback.BeginInvoke(this, null,null);
                    }
                }
// ReSharper disable EmptyGeneralCatchClause
                catch
// ReSharper restore EmptyGeneralCatchClause
                {
                    BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                }
            }

            private void CheckForCancel()
            {
                // Throwing lets a cancel unwind from any depth, including inside connection
                // waiting and detection, to the catch blocks in ExecuteBodyOnCommThread, which
                // treat PresentToneCancelled as a quiet exit.
                if (this._presentToneCancelRequest)
                {
                    throw new PresentToneCancelled();
                }
            }

            /// <summary>
            /// Gets the maximum playable range for a frequency by producing a curve for the rounded
            /// playable range boundaries.
            /// </summary>
            private double GetMaximumPlayableRangeForAFrequency(int frequency)
            {
                // Builds a curve from the instrument's raw low playable-range values, each rounded
                // by RoundToTheNearestMultipleOfFive, then looks up the exact frequency key. A
                // frequency that is not a key throws ArgumentException. The "as" cast requires the
                // instrument to be an HIAInstrument.
                double retVal = 0;
                Curve tempLowCurve;
                Curve tempHighCurve;
                Curve roundedCurve = new Curve();

                // get the raw playable ranges ignoring attenuators, subwoofer shift, etc.
                ((this._audiologyInstrument as HIAInstrument)).GetRawPlayableRangesForInSituByInstrumentConfig(out tempLowCurve, out tempHighCurve);

                for (int i = 0; i < tempLowCurve.Count; i++)
                {
                    // round the playable range to the next 5db below the playable range.
                    roundedCurve.Add(tempLowCurve.Keys[i], RoundToTheNearestMultipleOfFive(tempLowCurve.Values[i]));
                }

                if (!roundedCurve.TryGetValue(frequency, out retVal))
                {
                    throw new ArgumentException("Frequency provided as input is not found in the playable range collection.");
                }

                return retVal;
            }

            private static double RoundToTheNearestMultipleOfFive(double input)
            {
                // The % operator keeps the sign of input, so positive values move down and
                // negative values move up toward zero. For example, 87.5 becomes 85, 90 stays 90
                // and -7 becomes -5.
                double remainderAfterRoundingToNearestMultipleOfFive = input % 5;

                return input - remainderAfterRoundingToNearestMultipleOfFive;
            }
        }

        [Obfuscation(Exclude = true)]
        internal class TaskToneSequenceGeneration : Task
        {
            #region Class Fields
            /// <summary>
            /// Handed to the programming service unchanged when the task runs.
            /// </summary>
            ToneSequence _toneSequence;
            #endregion

            #region Class Interface

            public TaskToneSequenceGeneration(AsyncCallback userCallback
                    , object stateObject
                    , CommunicationAgent commAgent
                    , Side side
                    , ToneSequence toneSequence
                    )
                : base(userCallback, stateObject, commAgent, side)
            {
                // Raises this task's Priority to High, as TaskStopCustomToneGeneration also does.
                this.Priority = TaskPriority.High;
                this._toneSequence = toneSequence;
            }

            public override Boolean IsWriteTask
            {
                get { return false; }
            }

            public override Boolean AbortOnWriteFailure
            {
                get { return false; }
            }

            public override void ExecuteBodyOnCommThread()
            {
                // Needs an instrument already registered for this task's Side in the shared map.
                // Unlike TaskPresentTone, this task does not open a connection itself.
                Instrument instrument = CommunicationAgent._instruments[this.Side];
                CommunicationAgent.GetInitializedProgrammingService().GenerateToneSequence(Side, instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, _toneSequence);
            }

            #endregion
        }
        [Obfuscation(Exclude = true)]
        internal class TaskStopCustomToneGeneration : Task
        {
            public TaskStopCustomToneGeneration(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
                this.Priority = TaskPriority.High;
            }

            public override Boolean IsWriteTask
            {
                get { return false; }
            }

            public override Boolean AbortOnWriteFailure
            {
                get { return false; }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument instrument = CommunicationAgent._instruments[this.Side];
                // Uses the same registered-instrument lookup to stop any custom tone running on
                // that side.
                CommunicationAgent.GetInitializedProgrammingService().StopCustomTone(Side, instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument);
            }
        }

        [Obfuscation(Exclude = true)]
        internal class TaskFeedbackCanceller2 : Task
        {
            /// <summary>
            /// Optional per-microphone response overrides passed straight to
            /// RunFBCInitializationOrch. The shorter constructor passes null for both.
            /// </summary>
            private readonly double[] _frontMicResponseOverride;
            private readonly double[] _rearMicResponseOverride;


            /// <summary>
            /// Set by FBCInitializationCancel when no orchestrator exists yet, and read under the
            /// task lock before one is created.
            /// </summary>
            private bool _fbcCancelRequest;

            public TaskFeedbackCanceller2(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
                : this(userCallback, stateObject, commAgent, side, null, null)
            {

            }

            public TaskFeedbackCanceller2(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, double[] frontMicResponseOverride, double[] rearMicResponseOverride)
                : base(userCallback, stateObject, commAgent, side)
            {
                _frontMicResponseOverride = frontMicResponseOverride;
                _rearMicResponseOverride = rearMicResponseOverride;
            }

            public override bool IsWriteTask { get { return false; } }
            public override bool AbortOnWriteFailure { get { return false; } }

            /// <summary>
            /// Under the task lock, a valid orchestrator is cancelled directly. Otherwise the flag
            /// is set, so a body that has not started yet throws FBCInitCancelException.
            /// ExecuteBodyOnCommThread checks the flag and creates the orchestrator under the same
            /// lock, so the check and the creation cannot interleave with a cancel.
            /// </summary>
            public void FBCInitializationCancel()
            {
                IProgrammingService provider = null;

                provider = CommunicationAgent.GetInitializedProgrammingService();

                lock (this)
                {
                    if (provider.ValidFBCInitializationOrch())
                    {
                        provider.CancelFBCInitializationOrch();
                    }
                    else
                    {
                        _fbcCancelRequest = true;
                    }
                }
            }

            public override void ExecuteBodyOnCommThread()
            {
                IAudiologyInstrumentHandle leftHandle = null;
                IAudiologyInstrumentHandle rightHandle = null;
                IProgrammingService provider = null;

                provider = CommunicationAgent.GetInitializedProgrammingService();
                lock (this)
                {
                    if (_fbcCancelRequest == true)
                    {
                        throw new FBCInitCancelException(this.Side, "FBC Initialization process cancelled before starting execution.");
                    }
                    // Each handle is null when this task's Side does not cover that side, or when
                    // that aid is a CROS device. The orchestrator is created from the left handle
                    // if there is one, otherwise from the right. For example, a binaural task
                    // whose left aid is CROS builds it from the right handle.
                    leftHandle = GetFBCAudiologyInstrumentHandle(Side.Left);
                    rightHandle = GetFBCAudiologyInstrumentHandle(Side.Right);
                    if (leftHandle != null)
                    {
                        provider.CreateFBCInitializationOrch(leftHandle);
                    }
                    else if (rightHandle != null)
                    {
                        provider.CreateFBCInitializationOrch(rightHandle);
                    }
                    else
                        throw new ArgumentException("Invalid side argument for TaskFeedbackCanceller2.");
                }

                // Runs outside the lock, so FBCInitializationCancel can take the lock and cancel
                // the orchestrator while it is running.
                provider.RunFBCInitializationOrch(leftHandle, rightHandle, _frontMicResponseOverride, _rearMicResponseOverride);
            }

            private IAudiologyInstrumentHandle GetFBCAudiologyInstrumentHandle(Side side)
            {
                // Returns null without touching _instruments for a side this task does not cover,
                // so a one-sided task never needs the other side registered.
                if (this.Side != Side.Binaural && this.Side != side)
                    return null;

                Instrument instr = CommunicationAgent._instruments[side];

                if (instr.AudiologyInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                    return null;

                return instr.HiaAudiologyInstrumentHandle;
            }

            public override void PostProcessOnMainThread()
            {
                // Left is processed before right, and each is skipped unless Side is Binaural or
                // matches it.
                PostProcessSideOnMainThread(Side.Left);
                PostProcessSideOnMainThread(Side.Right);
            }

            private void PostProcessSideOnMainThread(Side sideToPostProcess)
            {
                if (this.Side == Side.Binaural || this.Side == sideToPostProcess)
                {
                    IProgrammingService provider = CommunicationAgent.GetInitializedProgrammingService();
                    IAudiologyInstrument ai = CommunicationAgent._instruments[sideToPostProcess].AudiologyInstrument;
                    Instrument instrument = CommunicationAgent._instruments[sideToPostProcess];

                    // The order is: save the MSG curves to the model, adjust the taper and music
                    // adaptation, start the calibration filter delay for pediatric groups when
                    // needed, then mark the AFI state valid and write the fitting back.
                    ai.Model.SaveMSGCurves();

                    provider.AdjustFBCInitializationTaper(ai);
                    provider.UpdateMusicAdaptationSettings(ai);

                    IFittingMdaV1 fittingMda = (IFittingMdaV1)ai.FittingMDA;

                    if (instrument.FirmwareDefinitionSupport.IsFBCInitializationConfigurationNeeded())
                    {
                        if ((fittingMda.PediatricGroup == PediatricGroup.Pediatric) || (fittingMda.PediatricGroup == PediatricGroup.RTBC))
                        {
                            // Started with no callback and not awaited here, so it runs alongside
                            // the write that follows.
                            _commAgent.BeginSetCalFBCFilterDelay(null, null, sideToPostProcess);
                        }
                    }

                    if (fittingMda != null)
                    {
                        fittingMda.AFIStateIsValid = true;
                        //We will now write the entire fitting MDA  here after FBC init is done as a safeguard to ensure that all the tapers get saved properly on to the aid that are written by the FBC initialization orchestrator process.
                        WriteTransactionInstructions writeInstructions;
                        // Memory indices 1 to 5 add Memory2 to Memory6 parameters, and other
                        // indices add nothing. For example, memories with indices 0, 1 and 2 give
                        // FittingMda | Memory2Parameters | Memory3Parameters.
                        if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryGestures))
                        {
                            InstrumentContentTypes memoryParms = InstrumentContentTypes.FittingMda;
                            IEnumerable<IMemory> memories = ai.GetAllMemories();
                            foreach(IMemory mem in memories)
                            {
                                switch(mem.MemoryIndex)
                                {
                                    case 1:
                                        memoryParms |= InstrumentContentTypes.Memory2Parameters;
                                        break;

                                    case 2:
                                        memoryParms |= InstrumentContentTypes.Memory3Parameters;
                                        break;

                                    case 3:
                                        memoryParms |= InstrumentContentTypes.Memory4Parameters;
                                        break;

                                    case 4:
                                        memoryParms |= InstrumentContentTypes.Memory5Parameters;
                                        break;

                                    case 5:
                                        memoryParms |= InstrumentContentTypes.Memory6Parameters;
                                        break;
                                }
                            }

                            writeInstructions = new WriteTransactionInstructions(sideToPostProcess, memoryParms, InstrumentWriteOptions.VolatileAndNonVolatile);
                        }
                        else
                        {
                            writeInstructions = new WriteTransactionInstructions(sideToPostProcess, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile);
                        }

                        IInstrumentWriteTransaction writeTransaction = _commAgent.CaptureInstrumentWriteTransaction(writeInstructions);
                        // Calling Begin and then End at once makes the write synchronous, so
                        // post-processing ends only when the write has completed or thrown.
                        IAsyncResult iAsyncResult = _commAgent.BeginWriteTransaction(writeTransaction, null, null, true);
                        _commAgent.EndWriteTransaction(iAsyncResult);
                    }
                }
            }
        }

        [Obfuscation(Exclude = true)]
        internal class TaskClearFeedbackCancellerData : Task
        {
            public TaskClearFeedbackCancellerData(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
            }

            public override bool IsWriteTask { get { return false; } }
            public override bool AbortOnWriteFailure { get { return false; } }

            public override void ExecuteBodyOnCommThread()
            {
                IProgrammingService provider = null;
                Instrument instrument = CommunicationAgent._instruments[Side];

                provider = CommunicationAgent.GetInitializedProgrammingService();
                // Runs three device steps in order for the one registered side: reset FBC
                // initialization, clear the feedback canceller data, then clear the MSG data.
                provider.ResetFBCInitialization(Side, instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument);
                provider.ClearFeedbackCancellerData(Side, instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument);
                provider.ClearFBCMSGData(Side, instrument.AudiologyInstrument, instrument.HiaAudiologyInstrumentHandle);
            }

            public override void PostProcessOnMainThread()
            {
                IProgrammingService provider = null;
                Instrument instrument = CommunicationAgent._instruments[Side];

                provider = CommunicationAgent.GetInitializedProgrammingService();
                // The main-thread counterpart of the device clear. It re-adjusts the taper and
                // clears the model's MSG curves, the reverse of SaveMSGCurves in
                // TaskFeedbackCanceller2.
                provider.AdjustFBCInitializationTaper(instrument.AudiologyInstrument);

                instrument.AudiologyInstrument.Model.ClearMSGCurves();
            }
        }

        [Obfuscation(Exclude = true)]
        internal class TaskRealEarMeasurement : Task
        {
            /// <summary>
            /// Set by RealEarMeasurementCancel when no REM orchestrator exists yet, and checked
            /// under the lock before one is created.
            /// </summary>
            private bool _remCancelRequest;

            public TaskRealEarMeasurement(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
                : base(userCallback, stateObject, commAgent, side)
            {
            }

            public override bool IsWriteTask { get { return false; } }
            public override bool AbortOnWriteFailure { get { return false; } }

            /// <summary>
            /// Follows the same lock-and-flag pattern as FBCInitializationCancel. It cancels a
            /// valid orchestrator, or else makes a not-yet-started body throw REMCancelException.
            /// </summary>
            public void RealEarMeasurementCancel()
            {
                IProgrammingService provider = null;

                provider = CommunicationAgent.GetInitializedProgrammingService();
                lock (this)
                {
                    if (provider.ValidREMOrchestrator())
                    {
                        provider.CancelREMOrchestrator();
                    }
                    else
                    {
                        _remCancelRequest = true;
                    }
                }
            }

            public override void ExecuteBodyOnCommThread()
            {
                Instrument leftInstrument = null;
                Instrument rightInstrument = null;

                IAudiologyInstrument leftIAudiologyInstrument = null;
                IAudiologyInstrument rightIAudiologyInstrument = null;

                IAudiologyInstrumentHandle leftHandle = null;
                IAudiologyInstrumentHandle rightHandle = null;

                IProgrammingService provider = CommunicationAgent.GetInitializedProgrammingService();
                lock (this)
                {
                    if (_remCancelRequest == true)
                    {
                        throw new REMCancelException("REM process cancelled before starting execution.", null);
                    }
                    // Binaural fills both sides, and Left or Right fills one. Unlike the feedback
                    // task, CROS devices are not excluded, and the orchestrator comes from the
                    // left handle when there is one.
                    if (this.Side == Side.Binaural || this.Side == Side.Left)
                    {
                        leftInstrument = CommunicationAgent._instruments[Side.Left];
                        leftIAudiologyInstrument = leftInstrument.AudiologyInstrument;
                        leftHandle = leftInstrument.HiaAudiologyInstrumentHandle;
                    }
                    if (this.Side == Side.Binaural || this.Side == Side.Right)
                    {
                        rightInstrument = CommunicationAgent._instruments[Side.Right];
                        rightIAudiologyInstrument = rightInstrument.AudiologyInstrument;
                        rightHandle = rightInstrument.HiaAudiologyInstrumentHandle;
                    }
                    if (leftHandle != null)
                    {
                        provider.CreateREMOrchestrator(leftHandle);
                    }
                    else if (rightHandle != null)
                        provider.CreateREMOrchestrator(rightHandle);
                    else
                        throw new ArgumentException("Invalid side argument for TaskRealEarMeasurement.");
                }
                // Runs outside the lock so a cancel can reach the orchestrator mid-measurement.
                // Either side's instrument and handle may be null.
                provider.RunRealEarMeasurementOperation(this.Side, leftIAudiologyInstrument, leftHandle, rightIAudiologyInstrument, rightHandle);
            }
        }

        /// <summary>
        /// Holds exactly the two instruments given to the constructor.
        /// </summary>
        internal class OtherInstrument : IOtherInstrumentProvider
        {
            readonly List<IAudiologyInstrument> _instruments = new List<IAudiologyInstrument>();

            public OtherInstrument(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument)
            {
                _instruments.Add(leftInstrument);
                _instruments.Add(rightInstrument);

            }
            public IAudiologyInstrument GetOtherInstrument(IAudiologyInstrument ai)
            {
                // Returns the first stored instrument whose Side differs from the given one. For
                // example, given the right instrument it returns the left. If no stored instrument
                // differs in side, it returns null.
                IEnumerable<IAudiologyInstrument> ais = _instruments.Where(i => i.Side != ai.Side);

                if (ais.Any())
                    return ais.First();

                return null;
            }
        }
        [Obfuscation(Exclude = true)]
        internal partial class TaskHAFirmwareUpgrade : Task  //6/13/13 added for DA210 PR-4: FW Field Upgrade.
        {
             private HAFirmwareFieldUpgradeInfo _upgradeInfo;
             private PostFirmwareUpgradeAidInfo _postFirmwareUpgradeAidInfo;
            /// <summary>
            /// Kept from the constructor for the upgrade request.
            /// </summary>
            private uint _productUpdateRequest;
            /// <summary>
            /// Holds the same stateObject that is also passed to the base Task.
            /// </summary>
            private object _bfPrefs; // Client's perferences prerequisite for prog  
            /// <summary>
            /// Set by HAFirmwareUpgradeCancel when no upgrade orchestrator is valid yet.
            /// </summary>
            private bool _ffuCancelRequest;

           
            public TaskHAFirmwareUpgrade(AsyncCallback userCallback,
                                          object stateObject,
                                          CommunicationAgent commAgent,
                                          Side side,
                                          HAFirmwareFieldUpgradeInfo upgradeInfo,
                                          uint productUpdateRequest)
                : base(userCallback, stateObject, commAgent, side)
            {
                _upgradeInfo = upgradeInfo;
                _productUpdateRequest = productUpdateRequest;
                _bfPrefs = stateObject;
            }
         
            public override bool IsWriteTask { get { return false; } }
            public override bool AbortOnWriteFailure { get { return false; } }

            /// <summary>
            /// Under the task lock, a valid upgrade orchestrator is cancelled through the service.
            /// Otherwise _ffuCancelRequest is set, in the same pattern as the feedback and real-ear
            /// cancels.
            /// </summary>
            public void HAFirmwareUpgradeCancel()   //6/13/13 added for DA210 PR-4: FW Field Upgrade.
            {
                IProgrammingService provider = null;

                provider = CommunicationAgent.GetInitializedProgrammingService();
                lock (this)
                {
                    if (provider.ValidHAFirmwareUpgradeOrchestrator())
                    {
                        provider.CancelHAFirmwareUpgradeOrchestrator();
                    }
                    else
                    {
                        _ffuCancelRequest = true;
                    }
                }
            }
        }
        #endregion
    }
}
