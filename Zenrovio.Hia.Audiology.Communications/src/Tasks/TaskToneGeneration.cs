using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// A task to generate tones
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskToneGeneration : CommunicationAgent.Task
    {
        /// <summary>
        /// Filled in by PreProcessOnMainThread and only when _turnOn is true. For a turn-off
        /// request it stays null and no write is sent.
        /// </summary>
        private bool _turnOn;
        private int _frequency;
        private double _level;
        private IInstrumentWriteTransaction _writeTransaction;

        #region Constructor
        /// <summary>
        /// Create a Tone Generation Task
        /// </summary>
        /// <param name="userCallback">The user callback</param>
        /// <param name="stateObject">The user state object</param>
        /// <param name="commAgent">The CommunicationAgent</param>
        /// <param name="side">The side to generate the tone for</param>
        /// <param name="turnOn">Turn the tone on</param>
        /// <param name="frequency">The frequency to generate the tone at in Hertz</param>
        /// <param name="level">The level to generate the tone at in dB</param>
        public TaskToneGeneration(AsyncCallback userCallback, object stateObject,
                CommunicationAgent commAgent, Side side, bool turnOn, int frequency, double level)
            : base(userCallback, stateObject, commAgent, side)
        {
            // High priority makes the tone request compete ahead of normal-priority tasks in the
            // agent's queue.
            this.Priority = TaskPriority.High;
            _turnOn = turnOn;
            _frequency = frequency;
            _level = level;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Determines if this is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether or not this task should be aborted if it turns out to be a write task and the write fails.
        /// Tone generation code may write to ram, but if it fails, the actual path may still remain unchanged.  Therefore, we don't
        /// need to abort if the write fails, we can continue on to generating the tone with the aid that wasn't able to write successfully.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs on the main thread before the body. The left instrument is used when present,
        /// otherwise the right. Frequency and level are set first, so the captured volatile write
        /// of the algorithm control area carries them.
        /// </summary>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
        {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);
            Instrument audiologyInstrument = leftInstrument != null ? leftInstrument : rightInstrument;

            // Prepare the write transaction required to set up the tone generation
            if (this._turnOn)
            {
                // Tone Generation is controlled by low level AFI parameters that cannot be set via Frequency Response AFI functions.
                // We must create a transaction by directly setting the low level AFI parameters and use WriteTransaction to send the transaction.
                // 
                // The names of these parameters differ across firmware versions, so the FirmwareDefinitionSupport class
                // handles them instead of the communications agent and service layer code.
                audiologyInstrument.FirmwareDefinitionSupport.SetFrequencyAndLevel(this._frequency, this._level);
                WriteTransactionInstructions writeInstr = new WriteTransactionInstructions(this.Side,
                    InstrumentContentTypes.AlgorithmControlArea_A, InstrumentWriteOptions.Volatile);
                _writeTransaction = audiologyInstrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                                        audiologyInstrument.HiaAudiologyInstrumentHandle, writeInstr);
            }
        }

        /// <summary>
        /// Execute the body of this task on the communications thread
        /// </summary>
        /// <param name="programmingService">The programming service</param>
        /// <param name="rightInstrumentHandle">Handle to the Right instrument</param>
        /// <param name="leftInstrumentHandle">Handle to the Left instrument</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Uses the same left-then-right choice as the pre-processing step, so the captured
            // transaction goes to the instrument it was built from.
            IAudiologyInstrumentHandle hiaAudiologyInstrument = leftInstrumentHandle != null ? leftInstrumentHandle : rightInstrumentHandle;

            if (this._turnOn)
            {
                // Write the values to the algorithm that will be necessary for the Tone generation
                if (_writeTransaction != null && hiaAudiologyInstrument != null)
                {
                    // Skipped when no transaction was captured or no handle is given. The tone is
                    // still switched below, which fits AbortOnWriteFailure being false.
                    programmingService.WriteTransaction(hiaAudiologyInstrument, _writeTransaction);
                }
            }
                       
            // Actually turn the tone generation on or off
            programmingService.GenerateTone(hiaAudiologyInstrument, _turnOn, null);

        } // protected override void ExecuteBodyOnCommThread()
    }
}
