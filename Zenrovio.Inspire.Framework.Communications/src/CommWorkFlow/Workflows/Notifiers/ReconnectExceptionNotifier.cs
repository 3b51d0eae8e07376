using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Handles display of a reconnect exception
    /// </summary>
    public class ReconnectExceptionNotifier : IReconnectExceptionNotifier
    {

        /// <summary>
        /// Occurs when [display reconnect exception].
        /// </summary>
        public event EventHandler<ReconnectExceptionEventArgs> DisplayReceonnectExceptionEvent;

        /// <summary>
        /// Displays the Reconnect exception.
        /// </summary>
        /// <param name="errorSide">The error side.</param>
        /// <param name="exception">The Exception.</param>
        public void DisplayReconnectException(Side errorSide, Exception exception)
        {
            // With no subscribers the reconnect exception is not shown anywhere and is effectively
            // dropped.
            if (DisplayReceonnectExceptionEvent != null)
            {
                // The exception is passed by reference to the handlers, not rethrown, so the
                // caller continues after the handlers return.
                DisplayReceonnectExceptionEvent(this, new ReconnectExceptionEventArgs(errorSide, exception));
            }
        }
    }
}
