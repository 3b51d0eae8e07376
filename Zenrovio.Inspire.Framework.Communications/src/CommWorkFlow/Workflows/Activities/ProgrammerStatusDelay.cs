/*
 * Waits up to the Timeout argument for a signal while listening for programmer failures on the
 * given agent adapter, then reports whether a failure was recorded. The failure handler and the
 * wait share the instance fields, and the outputs are written only after a signalled wait.
 */
#region " Imports "

using System;
using System.Activities;
using System.Threading;
using Zenrovio.Hia.Audiology.Communications;

#endregion " Imports "

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class ProgrammerStatusDelay : CodeActivity
    {
        private AutoResetEvent _WaitEvent;
        private bool _ErrorOccurred = false;
        private ProgrammerException _Error = null;

        #region " Public Properties "

        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        public InArgument<TimeSpan> Timeout { get; set; }

        public OutArgument<bool> ErrorOccurred { get; set; }
        public OutArgument<ProgrammerException> Error { get; set; }

        #endregion

        protected override void Execute( CodeActivityContext context )
        {
            ICommunicationAgentAdapter adapter = AgentAdapter.Get( context );

            adapter.ProgrammerFailureEvent += ( s, ea ) =>
            {
                _ErrorOccurred = true;
                // The as cast leaves _Error null when the raised exception is not a
                // ProgrammerException, while _ErrorOccurred still becomes true.
                _Error = ea.Ex as ProgrammerException;
            };

            _WaitEvent = new AutoResetEvent( false );

            // WaitOne returns false on timeout, and then both outputs keep their default values.
            if ( _WaitEvent.WaitOne( Timeout.Get( context ), false ) )
            {
                ErrorOccurred.Set( context, _ErrorOccurred );
                Error.Set( context, _Error );
            }
        }
    }
}
