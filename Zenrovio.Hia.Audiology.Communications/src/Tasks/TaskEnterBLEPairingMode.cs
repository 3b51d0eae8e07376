using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Puts the device into Pairing Mode. Device will stop pairing when 1) Duration expires, 2) User taps "Stop", 3) Device changes Modes.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    internal class TaskEnterBLEPairingMode : CommunicationAgent.Task
    {
        private int _duration;
        private object _lock = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Left, Right, or Both Audiology side</param>
        /// <param name="duration">The length of the pairing window, in seconds.</param>
        public TaskEnterBLEPairingMode(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                                    Side side, int duration)
            : base(userCallback, stateObject, commAgent, side)
        {
            _duration = duration;
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        public override void ExecuteBodyOnCommThread()
        {
            lock (_lock)
            {
                if (Side == Side.Binaural)
                {
                    throw new ArgumentException("Invalid side argument for TaskEnterBLEPairingMode.");
                }

                ProgrammerHandleInfo programmerHandle = ProgrammerHandleParser.ParseHandle(CommunicationAgent.ProgrammerHandle, false);
                // Check that we are using A1P
                if (programmerHandle?.ProgrammerType == ProgrammerType.ZenvaTec)
                {
                    throw new InvalidOperationException("Cannot enter BLE pairing mode with A1P.");
                }

				var instrument = CommunicationAgent._instruments[Side];
				var handle = instrument.HiaAudiologyInstrumentHandle;
				var service = CommunicationAgent.GetInitializedProgrammingService();

				service.EnterBLEPairingMode(handle, _duration);
            }
        }
    }
}
