/*
 * Runs the programming service's wireless environment diagnostics and stores the returned integer
 * array in Result. Unlike the other tasks in these files that only read, this one is flagged as a
 * write task that aborts on write failure.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation( Exclude = true )]
    public class TaskPerformWirelessEnvironmentDiagnostics : CommunicationAgent.Task
    {
        /// <summary>
        /// Null until the task body has run; afterwards it holds whatever array the service
        /// returned.
        /// </summary>
        public int[] Result;

        public TaskPerformWirelessEnvironmentDiagnostics(
            System.AsyncCallback userCallback,
            object stateObject ,
            CommunicationAgent commAgent )
            : base( userCallback , stateObject , commAgent )
        {
        }

        public override bool IsWriteTask
        {
            get { return true; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return true; }
        }

        /// <summary>
        /// This method does the actual work of executing wireless environment diagnostics from the programmer thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService ,
            IAudiologyInstrumentHandle rightInstrumentHandle ,
            IAudiologyInstrumentHandle leftInstrumentHandle )
        {
            Result = programmingService.PerformWirelessEnvironmentDiagnostics();
        }
    }
}
