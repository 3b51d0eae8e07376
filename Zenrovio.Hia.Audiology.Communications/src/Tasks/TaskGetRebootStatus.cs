/*
 * Asks the programming service whether one side's aid has been rebooted and exposes the answer
 * through AidHasBeenRebooted. The task is read-only, and the property holds false until the body
 * has run.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetRebootStatus : CommunicationAgent.Task
    {
        bool _aidHasBeenRebooted;

        public TaskGetRebootStatus(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent,
            Side side)
            : base(userCallback, stateObject , commAgent , side )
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
        /// This method does the actual work of reading the reboot status on the programmer thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Uses the left handle when it is present, otherwise the right one.
            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;

            _aidHasBeenRebooted = programmingService.GetRebootStatus(instrumentHandle);
        }


        /// <summary>
        /// Reports the value captured by the most recent run of the task body.
        /// </summary>
        public bool AidHasBeenRebooted
        {
            get { return _aidHasBeenRebooted; }
        }
    }
}
