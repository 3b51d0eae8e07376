using System;
using System.Globalization;

namespace BLEInterfaces
{
    /// <summary>
    /// Thrown when a transceiver (the programmer itself, not an aid) cannot be reached: it is
    /// not attached, is held by another process, or does not answer.
    /// </summary>
    public class TransceiverNotRespondingException : Exception
    {
        /// <summary>
        /// The message is formatted with the culture-invariant rules, e.g. ("Serial {0} is not
        /// available", "123") gives "Serial 123 is not available".
        /// </summary>
        public TransceiverNotRespondingException(string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        public TransceiverNotRespondingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
