using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Defines the data for the CommunicationsSystemFailure Event.
    /// </summary>
    public class CommunicationsSystemFailureEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the internal constructor, so only this library can raise the event with an
        /// error.
        /// </summary>
        private Exception _error;

        /// <summary>
        /// Gets the Exception that was encountered.
        /// </summary>
        public Exception Error
        { get { return _error; } }

        /// <summary>
        /// Creates a new instance of CommunicationsSystemFailureEventArgs
        /// </summary>
        /// <param name="error">The exception to pass in the eventargs</param>
        internal CommunicationsSystemFailureEventArgs(Exception error)
        {
            _error = error;
        }
    }
}
