using System;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
  /// Represents data exceptions raised when there is a problem with accessing or preparing data.
  /// </summary>
    public class AudiogramDataException : Exception
    {
        /// <summary>
    /// Initializes a new instance of the <see cref="AudiogramDataException"/> class.
    /// </summary>
        public AudiogramDataException()
            : base()
        {
        }

        /// <summary>
    /// Initializes a new instance of the <see cref="AudiogramDataException"/> class.
    /// </summary>
        /// <param name="message">The message format.</param>
        public AudiogramDataException(string message)
            : base(message)
        {
        }

        /// <summary>
    /// Initializes a new instance of the <see cref="AudiogramDataException"/> class.
    /// </summary>
        /// <param name="message">The message string.</param>
        /// <param name="innerException">An inner exception that may be thrown.</param>
        public AudiogramDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
