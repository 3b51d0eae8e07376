namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Arguments passed to a LogoutRequested event.
    /// </summary>
    public class LogoutRequestedEventArgs : System.EventArgs
    {

        /// <summary>
        /// The reason for the logout.
        /// </summary>
        public LogoutRequestedReason Reason { get; }


        /// <summary>
        /// Construct a LogoutRequestEventArgs.
        /// </summary>
        /// <param name="reason">The reason the logout was requested.</param>
        public LogoutRequestedEventArgs(LogoutRequestedReason reason)
        {
            // The reason is set once here and cannot be changed afterwards.
            Reason = reason;
        }

    }
}
