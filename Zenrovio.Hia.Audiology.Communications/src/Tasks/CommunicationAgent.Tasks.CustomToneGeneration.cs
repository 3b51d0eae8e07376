using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    [Obfuscation(Exclude = true)]
    public class TaskCustomToneSequenceGeneration : CommunicationAgent.Task {
        private readonly CustomToneSequence _customTones;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="customTones">The custom Tone Identifier</param>
       
        public TaskCustomToneSequenceGeneration(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side, CustomToneSequence customTones)
            : base(userCallback, stateObject, commAgent, side) {
            // High priority so tones are played ahead of queued normal tasks.
            Priority = TaskPriority.High;
            _customTones = customTones;
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }


        /// <summary>
        ///     Generates the custom tone sequence on the left instrument, or on the right instrument if there
        ///     is no left one.
        /// </summary>
        /// <param name="programmingService">the programming service to use</param>
        /// <param name="rightInstrumentHandle">a right instrument handle</param>
        /// <param name="leftInstrumentHandle">a left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            // The tone is played on one instrument only: the left when present, else the right.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            programmingService.GenerateCustomToneSequence(instrumentHandle, _customTones);
        }
    }

    [Obfuscation(Exclude = true)]
    public class TaskCustomToneGeneration : CommunicationAgent.Task {
        private double _toneDuration;
        private double _rampDuration;
        private int _frequency;
        private double _level;
        private double _interStimulusTime;
        private int _minSeqCount;
        private bool _pulsed;
        /// <summary>
        /// False only for the constructor without durations; it chooses which GenerateCustomTone
        /// overload runs.
        /// </summary>
        private bool useDurations = true;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="toneDuration"> </param>
        /// <param name="rampDuration"> </param>
        /// <param name="frequency">Frequency</param>
        /// <param name="level">Level Value</param>
        /// <param name="interStimulusTime">The ISI value</param>
        /// <param name="minSeqCount">Number of modulation cycles</param>
        /// <param name="pulsed">Yes for pulsed</param>
        [System.Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        public TaskCustomToneGeneration(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side, double toneDuration, double rampDuration, int frequency, 
            double level, double interStimulusTime, int minSeqCount, bool pulsed)
            : base(userCallback, stateObject, commAgent, side) {
            Priority = TaskPriority.High;
            _toneDuration = toneDuration;
            _rampDuration = rampDuration;
            _frequency = frequency;
            _level = level;
            _interStimulusTime = interStimulusTime;
            _minSeqCount = minSeqCount;
            _pulsed = pulsed;
        }

        /// <summary>
        ///   Constructor excluding durations, which are deprecated.
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        /// <param name="frequency">Frequency</param>
        /// <param name="level">Level Value</param>
        /// <param name="interStimulusTime">The ISI value</param>
        /// <param name="minSeqCount">Number of modulation cycles</param>
        /// <param name="pulsed">Yes for pulsed</param>
        public TaskCustomToneGeneration(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side, int frequency,
            double level, double interStimulusTime, int minSeqCount, bool pulsed)
            : base(userCallback, stateObject, commAgent, side) {
            // Durations are left at zero here; they are never sent because useDurations is false.
            Priority = TaskPriority.High;
            useDurations = false;
            _frequency = frequency;
            _level = level;
            _interStimulusTime = interStimulusTime;
            _minSeqCount = minSeqCount;
            _pulsed = pulsed;
        }
        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        /// <summary>
        ///     Generates the custom tone on the left instrument, or on the right instrument if there
        ///     is no left one.
        /// </summary>
        /// <param name="programmingService">the programming service to use</param>
        /// <param name="rightInstrumentHandle">a right instrument handle</param>
        /// <param name="leftInstrumentHandle">a left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            // Either handle may be null; with both null a null handle is passed on.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            if (useDurations) {
                programmingService.GenerateCustomTone(instrumentHandle, _toneDuration, _rampDuration, _frequency, _level,
                    _interStimulusTime, _minSeqCount, _pulsed);
            } else {
                programmingService.GenerateCustomTone(instrumentHandle, _frequency, _level,
                    _interStimulusTime, _minSeqCount, _pulsed);
            }
        }
    }
}
