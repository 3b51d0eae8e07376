/*
 * Reads the programmer login handle from the programming service and stores it for the caller. The
 * task is not tied to a side and is read-only. GetProgrammerLoginHandle returns the stored value
 * once the task body has run.
 */
using System;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetProgrammerLoginHandle : CommunicationAgent.Task
    {
        /// <summary>
        /// Holds 0 until the task body has run.
        /// </summary>
        uint _LoginHandle;

        public TaskGetProgrammerLoginHandle(
            System.AsyncCallback userCallback ,
            object stateObject ,
            CommunicationAgent commAgent
            )
            : base( userCallback , stateObject , commAgent )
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
        /// This method reads the programmer login handle on the programmer thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService ,
            IAudiologyInstrumentHandle rightInstrumentHandle ,
            IAudiologyInstrumentHandle leftInstrumentHandle )
        {
            _LoginHandle = programmingService.GetProgrammerLoginHandle();
        }


        /// <summary>
        /// Returns the cached value without querying the programming service again.
        /// </summary>
        public uint GetProgrammerLoginHandle()
        {
            return _LoginHandle;
        }
    }
}
