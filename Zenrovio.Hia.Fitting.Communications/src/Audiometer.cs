/*
 * Drives tone generation on hearing instruments for audiometry: single steady or pulsed tones, or
 * sweeps over a list of frequencies and levels. Public calls only store the request under
 * _dataLock and signal an event. Two worker threads started in the constructor do the work: the
 * present-tone thread plays single tones and the sequence thread plays sweeps. Each worker picks a
 * firmware path from what the instrument reports: polyphonic custom tone sequences, the custom
 * tone command, or plain on/off tone commands. The firmware helpers share _presentToneLock and
 * raise the per-tone events; when a command throws they raise CommunicationFailureOccurred and set
 * _abort, so the workers can skip their final stop command. StopTones signals whichever worker is
 * busy, and Dispose signals both to quit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Fitting.Communications
{
    /// <summary>
    /// The two worker threads started by the constructor loop until their quit events are set, so
    /// Dispose must be called to end them.
    /// </summary>
    public class Audiometer : IDisposable
    {
        #region Constants

        private const Int32 PULSED_TONE_PLAY = 192;
        /// <summary>
        /// Gap passed to the firmware between pulses when a pulsed single tone uses the custom tone
        /// command without polyphonic support.
        /// </summary>
        private const Int32 PULSED_TONE_INTERSTIMULUS_TIME = 225;
        /// <summary>
        /// Pulse count for a pulsed single tone: sent as minSequenceCount on the custom tone
        /// command, or as TimesToPlayTone on the first polyphonic pass.
        /// </summary>
        private const Int32 MIN_NUMBER_PULSED_TONES = 3;
        /// <summary>
        /// Gaps between sweep tones, chosen by SweepSpeed; an unlisted speed leaves the gap at 0.
        /// The sweep methods use them as wait times in milliseconds, and the FW1_17 sweep also
        /// passes them to the firmware.
        /// </summary>
        private const Int32 CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST = 300;
        private const Int32 CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM = 600;
        private const Int32 CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW = 1000;
        /// <summary>
        /// Tone-on time in milliseconds for each step of the plain on/off sweep; it is also part of
        /// each step's wait in the other two sweeps, and the length of each sleep in Dispose.
        /// </summary>
        private const Int32 CONTINUOUS_TONE_PLAY = 192;

        #endregion Constants
        
        #region Fields

        private CommunicationAgent _communicationAgent;
        /// <summary>
        /// Guards the request parameters below, which callers write and the worker threads copy out
        /// before using them.
        /// </summary>
        private Object _dataLock;
        /// <summary>
        /// Set by the firmware start helpers and cleared by the stop helpers; StopTone sends no
        /// stop signal while it is false.
        /// </summary>
        private Boolean _playingTone;
        /// <summary>
        /// True while a sweep method runs on the sequence thread; StopTones uses it to choose
        /// between stopping the sweep and stopping a single tone.
        /// </summary>
        private Boolean _playingSequence;
        /// <summary>
        /// Set when a firmware command throws. The workers then skip their own stop command on the
        /// way out, and each sweep or tone cycle clears it at its end.
        /// </summary>
        private Boolean _abort;
        /// <summary>
        /// Single-tone request; when the request was in HL, _level is already converted to 2cc SPL
        /// by the time it is stored.
        /// </summary>
        private Int32 _frequency;
        private Double _level;
        private SweepSpeed _sweepSpeed;
        private LevelUnit _levelUnit;
        /// <summary>
        /// Side of the latest request, single tone or sweep; it is also the side whose connection
        /// status the firmware helpers read.
        /// </summary>
        private Side _side;
        private Boolean _simulated;

        private Thread _presentToneThread;
        /// <summary>
        /// Held by StartPlayingTone while it signals, and by each sweep step from tone start to
        /// tone stop, so a single-tone request cannot be signalled in the middle of a sweep step.
        /// Mutex ownership is per thread, so each WaitOne here is released on the same thread.
        /// </summary>
        private Mutex presentToneMutex;
        /// <summary>
        /// Serializes the firmware start and stop helpers, and the per-tone events they raise,
        /// across both worker threads.
        /// </summary>
        private Object _presentToneLock;
        /// <summary>
        /// Auto-reset signals for the present-tone thread: steady start, pulsed start, stop and
        /// quit. Each Set wakes one wait and then clears itself, or stays set until a wait consumes
        /// it.
        /// </summary>
        private AutoResetEvent _presentToneStart;
        private AutoResetEvent _presentPulsedToneStart;
        private AutoResetEvent _presentToneStop;
        private AutoResetEvent _presentToneThreadQuit;

        /// <summary>
        /// Sweep arrays, stored by reference. Levels must be at least as long as frequencies, since
        /// every sweep indexes both with the frequency count.
        /// </summary>
        private Int32[] _frequencies;
        private Double[] _levels;
        private Thread _sequenceControlThread;
        private AutoResetEvent _sequenceControlStart;
        /// <summary>
        /// Manual-reset, unlike the other signals, so a stop stays set until a sweep method resets
        /// it; each sweep resets it before its first tone and again before returning.
        /// </summary>
        private ManualResetEvent _sequenceControlStop;
        private AutoResetEvent _sequenceControlThreadQuit;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Starts both worker threads at once. Each one blocks on its events until a start or quit
        /// signal and does not touch _communicationAgent before then.
        /// </summary>
        public Audiometer(CommunicationAgent communicationAgent)
        {
            //---- set data lock
            this._dataLock = new Object();

            //---- Sync variables for audiometer threads
            this.presentToneMutex = new Mutex();
            this._presentToneLock = new Object();
            this._presentToneStart = new AutoResetEvent(false);
            this._presentPulsedToneStart = new AutoResetEvent(false);
            this._presentToneStop = new AutoResetEvent(false);
            this._presentToneThreadQuit = new AutoResetEvent(false);

            //---- Start audiometer thread
            this._presentToneThread = new Thread(new ThreadStart(this.PresentToneThreadMain));
            this._presentToneThread.Name = "audiometer_present_tone_thrd";
            this._presentToneThread.Start();

            //---- Sync variables for audiometer sequences
            this._sequenceControlStart = new AutoResetEvent(false);
            this._sequenceControlStop = new ManualResetEvent(false);
            this._sequenceControlThreadQuit = new AutoResetEvent(false);

            //---- Start audiometer sequence thread
            this._sequenceControlThread = new Thread(new ThreadStart(this.PlaySequenceThreadMain));
            this._sequenceControlThread.Name = "audiometer_seq_control_thrd";
            this._sequenceControlThread.Start();

            //---- Store the communication agent
            this._communicationAgent = communicationAgent;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised when a call on the instrument throws. It can fire on the caller's thread through
        /// IsInstrumentAttachedWhichGeneratesTones, or on either worker thread.
        /// </summary>
        public event CommunicationFailureEventHandler CommunicationFailureOccurred;
        /// <summary>
        /// Raised on the sequence thread before the first tone and after the last tone of each
        /// sweep, including a sweep stopped early.
        /// </summary>
        public event TonePresentationEventHandler TonesStarting;
        public event TonePresentationEventHandler TonesFinished;

        /// <summary>
        /// Raised for each tone that starts or stops, on the worker thread that plays it. They also
        /// fire when Simulated is true or the status is Error, cases in which no command is sent.
        /// </summary>
        public event SingleTonePresentationEventHandler ToneStarting;
        public event SingleTonePresentationEventHandler ToneFinished;

        protected virtual void OnCommunicationFailureOccurred(CommunicationFailureEventArgs eventArgs)
        {
            if (this.CommunicationFailureOccurred != null)
            {
                this.CommunicationFailureOccurred(this, eventArgs);
            }
        }
        /// <summary>
        /// Called on the sequence thread outside any lock.
        /// </summary>
        protected virtual void OnTonesStarting(TonePresentationEventArgs eventArgs)
        {
            if (this.TonesStarting != null)
            {
                this.TonesStarting(this, eventArgs);
            }
        }

        protected virtual void OnTonesFinished(TonePresentationEventArgs eventArgs)
        {
            if (this.TonesFinished != null)
            {
                this.TonesFinished(this, eventArgs);
            }
        }

        /// <summary>
        /// Called inside _presentToneLock, so a handler that blocks also holds up the other
        /// worker's firmware calls.
        /// </summary>
        protected virtual void OnToneStarting(SingleTonePresentationEventArgs eventArgs)
        {
            if (this.ToneStarting != null)
            {
                this.ToneStarting(this, eventArgs);
            }
        }

        protected virtual void OnToneFinished(SingleTonePresentationEventArgs eventArgs)
        {
            if (this.ToneFinished != null)
            {
                this.ToneFinished(this, eventArgs);
            }
        }

        #endregion Events
        
        #region Properties

        /// <summary>
        /// Simulated Mode - when simulated is true this audiometer will simulated playing tones, internally.
        /// </summary>
        public Boolean Simulated
        {
            // Read by each firmware helper; when true, no instrument command is sent, but the tone
            // events still fire and the timing waits still run.
            get { return this._simulated; }
            set { this._simulated = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Get the upper and lower ranges that the instrument in situ can go to.
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="upperLimit"></param>
        /// <param name="lowerLimit"></param>
        public static void GetPlayableRangesForInSituByInstrumentConfig(Audiology.Instrument.IAudiologyInstrument audiologyInstrument, out Curve upperLimit, out Curve lowerLimit)
        {
            Curve originalUpperLimit;
            Curve originalLowerLimit;
            ((HIAInstrument)(IAudiologyInstrument)(audiologyInstrument)).GetRawPlayableRangesForInSituByInstrumentConfig(out originalUpperLimit, out originalLowerLimit);
            upperLimit = new Curve();
            lowerLimit = new Curve();
            // Copies each point of both raw curves, keeping the key and passing the value through
            // RoundToTheNearestMultipleOfFive.
            for(Int32 i = 0; i < originalUpperLimit.Count; i++)
                upperLimit.Add(originalUpperLimit.Keys[i], RoundToTheNearestMultipleOfFive(originalUpperLimit.Values[i]));
            for(Int32 i = 0; i < originalLowerLimit.Count; i++)
                lowerLimit.Add(originalLowerLimit.Keys[i], RoundToTheNearestMultipleOfFive(originalLowerLimit.Values[i]));
        }

        /// <summary>
        /// Subtracts the remainder of division by five, and the remainder keeps the sign of the
        /// input: 57.3 gives 55, 55 gives 55 and -7 gives -5.
        /// </summary>
        protected static double RoundToTheNearestMultipleOfFive(Double input)
        {
            Double remainder = input % 5.0;
            return (input - remainder);
        }

        /// <summary>
        /// Returns false for any side other than Left or Right, when there is no agent, when the
        /// side's last status is not Connected, or when the query throws.
        /// </summary>
        public Boolean IsInstrumentAttachedWhichGeneratesTones(Side side)
        {
            return this.IsFeatureCommandSupported(side, FeatureCommand.GenerateTone);
        }

        /// <summary>
        /// Returns as soon as the sweep thread is signalled; the arrays, or copies of them when HL
        /// levels are converted, are kept by reference, so the caller must not change them until TonesFinished.
        /// </summary>
        public void StartPlayingTones(Side side, Int32[] frequencies, Double[] levels, SweepSpeed sweepSpeed, LevelUnit levelUnit, Model model)
        {
            // The lock keeps the sequence thread from copying a half-written request.
            lock (this._dataLock)
            {
                if (levelUnit == LevelUnit.HL)
                {
                    //convert from HL to 2cc SPL.
                    frequencies = (Int32[])frequencies.Clone();
                    levels = (Double[])levels.Clone();
                    // Needs at least one frequency: an empty array throws IndexOutOfRangeException
                    // here. Example: {4000, 2000, 1000} gives true, so after the transfer both
                    // copies are reversed together and each frequency keeps its converted level.
                    Boolean descending = frequencies[0] > frequencies[frequencies.Length - 1];

                    Curve hlCurve = new Curve(frequencies, levels);
                    Curve splCurve = new Curve();
                    // Each frequency's HL value is read through the curve and converted by the
                    // model, which must be non-null whenever levelUnit is HL.
                    foreach (Int32 frequency in hlCurve)
                    {
                        splCurve.Add(frequency, model.ConvertHearingLossToTwoCCSPL(frequency, hlCurve[frequency]));
                    }
                    // Writes the converted values into the copies, so the caller's levels stay in
                    // HL.
                    splCurve.TransferValuesOut(frequencies, levels);
                    if (descending)
                    {
                        Array.Reverse(frequencies);
                        Array.Reverse(levels);
                    }
                }                
                
                this._side = side;
                this._frequencies = frequencies;
                this._levels = levels;
                this._sweepSpeed = sweepSpeed;
                this._levelUnit = levelUnit;
            }
            // Only signals the sequence thread. If a sweep is already running, the auto-reset
            // start stays set and a new sweep with the new parameters begins after the current one
            // ends; several calls during one sweep collapse into one.
            this.StartSequence();
        }

        /// <summary>
        /// Start and presents a single tone. Execute the Stop Tones method to stop the tone.
        /// </summary>
        /// <param name="side">Side to present the tone</param>
        /// <param name="frequency">Frequency of the tone</param>
        /// <param name="level">Level of the tone</param>
        /// <param name="pulse">True pulses the tone; false presents a solid tone</param>
        /// <param name="levelUnit">level unit</param>
        /// <param name="model">Model needed for conversion of the hearing loss to 2cc spl if needed</param>
        public void StartPlayingTone(Side side, Int32 frequency, Double level, Boolean pulse, LevelUnit levelUnit, Model model)
        {
            lock (this._dataLock)
            {
                // The model is used only on this path, and the level is converted before it is
                // stored.
                if (levelUnit == LevelUnit.HL)
                {
                    //convert from HL to 2cc SPL.
                    level = model.ConvertHearingLossToTwoCCSPL(frequency, level); 
                }
                
                this._side = side;
                this._frequency = frequency;
                this._level = level;
                this._levelUnit = levelUnit;
            }

            // Waits for any sweep step in progress to release the mutex, then only signals the
            // present-tone thread and returns. That thread holds the tone until a stop or quit
            // signal before sending its stop command.
            this.presentToneMutex.WaitOne();
            // If the present-tone thread is still busy with an earlier tone, this signal stays set
            // and is picked up once that tone ends.
            if (pulse)
            {
                this.PlayPulsedTone();
            }
            else
            {
                this.PlayTone();
            }
            this.presentToneMutex.ReleaseMutex();
        }

        public void StopTones()
        {
            if (this._side == Side.None)
            {
                //---- This is here to allow the test suit to pass at this time.  If there is
                //---- no audiometer enabled instrument connected play tone will fail
                //---- and the test suit will hang
                //---- remember if you do attempt to play/stop a tone on audiometer disabled
                //---- instrument (a nullable exception will throw
                return;
            }
            // During a sweep the stop goes only to the sequence thread; otherwise it goes to the
            // present-tone thread through StopTone.
            if (this._playingSequence == true)
            {
                this.StopSequence();
            }
            else 
            {
                this.StopTone();
            }
        }

        #endregion Public Methods

        #region Private Methods

        #region Tone Methods

        /// <summary>
        /// A true result needs Left or Right, an agent whose last status for that side is
        /// Connected, and a feature command agent that reports the command.
        /// </summary>
        private Boolean IsFeatureCommandSupported(Side side, FeatureCommand featureCommand)
        {
            if (side == Side.Right || side == Side.Left)
            {
                Boolean supported = false;
                if (this._communicationAgent != null)
                {
                    InstrumentConnectionStatus communicationStatus = this._communicationAgent.GetLastInstrumentConnectionStatus(side);
                    if (communicationStatus == InstrumentConnectionStatus.Connected)
                    {
                        try
                        {
                            supported = _communicationAgent.GetFeatureCommandAgent(side).IsCommandSupported(featureCommand);
                        }
                        catch (Exception e)
                        {
                            CommunicationFailureEventArgs eventArgs = 
                                new CommunicationFailureEventArgs(this._side, e);
                            this.OnCommunicationFailureOccurred(eventArgs);
                        }
                    }
                }
                return supported;
            }
            return false;
        }

        /// <summary>
        /// With no agent this reports NotConnected; otherwise it returns the agent's last status
        /// for the side in _side.
        /// </summary>
        private InstrumentConnectionStatus GetConnectedStatusOfCommunicationAgent()
        {
            InstrumentConnectionStatus connectedStatus = InstrumentConnectionStatus.NotConnected;
            if (this._communicationAgent != null)
            {
                connectedStatus = this._communicationAgent.GetLastInstrumentConnectionStatus(this._side);
            }
            return connectedStatus;
        }

        /// <summary>
        /// Marks a tone as playing, then sends the custom tone command unless Simulated is true or
        /// the status is Error, and raises ToneStarting in every case; NotConnected still sends the
        /// command. Returns the command's IAsyncResult, or null when nothing was sent or the call
        /// threw.
        /// </summary>
        private IAsyncResult StartCustomToneInFirmware(Int32 frequency, Double level, Int32 interStimulusTime, Int32 minSequenceCount, Boolean pulsed, Side side, LevelUnit levelUnit)
        {
            lock (this._presentToneLock)
            {
                IAsyncResult asyncResult = null;
                this._playingTone = true;

                SingleTonePresentationEventArgs eventArgs = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                if (this._simulated == false)
                {
                    //---- Communicate with the instrument
                    InstrumentConnectionStatus communicationStatus = this.GetConnectedStatusOfCommunicationAgent();
                    switch (communicationStatus)
                    {
                        case InstrumentConnectionStatus.Error:
                            break;
                        case InstrumentConnectionStatus.NotConnected:
                        case InstrumentConnectionStatus.Connected:
                            try
                            {
                                asyncResult = _communicationAgent.GetFeatureCommandAgent(side).BeginGenerateCustomTone(frequency, level, interStimulusTime, minSequenceCount, pulsed, null, null);
                            }
                            catch (Exception e)
                            {
                                CommunicationFailureEventArgs eventArgs2 = new CommunicationFailureEventArgs(side, e);
                                this.OnCommunicationFailureOccurred(eventArgs2);
                                // StopTones only sets events, so calling it while holding
                                // _presentToneLock does not block. The resulting stop signal ends
                                // the worker's current wait.
                                this.StopTones();
                                this._abort = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                this.OnToneStarting(eventArgs);
                return asyncResult;
            }
        }

        /// <summary>
        /// Same flow as the custom tone helper, for a polyphonic sequence. The reported frequency
        /// is the entry at ToneIndexToPlay, and the reported level is AcousticLevel.
        /// </summary>
        private IAsyncResult StartCustomToneSequenceInFirmware(CustomToneSequence customToneSequence, Side side, LevelUnit levelUnit)
        {
            lock (this._presentToneLock)
            {
                IAsyncResult asyncResult = null;
                this._playingTone = true;

                Int32 frequency = customToneSequence.SetupToneFrequencies[customToneSequence.ToneIndexToPlay];
                Double level = customToneSequence.AcousticLevel;
                SingleTonePresentationEventArgs eventArgs = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                if (this._simulated == false)
                {
                    //---- Communicate with the instrument
                    InstrumentConnectionStatus communicationStatus = this.GetConnectedStatusOfCommunicationAgent();
                    switch (communicationStatus)
                    {
                        case InstrumentConnectionStatus.Error:
                            break;
                        case InstrumentConnectionStatus.NotConnected:
                        case InstrumentConnectionStatus.Connected:
                            try
                            {
                                asyncResult = this._communicationAgent.GetFeatureCommandAgent(side).BeginGenerateCustomToneSequence(customToneSequence, null, null);
                            }
                            catch (Exception e)
                            {
                                CommunicationFailureEventArgs eventArgs2 = new CommunicationFailureEventArgs(side, e);
                                this.OnCommunicationFailureOccurred(eventArgs2);
                                this.StopTones();
                                this._abort = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                this.OnToneStarting(eventArgs);
                return asyncResult;
            }
        }

        /// <summary>
        /// Sends StopCustomTone unless Simulated is true, the status is Error, or raiseEventOnly is
        /// set. It then raises ToneFinished and clears _playingTone in every case, including a
        /// failed command.
        /// </summary>
        private void StopCustomToneInFirmware(Int32 frequency, Double level, Side side, LevelUnit levelUnit, Boolean raiseEventOnly = false)
        {
            lock (this._presentToneLock)
            {
                SingleTonePresentationEventArgs eventArgs = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                if (this._simulated == false && raiseEventOnly == false)
                {
                    //---- Communicate with the instrument
                    InstrumentConnectionStatus communicationStatus = this.GetConnectedStatusOfCommunicationAgent();
                    switch (communicationStatus)
                    {
                        case InstrumentConnectionStatus.Error:
                            break;
                        case InstrumentConnectionStatus.NotConnected:
                        case InstrumentConnectionStatus.Connected:
                            try
                            {
                                _communicationAgent.GetFeatureCommandAgent(side).StopCustomTone();
                            }
                            catch (Exception e)
                            {
                                CommunicationFailureEventArgs eventArgs2 = new CommunicationFailureEventArgs(side, e);
                                this.OnCommunicationFailureOccurred(eventArgs2);
                                this.StopTones();
                                this._abort = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                this.OnToneFinished(eventArgs);
                this._playingTone = false;
            }
        }

        /// <summary>
        /// Turns a steady tone on with GenerateTone(true, ...), following the same status,
        /// simulation and failure rules as the custom tone helpers. Used by the plain on/off sweep
        /// and by steady single tones.
        /// </summary>
        private void StartToneInFirmware(Int32 frequency, Double level, Side side, LevelUnit levelUnit)
        {
            lock (this._presentToneLock)
            {
                this._playingTone = true;

                SingleTonePresentationEventArgs eventArgs = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                if (this._simulated == false)
                {
                    //---- Communicate with the instrument
                    InstrumentConnectionStatus communicationStatus = this.GetConnectedStatusOfCommunicationAgent();
                    switch (communicationStatus)
                    {
                        case InstrumentConnectionStatus.Error:
                            break;
                        case InstrumentConnectionStatus.NotConnected:
                        case InstrumentConnectionStatus.Connected:
                            try
                            {
                                _communicationAgent.GetFeatureCommandAgent(side).GenerateTone(true, frequency, level);
                            }
                            catch (Exception e)
                            {
                                CommunicationFailureEventArgs eventArgs2 = new CommunicationFailureEventArgs(side, e);
                                this.OnCommunicationFailureOccurred(eventArgs2);
                                this.StopTones();
                                this._abort = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                this.OnToneStarting(eventArgs);
            }
        }

        /// <summary>
        /// Sends GenerateTone(false, ...) to turn the tone off, then raises ToneFinished and clears
        /// _playingTone even when the command failed.
        /// </summary>
        private void StopToneInFirmware(Int32 frequency, Double level, Side side, LevelUnit levelUnit)
        {
            lock (this._presentToneLock)
            {
                SingleTonePresentationEventArgs eventArgs = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                if (this._simulated == false)
                {
                    //---- Communicate with the instrument
                    InstrumentConnectionStatus communicationStatus = this.GetConnectedStatusOfCommunicationAgent();
                    switch (communicationStatus)
                    {
                        case InstrumentConnectionStatus.Error:
                            break;
                        case InstrumentConnectionStatus.NotConnected:
                        case InstrumentConnectionStatus.Connected:
                            try
                            {
                                this._communicationAgent.GetFeatureCommandAgent(side).GenerateTone(false, frequency, level);
                            }
                            catch (Exception e)
                            {
                                CommunicationFailureEventArgs eventArgs2 = new CommunicationFailureEventArgs(side, e);
                                this.OnCommunicationFailureOccurred(eventArgs2);
                                this.StopTones();
                                this._abort = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                this.OnToneFinished(eventArgs);
                this._playingTone = false;
            }
        }

        /// <summary>
        /// Runs on the sequence thread. Each start signal plays one whole sweep by the first path
        /// the instrument offers: polyphonic, then FW1_17 custom tones, then plain on/off tones. A
        /// quit signal ends the thread. Index 1 has no case, since a stop is acted on only inside a
        /// sweep.
        /// </summary>
        private void PlaySequenceThreadMain()
        {
            WaitHandle[] handles = new WaitHandle[] { this._sequenceControlStart, this._sequenceControlStop, this._sequenceControlThreadQuit }; Int32 index;

            while (true)
            {
                index = WaitHandle.WaitAny(handles);
                switch (index)
                {
                    case 0: //---- Start signal
                        // Any null along this chain counts as no polyphonic support.
                        if (_communicationAgent?.GetInstrument(_side)?.AudiologyInstrument?.Has(AudiologyFeature.PolyphonicToneGeneration) == true)
                        {
                            PlayPolyphonicToneSequence();
                        }
                        else if (this.IsFeatureCommandSupported(this._side, FeatureCommand.GenerateToneFW1_17))
                        {
                            this.PlaySequenceFW1_17();
                        }
                        else
                        {
                            this.PlaySequence();
                        }
                        break;
                    //---- Stop test thread flag
                    case 2:
                        return; // Exit thread;
                }
            }
        }

        private void StartSequence()
        {
            this._sequenceControlStart.Set();
        }

        /// <summary>
        /// Sets the manual-reset stop only while a sweep is running; the sweep that sees it resets
        /// it.
        /// </summary>
        private void StopSequence()
        {
            if (!_playingSequence)
                return;
            _sequenceControlStop.Set();
        }

        /// <summary>
        /// Sets up all frequencies once in a polyphonic custom tone sequence, then at each step
        /// selects one entry and its level and plays it once, waiting for the instrument. After the
        /// command completes, the step holds off for the rest of its time. A stop or quit during
        /// that hold ends the sweep once ToneFinished is raised for the step.
        /// </summary>
        private void PlayPolyphonicToneSequence()
        {
            _abort = false;
            _playingSequence = true;

            Int32 interType = 0;
            Double[] localLevels;
            Int32 localCount;
            Side localSide;
            CustomToneSequence customToneSequence;
            LevelUnit localLevelUnit;
            lock (this._dataLock)
            {
                // Built from the shared array inside the lock; the per-step code changes only
                // AcousticLevel and ToneIndexToPlay on it.
                customToneSequence = new CustomToneSequence(_frequencies)
                {
                    TimesToPlayTone = 1,
                    RepeatDelay = 0,
                    InfiniteRepeat = false,
                    WaitForAid = true,
                };
                localLevels = new Double[_levels.Length];
                _levels.CopyTo(localLevels, 0);
                localCount = _frequencies.Length;
                localSide = this._side;
                localLevelUnit = this._levelUnit;
            }
            switch (_sweepSpeed)
            {
                case SweepSpeed.Fast:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST;
                    break;
                case SweepSpeed.Medium:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM;
                    break;
                case SweepSpeed.Slow:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW;
                    break;
                default:
                    break;
            }

            // Clears any earlier stop, so that only a stop made during this sweep ends it.
            _sequenceControlStop.Reset();
            WaitHandle[] handles = new WaitHandle[] { _sequenceControlStop, _sequenceControlThreadQuit };
            Int32 handle;
            TonePresentationEventArgs eventArgs = new TonePresentationEventArgs(localSide);
            this.OnTonesStarting(eventArgs);
            // Loops over the length taken with the copies, so a new array supplied while the sweep
            // runs does not change this sweep.
            for (int i = 0; i < localCount; i++)
            {
                presentToneMutex.WaitOne();
                customToneSequence.AcousticLevel = localLevels[i];
                customToneSequence.ToneIndexToPlay = i;
                Stopwatch timer = new Stopwatch();
                // The stopwatch starts after the command is sent, so it times only the wait for
                // completion, and a stop cannot cut that wait short. With a null result
                // (simulated, Error status or a throw) the elapsed time is near 0.
                IAsyncResult asyncResult = this.StartCustomToneSequenceInFirmware(customToneSequence, localSide, localLevelUnit);
                timer.Start();
                if(asyncResult != null)
                {
                    asyncResult.AsyncWaitHandle.WaitOne();
                }
                timer.Stop();                
                var executionTimeSpan = (int)timer.ElapsedMilliseconds;

                // Example at Medium speed with 100 ms elapsed: 600 + 192 - 100 = 692 ms. For the
                // three listed speeds, an elapsed time of at most 492 ms keeps this at or above
                // 300 + 192 - 492 = 0.
                var sleepTime = interType + CONTINUOUS_TONE_PLAY - (int)executionTimeSpan;

                // Past 492 ms the step adds a quarter of the gap, and the result is floored at 0.
                // Medium with 900 ms elapsed gives 600 + 192 - 900 + 150 = 42 ms, while Fast waits
                // 0.
                if (492 - (int)executionTimeSpan < 0)//2.46x 200msec total delay
                {
                    int extraDelay = (int)(0.25 * interType);
                    if (interType == Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST)
                    {
                        //too little execution time left, no extra time
                        sleepTime = 0;
                    }
                    else
                    {
                        sleepTime = Math.Max(sleepTime + extraDelay, 0);
                    }
                }
                // WaitAny returns 0 for stop, 1 for quit, and 258 (the value of
                // WaitHandle.WaitTimeout) when the time runs out.
                handle = WaitHandle.WaitAny(handles, sleepTime, false);
                if (handle != 258)
                {//258 is time out
                    this._sequenceControlStop.Reset();
                    if (handle == 1)
                    {
                        // Quit is auto-reset and this wait consumed it, so it is set again for the
                        // thread loop to see and exit.
                        this._sequenceControlThreadQuit.Set();
                    }
                    this.StopCustomToneInFirmware(customToneSequence.SetupToneFrequencies[i], localLevels[i], localSide, localLevelUnit, true);
                    this.presentToneMutex.ReleaseMutex();
                    break;
                }
                else
                {
                    this.StopCustomToneInFirmware(customToneSequence.SetupToneFrequencies[i], localLevels[i], localSide, localLevelUnit, true);
                }
                this.presentToneMutex.ReleaseMutex();
            }

            // Runs on both the normal exit and the stopped exit, so TonesFinished follows
            // TonesStarting either way.
            this._sequenceControlStop.Reset();
            this.OnTonesFinished(eventArgs);
            this._playingSequence = false;
            this._abort = false;
        }

        //FW 1.17 sequence
        private void PlaySequenceFW1_17()
        {
            // Sends one custom tone command per frequency, passing the gap as the interstimulus
            // time, a minimum count of 0 and pulsed off. Each tone is stopped with StopCustomTone
            // after a fixed wait.
            this._abort = false;
            this._playingSequence = true;

            Int32 interType = 0;
            Int32 delay = 0;

            Int32[] localFrequencies;
            Double[] localLevels;
            Side localSide;
            SweepSpeed localSweepSpeed;
            LevelUnit localLevelUnit;
            lock (this._dataLock)
            {
                // Both arrays are copied, so a request made during this sweep applies only to the
                // next one.
                localFrequencies = new Int32[this._frequencies.Length];
                this._frequencies.CopyTo(localFrequencies, 0);
                localLevels = new Double[this._levels.Length];
                this._levels.CopyTo(localLevels, 0);
                localSide = this._side;
                localSweepSpeed = this._sweepSpeed;
                localLevelUnit = this._levelUnit;
            }
            switch (this._sweepSpeed)
            {
                case SweepSpeed.Fast:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST;
                    break;
                case SweepSpeed.Medium:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM;
                    break;
                case SweepSpeed.Slow:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW;
                    break;
                default:
                    break;
            }

            this._sequenceControlStop.Reset();
            WaitHandle[] handles = new WaitHandle[] { this._sequenceControlStop, this._sequenceControlThreadQuit };
            Int32 handle;
            TonePresentationEventArgs eventArgs = new TonePresentationEventArgs(this._side);
            this.OnTonesStarting(eventArgs);
            //wait 50msec for instrument to get ready
            delay = 50;

            for (Int32 i = 0; i < localFrequencies.Length; i++)
            {
                this.presentToneMutex.WaitOne();
                this.StartCustomToneInFirmware(localFrequencies[i], localLevels[i], interType, 0, 
                                                    false, localSide, localLevelUnit);
                // Each step waits gap + 192 + 50 ms before stopping, for example 600 + 192 + 50 =
                // 842 ms at Medium; a stop or quit cuts the wait short.
                handle = WaitHandle.WaitAny(handles, interType + Audiometer.CONTINUOUS_TONE_PLAY + delay, false);
                if (handle != 258)
                {//258 is time out
                    this._sequenceControlStop.Reset();
                    if (handle == 1)
                    {
                        this._sequenceControlThreadQuit.Set();
                    }
                    // When a failed command has set _abort, the stop command and its ToneFinished
                    // are skipped.
                    if (!this._abort)
                    {
                        this.StopCustomToneInFirmware(localFrequencies[i], localLevels[i], localSide, localLevelUnit);
                    }                    
                    this.presentToneMutex.ReleaseMutex();
                    break;
                }
                else
                {
                    this.StopCustomToneInFirmware(localFrequencies[i], localLevels[i], localSide, localLevelUnit);
                }
                this.presentToneMutex.ReleaseMutex();
            }

            this._sequenceControlStop.Reset();
            this.OnTonesFinished(eventArgs);
            this._playingSequence = false;
            this._abort = false;
        }

        /// <summary>
        /// This method uses the older style of playing tones in a sequence.
        /// </summary>
        private void PlaySequence()
        {
            // Times each step itself: the tone stays on for 192 ms minus the time the start took,
            // then off for the gap minus the time the stop took. Needs at least one frequency,
            // since the loop reads index 0 before any check.
            this._abort = false;
            this._playingSequence = true;

            Int32 interType = 0;
            Int32[] localFrequencies;
            Double[] localLevels;
            Side localSide;
            SweepSpeed localSweepSpeed;
            LevelUnit localLevelUnit;
            lock (this._dataLock)
            {
                localFrequencies = new Int32[this._frequencies.Length];
                this._frequencies.CopyTo(localFrequencies, 0);
                localLevels = new Double[this._levels.Length];
                this._levels.CopyTo(localLevels, 0);
                localSide = this._side;
                localSweepSpeed = this._sweepSpeed;
                localLevelUnit = this._levelUnit;
            }
            switch (this._sweepSpeed)
            {
                case SweepSpeed.Fast:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST;
                    break;
                case SweepSpeed.Medium:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM;
                    break;
                case SweepSpeed.Slow:
                    interType = Audiometer.CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW;
                    break;
                default:
                    break;
            }

            this._sequenceControlStop.Reset();
            WaitHandle[] handles = new WaitHandle[] { this._sequenceControlStop, this._sequenceControlThreadQuit };
            Int32 handle;
            TonePresentationEventArgs eventArgs = new TonePresentationEventArgs(this._side);
            this.OnTonesStarting(eventArgs);

            Int32 i = 0;
            do
            {
                this.presentToneMutex.WaitOne();
                Int64 start_time = DateTime.Now.Ticks;
                this.StartToneInFirmware(localFrequencies[i], localLevels[i], localSide, localLevelUnit);

                // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. Example: a
                // start taking 20 ms leaves 172 ms of on time, and at Fast a stop taking 10 ms
                // leaves a 290 ms gap.
                Int64 execTime = (DateTime.Now.Ticks - start_time) / 10000;
                Int64 sleepTime = Math.Max(Audiometer.CONTINUOUS_TONE_PLAY - execTime, 0);

                handle = WaitHandle.WaitAny(handles, (Int32)sleepTime, false);
                // A stop or quit during the on time ends the sweep here, and handle keeps 0 or 1
                // for the check after the loop.
                if (handle != 258)
                {//258 is time out
                    this._sequenceControlStop.Reset();
                    if (!this._abort)
                    {
                        this.StopToneInFirmware(localFrequencies[i], localLevels[i], localSide, localLevelUnit);
                    }
                    this.presentToneMutex.ReleaseMutex();
                    break;
                }

                start_time = DateTime.Now.Ticks;
                this.StopToneInFirmware(localFrequencies[i], localLevels[i], localSide, localLevelUnit);
                this.presentToneMutex.ReleaseMutex();

                i++;
                // After the last tone it waits 192 ms more, which a stop or quit can cut short,
                // then leaves the loop.
                if (i >= localFrequencies.Length)
                {
                    handle = WaitHandle.WaitAny(handles, 192, false);
                    break;
                }

                //...time spent between tone percentations
                execTime = (DateTime.Now.Ticks - start_time) / 10000;
                sleepTime = Math.Max(interType - execTime, 0);
                handle = WaitHandle.WaitAny(handles, (Int32)sleepTime, false);
            } while (handle == 258);
            // Covers a quit seen in any of the three waits, since each wait consumes the
            // auto-reset quit.
            if (handle == 1)
            {
                this._sequenceControlThreadQuit.Set();
            }

            this._sequenceControlStop.Reset();
            this.OnTonesFinished(eventArgs);
            this._playingSequence = false;
            this._abort = false;
        }

        private void PlayTone()
        {
            this._presentToneStart.Set();
        }

        private void PlayPulsedTone()
        {
            this._presentPulsedToneStart.Set();
        }

        /// <summary>
        /// Signals the present-tone thread only while a tone is playing and a side is set;
        /// otherwise the call does nothing.
        /// </summary>
        private void StopTone()
        {
            if (!this._playingTone)
                return;

            if(this._side != Side.None) 
            {
                this._presentToneStop.Set();
            }
        }

        #pragma warning disable 169

        /// <summary>
        /// Runs on the present-tone thread. Each start signal takes a snapshot of the single-tone
        /// request, turns the tone on and blocks until stop or quit, then turns the tone off unless
        /// a failed command set _abort. Quit ends the thread at either wait; at the second wait the
        /// tone is left as it is.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, Feature = "controlflow")]
        private void PresentToneThreadMain()
        {
            // Indices: 0 steady start, 1 pulsed start, 2 quit.
            WaitHandle[] pt_handles = new WaitHandle[] { this._presentToneStart, 
                                                         this._presentPulsedToneStart,
                                                         this._presentToneThreadQuit
            };
            // Indices: 0 stop, 1 quit; for polyphonic pulsed tones the completion handle is
            // appended as index 2.
            WaitHandle[] hnd = new WaitHandle[] { this._presentToneStop, 
                                                  this._presentToneThreadQuit
            };
            Int32 pt_index, hindx;
            Int32 frequency;
            Double level;
            Side side;
            LevelUnit levelUnit;
            // Record which command family turned the tone on, so that the matching stop is sent.
            Boolean isCTMPlaying = false;
            Boolean isPTMPlaying = false;
            // Non-null only between the first pass and the repeat pass of one pulsed polyphonic
            // tone.
            CustomToneSequence customTone = null;

            while (true)
            {
                pt_index = WaitHandle.WaitAny(pt_handles);
                switch (pt_index)
                {
                    //---- Stop test thread flag
                    case 2:
                        return; // Exit thread;
                    default:
                        break;
                }
                lock (this._dataLock)
                {
                    side = this._side;
                    frequency = this._frequency;
                    level = this._level;
                    levelUnit = this._levelUnit;
                }

                // Runs for every request; a missing agent or instrument reports no polyphonic
                // support.
                var hasCTS = _communicationAgent?.GetInstrument(side)?.AudiologyInstrument?.Has(AudiologyFeature.PolyphonicToneGeneration) == true;
                System.IAsyncResult asyncCTSresult=null;
                Boolean isCTSTimingOut = false;
                // Repeats only in the pulsed polyphonic case. When the first command completes
                // before any stop, hindx is set to WaitTimeout (258) and the tone is started again
                // in its repeating form.
                do
                {
                    switch (pt_index)
                    {
                        case 0://Present tone thread - use simple set tone settings
                            this.StartToneInFirmware(frequency, level, side, levelUnit);
                            isPTMPlaying = true;
                            break;
                        case 1://Present pulsed tone thread - use custom tone settings
                            if (hasCTS)
                            {
                                if(customTone == null)
                                {
                                    // First pass: a two-entry sequence of the same frequency, with
                                    // entry 0 played MIN_NUMBER_PULSED_TONES times and a
                                    // RepeatDelay of 0.225 between plays.
                                    customTone = new CustomToneSequence(new[] { frequency, frequency })
                                    {
                                        AcousticLevel = level,
                                        TimesToPlayTone = MIN_NUMBER_PULSED_TONES,
                                    };

                                    // Tone on
                                    customTone.ToneIndexToPlay = 0;

                                    // Space between tones
                                    customTone.RepeatDelay = 0.225;
                                    customTone.WaitForAid = true;
                                }
                                else
                                {
                                    // Repeat pass: switches to entry 1, played once per cycle,
                                    // with InfiniteRepeat set.
                                    customTone.ToneIndexToPlay = 1;
                                    customTone.TimesToPlayTone = 1;
                                    customTone.InfiniteRepeat = true;
                                }
                                asyncCTSresult = this.StartCustomToneSequenceInFirmware(customTone, side, levelUnit);
                            }
                            else
                            {
                                // Without polyphonic support the pulse pattern goes to the
                                // firmware as one custom tone command with a gap of 225 and a
                                // count of 3.
                                this.StartCustomToneInFirmware(frequency, level, PULSED_TONE_INTERSTIMULUS_TIME, MIN_NUMBER_PULSED_TONES, true, side, levelUnit);
                            }
                            isCTMPlaying = true;

                            break;
                    }

                    //.....Check and wait for the command status to come back.
                    if (hasCTS && isCTSTimingOut == false)
                    {
                        if (asyncCTSresult != null)
                        {
                            // Union of these distinct handles keeps the order of hnd and appends
                            // the completion handle at index 2, which equals pInterruptLength.
                            Int32 pInterruptLength = hnd.Length;
                            hindx = WaitHandle.WaitAny(hnd.Union(new[] { asyncCTSresult.AsyncWaitHandle }).ToArray());
                            // Completion first marks the first pass done and forces another loop
                            // pass, which then waits only on stop and quit. Stop first leads to an
                            // inner wait that lasts until the command completes or another stop or
                            // quit arrives.
                            if (hindx == pInterruptLength)
                            {
                                isCTSTimingOut = true;
                                hindx = WaitHandle.WaitTimeout;
                            }
                            else if (hindx == 0)
                            {
                                //wait for the CTS response
                                hindx = WaitHandle.WaitAny(hnd.Union(new[] { asyncCTSresult.AsyncWaitHandle }).ToArray());
                            }
                        }
                        else
                        {
                            // No async result (simulated, Error status or a throw) means that only
                            // stop or quit can end the wait.
                            hindx = WaitHandle.WaitAny(hnd);
                        }
                    }
                    else
                    {
                        // Steady and non-polyphonic tones wait with no time limit, so this never
                        // yields 258 and the loop runs once.
                        hindx = WaitHandle.WaitAny(hnd);
                    }
                } while (hindx == 258);
                // Cleared so that the next pulsed request builds a fresh first-pass sequence.
                customTone = null;
                // Any result other than quit, such as a stop or a completion after a stop, turns
                // the tone off.
                if (hindx != 1)
                {
                    if (!this._abort)
                    {
                        if (isCTMPlaying)
                        {
                            this.StopCustomToneInFirmware(frequency, level, side, levelUnit);
                        }
                        if (isPTMPlaying)
                        {
                            this.StopToneInFirmware(frequency, level, side, levelUnit);
                        }
                    }
                }
                else
                {
                    // Quit returns without a stop command, leaving the flags and _abort as they
                    // were.
                    return;
                }
                isCTMPlaying = false;
                isPTMPlaying = false;
                // Cleared here, so that one failed command affects only this tone.
                this._abort = false;
            }
        }

        #endregion Tone Methods

        #region IDisposable Members

        /// <summary>
        /// Signals quit to the sequence thread, then to the present-tone thread, sleeping 192 ms
        /// after each without joining, so the threads may still be finishing when this returns. A
        /// running sweep consumes quit, sets it again and exits through its thread loop.
        /// </summary>
        public void Dispose()
        {
            this._sequenceControlThreadQuit.Set();
            Thread.Sleep(Audiometer.CONTINUOUS_TONE_PLAY);
            this._presentToneThreadQuit.Set();
            Thread.Sleep(Audiometer.CONTINUOUS_TONE_PLAY);

            //---- Since this class can be reused we need to tell the Fitting manager to create another audiomtere
            this._sequenceControlThread = null;
            this._presentToneThread = null;
        }

        #endregion

        #endregion Private Methods
    }
}
