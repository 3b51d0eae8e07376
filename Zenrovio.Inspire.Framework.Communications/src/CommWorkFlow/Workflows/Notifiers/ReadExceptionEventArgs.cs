/*
 * Event data for a failed read. It pairs the side from CommSideEventArgs with the exception that
 * was raised, and both are set only by the constructor.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ReadExceptionEventArgs : CommSideEventArgs
    {
        public Exception Exception { get; private set; }

        public ReadExceptionEventArgs(Side side, Exception exception)
            : base(side)
        {
            Exception = exception;
        }
    }
}
