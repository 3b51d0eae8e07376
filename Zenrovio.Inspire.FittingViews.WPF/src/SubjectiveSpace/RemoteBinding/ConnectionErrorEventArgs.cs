using System;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    /// <summary>
    /// ConnectionErrorEventArgs carry the exception object
    /// </summary>
    public class ConnectionErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionErrorEventArgs"/> class.
        /// </summary>
        /// <param name="e">The exception.</param>
        public ConnectionErrorEventArgs(Exception e)
        {
            // The exception is stored as given; null is accepted.
            Exception = e;
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; private set; }
    }
}
