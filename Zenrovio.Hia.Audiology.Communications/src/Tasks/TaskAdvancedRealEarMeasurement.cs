namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Performs remote Advanced REM + REAR operation asynchronously.
    /// </summary>
    internal class TaskAdvancedRealEarMeasurement : CommunicationAgent.Task
    {
        /// <summary>
        /// Set when a cancel arrives before the orchestrator exists; the comm thread checks it
        /// under the same lock before starting.
        /// </summary>
        private bool _remCancelRequest = false;

        private bool _softLevelEnable;
        private bool _averageLevelEnable;
        private bool _loudLevelEnable;
        private double _softLevel;
        private double _averageLevel;

        /// <summary>
        /// Null until ExecuteBodyOnCommThread returns; PostProcessOnMainThread dereferences it
        /// without a null check.
        /// </summary>
        private GenericPair<AudiologyException> _exceptions;

        private AREInputStimulusCurveTrackers _leftTrackers = new AREInputStimulusCurveTrackers();
        private AREInputStimulusCurveTrackers _rightTrackers = new AREInputStimulusCurveTrackers();

        /// <summary>
        /// Constructs a "Remote Advanced REM + REAR" task.
        /// </summary>
        /// <param name="userCallback">The callback to be invoked when the task finishes execution.</param>
        /// <param name="stateObject">The state of the Scenario at the time of execution.</param>
        /// <param name="commAgent">The communication agent that will establish communication with the device.</param>
        /// <param name="side">The side to operate on.  Left, right, or both.</param>
        public TaskAdvancedRealEarMeasurement(
            AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent,
            Side side,
            bool softLevelEnable,
            bool averageLevelEnable,
            bool loudLevelEnable,
            double softLevel,
            double averageLevel)
            : base(userCallback, stateObject, commAgent, side)
        {
            _softLevelEnable = softLevelEnable;
            _averageLevelEnable = averageLevelEnable;
            _loudLevelEnable = loudLevelEnable;
            _softLevel = softLevel;
            _averageLevel = averageLevel;
        }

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
        /// Cancels the currently running Advanced REM
        /// </summary>
        public void AdvancedRealEarMeasurementCancel()
        {
            // Fetched before taking the lock, because obtaining the service may block while the
            // comm thread holds it.
            IProgrammingService progammingService = CommunicationAgent
                                                        .GetInitializedProgrammingService(); // will wait until comm is available to cancel the foreground programming service.
            // Shares its lock with the start-up block in ExecuteBodyOnCommThread, so a cancel
            // lands either before the orchestrator is created, through the flag, or after it is
            // created, through CancelREMOrchestrator, and is never lost between the two.
            lock (this)
            {
                if (progammingService.ValidREMOrchestrator())
                {
                    progammingService.CancelREMOrchestrator(); // the programming service associated with this task is active, cancel REM.
                }
                else
                {
                    _remCancelRequest = true; // the programming service is not active, flag that a cancel has been requested.
                }
            }
        }

        /// <summary>
        /// Pre-process method that is called on the main application thread.
        /// Populates member trackers with data from the firmware definitions through the FirmwareDefinitionSupport class.
        /// </summary>
        /// <param name="rightInstrument">Instrument on the right side.</param>
        /// <param name="leftInstrument">Instrument on the left side.</param>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);

            if (leftInstrument != null)
            {
                leftInstrument.FirmwareDefinitionSupport.PopulateAdvancedREMDataManager(_leftTrackers);
            }

            if (rightInstrument != null)
            {
                rightInstrument.FirmwareDefinitionSupport.PopulateAdvancedREMDataManager(_rightTrackers);
            }
        }

        /// <summary>
        /// Body method called on the communications thread which starts the REM + REAR operation.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            IAudiologyInstrumentHandle leftInstrumentHandle = null;
            IAudiologyInstrumentHandle rightInstrumentHandle = null;
            IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();

            // Creating the orchestrator inside the lock is what makes a cancel arriving at the
            // same moment see a valid orchestrator.
            lock (this)
            {
                // If the advanced REM has already been canceled, throw the REMCancelException.
                if (_remCancelRequest == true)
                {
                    throw new REMCancelException("Advanced REM process cancelled before starting execution.", null);
                }

                // get HiaAudiologyInstrumentHandles.
                if (Side == Side.Binaural || Side == Side.Left)
                {
                    leftInstrumentHandle = CommunicationAgent._instruments[Side.Left].HiaAudiologyInstrumentHandle;
                }

                if (Side == Side.Binaural || Side == Side.Right)
                {
                    rightInstrumentHandle = CommunicationAgent._instruments[Side.Right].HiaAudiologyInstrumentHandle;
                }

                // create REM Orchestrator
                if (leftInstrumentHandle != null)
                {
                    programmingService.CreateREMOrchestrator(leftInstrumentHandle);
                }
                else if (rightInstrumentHandle != null)
                {
                    programmingService.CreateREMOrchestrator(rightInstrumentHandle);
                }
                else
                {
                    throw new ArgumentException("Invalid side argument for TaskAdvancedRealEarMeasurement.");
                }
            }

            // Runs outside the lock so that a cancel can reach CancelREMOrchestrator while the
            // measurement is in progress; the loud level has no setting in this task and is always
            // the fixed input of 80.
            _exceptions = programmingService.RunAdvancedRealEarMeasurementOperation(
                Side,
                leftInstrumentHandle,
                rightInstrumentHandle, 
                _softLevelEnable,
                _averageLevelEnable,
                _loudLevelEnable,
                _softLevel,
                _averageLevel,
                80.0
                );
        }

        /// <summary>
        /// Post-process method that is called on the main application thread.Conditionally applies Advanced REM tracker data and records exceptions.
        /// </summary>
        /// <param name="rightInstrument">Instrument on the right side.</param>
        /// <param name="leftInstrument">Instrument on the left side.</param>
        internal override void PostProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            base.PostProcessOnMainThread(rightInstrument, leftInstrument);
            // Tracker data is applied before the quality checks below and is applied even when the
            // measurement failed.
            if (leftInstrument != null)
            {
                leftInstrument.FirmwareDefinitionSupport.TrackAdvancedREMInputStimulus(_leftTrackers);
            }

            if (rightInstrument != null)
            {
                rightInstrument.FirmwareDefinitionSupport.TrackAdvancedREMInputStimulus(_rightTrackers);
            }

            AudiologyException rightException = _exceptions.GetValue(Side.Right);
            AudiologyException leftException = _exceptions.GetValue(Side.Left);

            // A quality check runs only on a side that raised no exception, so any original error
            // keeps priority over a quality failure.
            if (leftException == null && leftInstrument != null)
            {
                if (leftInstrument.FirmwareDefinitionSupport.TestAdvancedREMResponseQuality(_softLevelEnable, _averageLevelEnable, _loudLevelEnable) == false)
                {
                    leftException = new REMResponseQualityException(Side.Left, null);
                }
            }

            if (rightException == null && rightInstrument != null)
            {
                if (rightInstrument.FirmwareDefinitionSupport.TestAdvancedREMResponseQuality(_softLevelEnable, _averageLevelEnable, _loudLevelEnable) == false)
                {
                    rightException = new REMResponseQualityException(Side.Right, null);
                }
            }

            // Both sides are reported together in one exception; either side may be null inside
            // it.
            if (leftException != null || rightException != null)
            {
                DualRealEarMeasurementException dualException =
                    new DualRealEarMeasurementException(
                        "Advanced Real Ear Measurement failed on one or both sides",
                        leftException,
                        rightException);
                throw dualException; // Throw the exception the the calling thread.
            }
        }
    }
}
