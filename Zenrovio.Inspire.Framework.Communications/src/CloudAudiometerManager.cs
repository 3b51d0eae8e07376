using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Audiometer Manager used primarily during Hybrid Fitting
    /// </summary>
    public class CloudAudiometerManager : IAudiometerManager, IDisposable
    {
        /// <summary>
        /// private field to hold sweeping speed
        /// </summary>
        private SweepSpeed m_sweepingSpeed;

        /// <summary>
        /// This is the MIN # of pulses for a pulsed tone.
        /// </summary>
        const int MIN_NUMBER_PULSED_TONES = 3;
        
        /// <summary>
        /// if fitting the pulsed tone, interstimulus time should be:
        /// 225 ms
        /// </summary>
        const int PULSED_TONE_INTERSTIMULUS_TIME = 225;

        /// <summary>
        /// if fitting a continuous tone, interstimulus time should be:
        /// 300 ms if fast, 600 ms if medium, 1000ms if slow
        /// </summary>
        const int CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST = 300;
        /// <summary>
        /// Interstimulus gap in ms chosen from SweepSpeed when a tone sequence is played; added to
        /// CONTINUOUS_TONE_PLAY to give the per-tone period.
        /// </summary>
        const int CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM = 600;
        const int CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW = 1000;
        /// <summary>
        /// Nominal play time of one tone in ms. Dispose also sleeps this long after signalling the
        /// sequence thread to quit.
        /// </summary>
        const int CONTINUOUS_TONE_PLAY = 192;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(CloudAudiometerManager));


        /// <summary>
        /// Sequence parameters written by StartPlayingTones on the caller's thread and read by the
        /// sequence thread when it is signalled; a second call before the thread copies them can
        /// replace them mid-read.
        /// </summary>
        private SweepSpeed _sweepSpeed;
        private LevelUnit _levelUnit;
        private Side _side;
        private int[] _frequencies;
        private double[] _levels;
        private bool _playingTone;
        private bool _playingSequence;

        /// <summary>
        /// Replaced for each tone by WaitForToneOrTimeoutForSide and completed by the server
        /// acknowledgement handler, which only matches the side named in the acknowledgement.
        /// </summary>
        private TaskCompletionSource<bool> tcsLeft;
        private TaskCompletionSource<bool> tcsRight;

        /// <summary>
        /// An acknowledgement counts only when both its frequency and its level exactly equal these
        /// values; the level is compared as a double, so it must be the same value that was sent.
        /// </summary>
        private int _frequencyBeingWaitedFor;

        private double _levelBeingWaitedFor;


        private Thread _sequenceControlThread;
        private Mutex presentToneMutex;
        private object _presentToneLock;
        private AutoResetEvent _sequenceControlStart;
        private ManualResetEvent _sequenceControlStop;
        private AutoResetEvent _sequenceControlThreadQuit;

        /// <summary>
        /// Event that is raised just before tone presentation is about to begin.
        /// </summary>
        [WeakEvent("_TonesStarting")]
        public event TonePresentationEventHandler TonesStarting
        {
            add { WeakMulticastDelegate<TonePresentationEventHandler>.Add(ref _TonesStarting, value); }
            remove { WeakMulticastDelegate<TonePresentationEventHandler>.Remove(ref _TonesStarting, value); }
        }
        private WeakMulticastDelegate<TonePresentationEventHandler> _TonesStarting;

        /// <summary>
        /// Event that is raised after tones have completed.
        /// </summary>
        [WeakEvent("_TonesFinished")]
        public event TonePresentationEventHandler TonesFinished
        {
            add { WeakMulticastDelegate<TonePresentationEventHandler>.Add(ref _TonesFinished, value); }
            remove { WeakMulticastDelegate<TonePresentationEventHandler>.Remove(ref _TonesFinished, value); }
        }
        private WeakMulticastDelegate<TonePresentationEventHandler> _TonesFinished;

        /// <summary>
        /// Event that is raised just before tone presentation is about to begin.
        /// </summary>
        [WeakEvent("_ToneStarting")]
        public event SingleTonePresentationEventHandler ToneStarting
        {
            add { WeakMulticastDelegate<SingleTonePresentationEventHandler>.Add(ref _ToneStarting, value); }
            remove { WeakMulticastDelegate<SingleTonePresentationEventHandler>.Remove(ref _ToneStarting, value); }
        }
        private WeakMulticastDelegate<SingleTonePresentationEventHandler> _ToneStarting;

        /// <summary>
        /// Event that is raised after tones have completed.
        /// </summary>
        [WeakEvent("_ToneFinished")]
        public event SingleTonePresentationEventHandler ToneFinished
        {
            add { WeakMulticastDelegate<SingleTonePresentationEventHandler>.Add(ref _ToneFinished, value); }
            remove { WeakMulticastDelegate<SingleTonePresentationEventHandler>.Remove(ref _ToneFinished, value); }
        }
        private WeakMulticastDelegate<SingleTonePresentationEventHandler> _ToneFinished;

        private CommunicationsMgr _commMgr;


        /// <summary>
        /// Initializes a new instance of the CloudAudiometerManager class.
        /// </summary>
        /// <param name="commMgr"></param>
#pragma warning disable S3010 // Static fields should not be updated in constructors
        internal CloudAudiometerManager(CommunicationsMgr commMgr)
#pragma warning restore S3010 // Static fields should not be updated in constructors
        {
            _commMgr = commMgr;


            presentToneMutex = new Mutex();
            _presentToneLock = new object();
            _sequenceControlStart = new AutoResetEvent(false);
            _sequenceControlStop = new ManualResetEvent(false);
            _sequenceControlThreadQuit = new AutoResetEvent(false);
            // One long-lived worker thread plays every sequence so that callers never block on
            // tone timing; it runs until Dispose signals _sequenceControlThreadQuit.
            _sequenceControlThread = new Thread(PlaySequenceThreadMain);
            _sequenceControlThread.Name = "audiometer_seq_control_thrd";

            _sequenceControlThread.Start();

            // Static event: the handler keeps this instance reachable until Dispose unsubscribes
            // it.
            InspireCloudServer.ToneGenerationComplete += OnToneGenerationCompleteSignalReceived;
        }

        /// <summary>
        /// Speed of sweeping tones during threshold search
        /// </summary>
        public SweepSpeed SweepSpeed
        {
            get
            {
                return m_sweepingSpeed;
            }
            set
            {
                m_sweepingSpeed = value;
            }
        }

        /// <summary>
        /// Tells us if the Instrument is attached or not
        /// </summary>
        /// <param name="side"></param>
        public bool IsInstrumentAttachedWhichGeneratesTones(Side side)
        {
            return true;
        }

        /// <summary>
        /// Determines if pulsed tone generation is supported (for the device attached on the
        /// specified side) in the context of this session.
        /// </summary>
        /// <param name="side"></param>
        public bool IsPulsedToneGenerationSupported(Side side)
        {
            return true;
        }

        /// <summary>
        /// Sets a flag indicating whether the fitting operation should occur in simulated mode or not.
        /// </summary>
        public bool Simulated
        {
            set { }
        }

        /// <summary>
        /// Acknowledgements for any other tone are ignored, so a late acknowledgement from a
        /// previous tone cannot complete the current wait. An unrecognised side string throws on
        /// the server's event thread.
        /// </summary>
        private void OnToneGenerationCompleteSignalReceived(object sender, ToneWithFrequencyAndLevelEventArgs e)
        {
            if (e.Frequency == _frequencyBeingWaitedFor && e.AcousticLevel == _levelBeingWaitedFor)
            {
                if (e.Side.Equals("Left", StringComparison.InvariantCultureIgnoreCase))
                {
                    tcsLeft?.TrySetResult(true);
                }
                else if (e.Side.Equals("Right", StringComparison.InvariantCultureIgnoreCase))
                {
                    tcsRight?.TrySetResult(true);
                }
                else
                {
                    throw new InvalidOperationException("We somehow received a side other than Left or Right");
                }
            }
        }

        /// <summary>
        /// StartPlayingTone
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="simulated"></param>
        /// <param name="side"></param>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        /// <param name="pulse"></param>
        /// <param name="levelUnit"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public bool StartPlayingTone(IAudiologyInstrument ai, bool simulated, Side side, int frequency, double level, bool pulse, LevelUnit levelUnit)
        {
            if (side == Side.Binaural)
            {
                throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");
            }

            // The remote device is driven in 2cc SPL, so HL input is converted first; the start
            // event then reports the converted level with the original unit.
            if (levelUnit == LevelUnit.HL)
            {
                level = ai.Model.ConvertHearingLossToTwoCCSPL(frequency, level);
            }

            _playingTone = true;

            if (pulse)
            {
                // Pulsed tones are sent as a sequence with a 225 ms gap. Only this branch raises
                // ToneStarting; a continuous tone raises no start event.
                InspireCloudServer.OnGenerateToneSequenceRequested(side.ToString(), frequency, level, 0.0, PULSED_TONE_INTERSTIMULUS_TIME, 2);
                SingleTonePresentationEventArgs e = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);

                OnToneStarting(this, e);
            }
            else
            {
                InspireCloudServer.OnGenerateContinuousToneRequested(side.ToString(), frequency, level);
            }

            return true;
        }

        /// <summary>
        /// PlaySequenceThreadMain
        /// </summary>
        private void PlaySequenceThreadMain()
        {
            // The index returned by WaitAny matches this order: 0 starts a sequence, 2 quits.
            // Index 1 (stop) is ignored here because stop is a manual-reset event that stays set
            // until it is reset, and it only has a meaning while a sequence is playing.
            WaitHandle[] handles = { _sequenceControlStart, _sequenceControlStop, _sequenceControlThreadQuit };

            while (true)
            {
                // Blocks until a start, stop or quit signal arrives; sequences therefore play one
                // at a time on this thread.
                int whichEvent = WaitHandle.WaitAny(handles);
                switch (whichEvent)
                {
                    case 0:
                        PlayPolyphonicToneSequence();
                        break;
                    case 2:
                        return;
                }
            }
        }

        /// <summary>
        /// StartSequence
        /// </summary>
        private void StartSequence()
        {
            // Auto-reset event: several calls made before the thread wakes collapse into one
            // sequence that uses the latest parameters.
            _sequenceControlStart.Set();
        }

        

        /// <summary>
        /// StartPlayingTone
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="simulated"></param>
        /// <param name="side"></param>
        /// <param name="frequencies"></param>
        /// <param name="levels"></param>
        /// <param name="levelUnit"></param>
        /// <param name="sweepSpeed"></param>
        /// <returns></returns>
        public bool StartPlayingTones(IAudiologyInstrument ai, bool simulated, Side side, int[] frequencies, double[] levels, SweepSpeed sweepSpeed, LevelUnit levelUnit)
        {
            if (side == Side.Binaural)
            {
                throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");
            }

            // Assumes a non-empty, monotonically ordered frequency array; an empty array throws
            // here. The Curve round trip returns the values in sorted order, so a descending
            // request is reversed back, e.g. 4000,2000,1000 comes out of the curve as
            // 1000,2000,4000 and is reversed again.
            if (levelUnit == LevelUnit.HL)
            {
                //Determine if the frequencies are ascending or descending
                bool reversed = frequencies[0] > frequencies[frequencies.Length - 1];

                //Place the arrays into a curve so that they can be sorted together
                //Need to sort because when when they are converted to 2ccspl they are changed
                Curve c = new Curve(frequencies, levels);
                Curve _2ccspl = new Curve();
                foreach (int freq in c)
                {
                    _2ccspl.Add(freq, ai.Model.ConvertHearingLossToTwoCCSPL(freq, c[freq]));
                }
                // Writes into the caller's arrays, so the caller sees converted 2cc SPL levels
                // afterwards.
                _2ccspl.TransferValuesOut(frequencies, levels);
                if (reversed)
                {
                    Array.Reverse(frequencies);
                    Array.Reverse(levels);
                }
            }

            _side = side;
            _frequencies = frequencies;
            _levels = levels;
            _sweepSpeed = sweepSpeed;
            _levelUnit = levelUnit;

            StartSequence();

            return true;
        }

        /// <summary>
        /// PlayPolyphonicToneSequence
        /// </summary>
        private void PlayPolyphonicToneSequence()
        {
            _playingSequence = true;

            // Stays 0 when the sweep speed is none of the three listed, so only the tone play time
            // remains as the gap.
            int interstimulusTime=0;

            int[] frequencies = _frequencies;
            double[] levels = _levels;
            CustomToneSequence custTonSequence = new CustomToneSequence(frequencies);
            custTonSequence.TimesToPlayTone = 1;
            // The levels are copied so that a later StartPlayingTones call cannot change levels
            // part way through this sequence; the frequency array is taken once at the start.
            custTonSequence.RepeatDelay = 0.0; double[] levels1 = new double[levels.Length];
            custTonSequence.InfiniteRepeat = false;
            custTonSequence.WaitForAid = true;

            levels.CopyTo(levels1, 0);

            Side side = _side;
            LevelUnit levelUnit = _levelUnit;
            SweepSpeed sweepSpeed = _sweepSpeed;

            switch(sweepSpeed){
                case SweepSpeed.Fast:
                    interstimulusTime = CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST;
                    break;
                case SweepSpeed.Medium:
                    interstimulusTime = CONTINUOUS_TONE_INTERSTIMULUS_TIME_MEDIUM;
                    break;
                case SweepSpeed.Slow:
                    interstimulusTime = CONTINUOUS_TONE_INTERSTIMULUS_TIME_SLOW;
                    break;
            }


            // Clears any stop request left from before this sequence so that it does not end the
            // sequence at once.
            _sequenceControlStop.Reset();

            WaitHandle[] handles =
            {
                _sequenceControlStop,
                _sequenceControlThreadQuit
            };

            TonePresentationEventArgs tonePresentationEvent = new TonePresentationEventArgs(side);
            OnTonesStarting(this, tonePresentationEvent);

            for (int i = 0; i < frequencies.Length; ++i)
            {
                custTonSequence.AcousticLevel = levels1[i];
                custTonSequence.ToneIndexToPlay = i;

                Stopwatch stopwatch = new Stopwatch();

                StartCustomToneSequenceInCloudDevice(custTonSequence, side, levelUnit);
                stopwatch.Start();
                // Blocks for up to 4 s waiting for the device acknowledgement; the time spent
                // waiting is subtracted from the tone's period below.
                WaitForToneOrTimeoutForSide(_side, frequencies[i], custTonSequence.AcousticLevel);
                stopwatch.Stop();
                _logger.Info(FormattableString.Invariant($"Time Elapsed while waiting for tone to play: {stopwatch.ElapsedMilliseconds} ms"));
                int timePassedMs = (int)stopwatch.ElapsedMilliseconds;
                // With a medium speed and a 150 ms acknowledgement: 600 + 192 - 150 = 642 ms left
                // to wait.
                int timeToWait = interstimulusTime + CONTINUOUS_TONE_PLAY - timePassedMs;
                // Applies when the acknowledgement took longer than the fast period (492 ms). Fast
                // then waits 0; slower speeds add a 25% tolerance, e.g. slow with 1500 ms elapsed
                // gives 1192 - 1500 + 250 = -58, clamped to 0. A negative timeout would mean an
                // infinite wait in WaitAny.
                if (CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST + CONTINUOUS_TONE_PLAY - timePassedMs < 0)
                {
                    int responseTolerance = (int)(0.25 * interstimulusTime);
                    if (interstimulusTime == CONTINUOUS_TONE_INTERSTIMULUS_TIME_FAST)
                    {
                        timeToWait = 0;
                    }
                    else
                    {
                        timeToWait = Math.Max(timeToWait + responseTolerance, 0);
                    }
                }

                // The wait is cut short by a stop or quit signal; either one ends the sequence
                // after the current tone's finish event.
                int whichEvent = WaitHandle.WaitAny(handles, timeToWait);

                if (whichEvent != 258) //258 is the return value when the wait timed out
                {
                    // Stop is a manual-reset event and has to be cleared here, or the next tone's
                    // wait and the next sequence would end at once.
                    _sequenceControlStop.Reset();

                    if (whichEvent == 1)
                    {
                        // Quit is an auto-reset event consumed by this wait; set it again for the outer loop.
                        _sequenceControlThreadQuit.Set();
                    }

                    RaiseToneFinished(custTonSequence.SetupToneFrequencies[i], levels1[i], side, levelUnit);

                    break;
                }
                RaiseToneFinished(custTonSequence.SetupToneFrequencies[i], levels1[i], side, levelUnit);
            }

            _sequenceControlStop.Reset();


            // TonesFinished is always raised, whether the sequence ran to the end or was stopped.
            OnTonesFinished(this, tonePresentationEvent);

            _playingSequence = false;
        }

        private void WaitForToneOrTimeoutForSide(Side side, int currentFrequency, double acousticLevel)
        {
            const int timeBetweenResponses = 4000;
            _frequencyBeingWaitedFor = currentFrequency;
            _levelBeingWaitedFor = acousticLevel;
            // Uses the field _side rather than the parameter; both hold the same value during a
            // sequence. A side that is neither Left nor Right returns without waiting.
            if (_side == Side.Left)
            {
                tcsLeft = new TaskCompletionSource<bool>();
                WaitForToneOrTimeout(tcsLeft.Task, timeBetweenResponses, currentFrequency, acousticLevel);
            }

            if (_side == Side.Right)
            {
                tcsRight = new TaskCompletionSource<bool>();
                WaitForToneOrTimeout(tcsRight.Task, timeBetweenResponses, currentFrequency, acousticLevel);
            }
        }

        private void WaitForToneOrTimeout(Task waitingTask, int timeoutInMilliseconds, int currentFrequency, double acousticLevel)
        {
            // Waits for the acknowledgement or the timeout, whichever comes first. A timeout is
            // only logged and playback continues.
            Task.WhenAny(waitingTask,
                Task.Delay(timeoutInMilliseconds)).Wait();
            if (waitingTask.IsCompleted)
            {
                _logger.Info(FormattableString.Invariant($"Succesfully played tone at {currentFrequency} Hz, {acousticLevel} db."));
            }
            else
            {
                _logger.Info(FormattableString.Invariant($"Did not receive an acknowledgement that tone {currentFrequency} Hz, {acousticLevel} db has played."));
            }
        }

        private void RaiseToneFinished(int frequency, double level, Side side, LevelUnit levelUnit)
        {
            //The lock prevents conflicts during the switch between sequences.  It needs to be wrapped around
            //both _ToneFinished and _ToneStarting because this is when we can determine if the next tone is actually
            //in the same sequence or not.
            lock (_presentToneLock)
            {
                SingleTonePresentationEventArgs e = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                OnToneFinished(this, e);
                _playingTone = false;
            }
        }

        private void StartCustomToneSequenceInCloudDevice(CustomToneSequence customToneSequence, Side side, LevelUnit levelUnit)
        {
            //The lock prevents conflicts during the switch between sequences.  It needs to be wrapped around
            //both _ToneFinished and _ToneStarting because this is when we can determine if the next tone is actually
            //in the same sequence or not.
            lock (_presentToneLock)
            {
                _playingTone = true;

                int frequency = customToneSequence.SetupToneFrequencies[customToneSequence.ToneIndexToPlay];
                double level = customToneSequence.AcousticLevel;

                SingleTonePresentationEventArgs e = new SingleTonePresentationEventArgs(side, frequency, level, levelUnit);
                // Asks the device to acknowledge this tone; the acknowledgement is matched against
                // the same frequency and level used in the wait that follows.
                InspireCloudServer.OnGenerateIndivudualToneWithResponseRequested(side.ToString(), customToneSequence.SetupToneFrequencies[customToneSequence.ToneIndexToPlay], customToneSequence.AcousticLevel);

                OnToneStarting(this, e);
            }
        }

        /// <summary>
        /// StopPlayingTone
        /// </summary>
        /// <param name="side"></param>
        public void StopTones(Side side)
        {
            //let's not do anything if None is requested
            if (side == Side.None)
            {
                return;
            }

            if (side == Side.Binaural)
            {
                throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");
            }

            // A running sequence is stopped through its thread, which raises the finish events
            // itself; only a single tone is stopped directly, with a finish event that carries no
            // frequency or level.
            if (_playingSequence)
            {
                _sequenceControlStop.Set();
            }
            else if (_playingTone)
            {
                InspireCloudServer.OnStopToneRequested(side.ToString());
                _playingTone = false;
                OnToneFinished(this, new SingleTonePresentationEventArgs(side, 0, 0.0, LevelUnit.SPL));
            }
        }


        private void OnToneStarting(object sender, SingleTonePresentationEventArgs e)
        {
            IBeginInvoke beginInvoke = _commMgr.BeginInvoke;
            // Handlers must run on the BeginInvoke target thread, so a call from any other thread
            // is re-posted and the handlers run later, not inline.
            if (beginInvoke.InvokeRequired)
            {
                //INSP-18132 Use BeingInvoke to have this raised on the eventBroker.
                //This use to be raised on the CommMgr Thread.
                beginInvoke.BeginInvoke(new Action<object, SingleTonePresentationEventArgs>(OnToneStarting), sender, e);
            }
            else
            {
                if (_ToneStarting != null)
                {
                    _ToneStarting.Invoke(this, e);
                }
            }
        }

        private void OnToneFinished(object sender, SingleTonePresentationEventArgs e)
        {
            IBeginInvoke beginInvoke = _commMgr.BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                //INSP-18132 Use BeingInvoke to have this raised on the eventBroker.
                //This use to be raised on the CommMgr Thread.
                beginInvoke.BeginInvoke(new Action<object, SingleTonePresentationEventArgs>(OnToneFinished), sender, e);
            }
            else
            {
                if (_ToneFinished != null)
                {
                    _ToneFinished.Invoke(this, e);
                }
            }
        }

        private void OnTonesStarting(object sender, TonePresentationEventArgs e)
        {
            IBeginInvoke beginInvoke = _commMgr.BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                //INSP-18132 Use BeingInvoke to have this raised on the eventBroker.
                //This use to be raised on the CommMgr Thread.
                beginInvoke.BeginInvoke(new Action<object, TonePresentationEventArgs>(OnTonesStarting), sender, e);
            }
            else
            {
                if (_TonesStarting != null)
                {
                    _TonesStarting.Invoke(this, e);
                }
            }
        }

        private void OnTonesFinished(object sender, TonePresentationEventArgs e)
        {
            IBeginInvoke beginInvoke = _commMgr.BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                //INSP-18132 Use BeingInvoke to have this raised on the eventBroker.
                //This use to be raised on the CommMgr Thread.
                beginInvoke.BeginInvoke(new Action<object, TonePresentationEventArgs>(OnTonesFinished), sender, e);
            }
            else
            {
                if (_TonesFinished != null)
                {
                    _TonesFinished.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// Notifies the manager that the caller is done with it.
        /// </summary>
        public void Dispose()
        {
            InspireCloudServer.ToneGenerationComplete -= OnToneGenerationCompleteSignalReceived;
            // Ends the sequence loop and any wait between tones; the sleep gives the thread time
            // to exit, without joining it. A wait for an acknowledgement of up to 4 s can outlast
            // the sleep.
            _sequenceControlThreadQuit.Set();
            Thread.Sleep(CONTINUOUS_TONE_PLAY);
        }

        private void OnCommunicationFailureOccurred(object sender, CommunicationFailureEventArgs e)
        {
            IBeginInvoke beginInvoke = _commMgr.BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                //INSP-18132 Use BeingInvoke to have this raised on the eventBroker.
                //This use to be raised on the CommMgr Thread.
                beginInvoke.BeginInvoke(new Action<object, CommunicationFailureEventArgs>(OnCommunicationFailureOccurred), sender, e);
            }
            else
            {
                _commMgr.HandleExceptionIfNeeded(e.Side, e.CommunicationException);
            }
        }

        /// <summary>
        /// This doesn't support asynchronous discovery
        /// </summary>
        /// <returns></returns>
        public bool IsSynchronousCloudFitting()
        {
            return true;
        }
    }

}
