/*
 * Reads the temporary frequency band byte from the programming service and stores it for the
 * caller. The task is side-independent and read-only. GetTemporaryFrequencyBand returns the stored
 * byte, which is 0 until the body has run.
 */
using System.Reflection;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetTemporaryFrequencyBand : CommunicationAgent.Task
    {
        byte _temporaryFrequencyBand;
        public TaskGetTemporaryFrequencyBand(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent)
            : base(userCallback, stateObject, commAgent)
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
        /// This method does the actual work of reading the temporary frequency band on the programmer thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            _temporaryFrequencyBand = programmingService.GetTemporaryFrequencyBand();
        }

        /// <summary>
        /// Returns the cached byte rather than querying the service again, so it reflects the last
        /// completed run.
        /// </summary>
        public byte GetTemporaryFrequencyBand()
        {
            return _temporaryFrequencyBand;
        }
    }
}
