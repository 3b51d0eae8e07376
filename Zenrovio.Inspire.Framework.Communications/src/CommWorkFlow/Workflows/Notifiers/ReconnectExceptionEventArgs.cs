using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for a reconnect exception.
    /// </summary>
    public class ReconnectExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the error side.
        /// </summary>
        public Side ErrorSide { get; set; }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReconnectExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="errorSide">The error side.</param>
        /// <param name="exception">The Exception.</param>
        public ReconnectExceptionEventArgs(Side errorSide, Exception exception)
        {
            // Both properties have public setters, so a handler can replace the side or the
            // exception for later handlers.
            ErrorSide = errorSide;
            // The exception is stored as passed, and null is accepted here.
            Exception = exception;
        }
    }
}
