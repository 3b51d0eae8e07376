/*
 * Reads the voice notification wave data checksum from one side's instrument, compares it with the
 * data the software expects, and exposes the result through DoVoiceIndicatorsRequireUpdate. The
 * task is read-only and does not abort on write failure.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskCheckForVoiceIndicatorMismatch : CommunicationAgent.Task
    {
        public TaskCheckForVoiceIndicatorMismatch(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent,
            Side side )
            : base( userCallback , stateObject , commAgent , side )
        {
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// Starts false and becomes true only when the checksum comparison reports a mismatch;
        /// nothing in this task sets it back to false.
        /// </summary>
        public bool DoVoiceIndicatorsRequireUpdate { get; private set; }
        protected override void ExecuteBodyOnCommThread( IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle )
        {
            // The left handle is preferred; the right handle is used only when the left one is
            // null.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            // Describes a read of the voice notification wave data for this task's side through
            // the agent's programmer handle, and hands the resulting transaction to the checksum
            // check below.
            ReadTransactionInstructions readTransactionInstruction = new ReadTransactionInstructions(_side, _commAgent.ProgrammerHandle, InstrumentContentTypes.VoiceNotificationWaveData, false);
            IInstrumentReadTransaction readTransaction =
                _commAgent.CreateReadTransaction( readTransactionInstruction );
            // The comparison runs while the programming service lock is held, and the lock is
            // released when the using block ends.
            using (programmingService.CreateLock())
            {
                bool instrumentMatchesSoftware = programmingService.VerifyChecksumAgainstExpectedData(instrumentHandle, readTransaction);

                if (!instrumentMatchesSoftware)
                {
                    DoVoiceIndicatorsRequireUpdate = true;
                }
            }
        }
    }
}
