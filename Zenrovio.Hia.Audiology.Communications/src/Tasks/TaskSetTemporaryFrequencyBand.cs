using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Set temporary frequency band blocking the setting of actual values.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    public class TaskSetTemporaryFrequencyBand : CommunicationAgent.Task
    {
        byte _temporaryFrequencyBand;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TaskSetTemporaryFrequencyBand(AsyncCallback userCallback, Object stateObject,
            CommunicationAgent commAgent, byte frequencyBand)
            : base(userCallback, stateObject, commAgent)
        {
            _temporaryFrequencyBand = frequencyBand;
        }

        /// <summary>
        /// Indicate Read/Write transaction
        /// </summary>
        public override bool IsWriteTask => false;

        /// <summary>
        /// Continue with task if write fails
        /// </summary>
        public override bool AbortOnWriteFailure => false;

        /// <summary>
        /// Executes the body on the comm thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                        IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            programmingService.SetTemporaryFrequencyBand(_temporaryFrequencyBand);
        }
    }
}
