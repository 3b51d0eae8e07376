using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Class that defines the Exceptions associated with programmer not communicating exception
    /// </summary>
    [Serializable]
    public class ProgrammerCommunicationException : ProgrammerException
    {
        /// <summary>
        /// The default error code is 3, which applies whenever a constructor does not pass an
        /// error. ProgrammerNotRespondingException uses the same value.
        /// </summary>
        private Int32 _ProgrammerCommunicationError = 3; // Programmer not plugged in or responding

        /// <summary>
        /// Default constructor of the ProgrammerCommunication Exception
        /// </summary>
        public ProgrammerCommunicationException()
            : base()
        { }

        /// <summary>
        /// Constructor of the ProgrammerCommunication Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public ProgrammerCommunicationException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the ProgrammerCommunication Exception that sets the inner exception.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
		/// <param name="inner">inner exception</param>
        public ProgrammerCommunicationException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Constructor of the ProgrammerCommunication Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        ///   <param name="error">Error message.</param>
        public ProgrammerCommunicationException(String message, Int32 error)
            : base(message)
        {
            // This replaces the default code 3 with the caller's error code.
            _ProgrammerCommunicationError = error;
        }

        /// <summary>
        /// Constructor of the ProgrammerCommunication Exception that sets the inner exception.
        /// </summary>
        ///   <param name="message">message reporting the exception</param>
        ///   <param name="error">Error message.</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerCommunicationException(String message, Int32 error, Exception inner)
            : base(message, inner)
        {
            _ProgrammerCommunicationError = error;
        }

        /// <summary>
        /// protected constructor of the ProgrammerCommunication Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProgrammerCommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #region Properties

        /// <summary>
        /// Gets or sets the Programmer error number
        /// </summary>
        public Int32 ProgrammerCommunicationError
        {
            // The value is not serialized, so after deserialization the field initializer's value
            // of 3 applies.
            get
            {
                return _ProgrammerCommunicationError;
            }
            // This is public so that subclasses and callers can override the code after
            // construction.
            set
            {
                _ProgrammerCommunicationError = value;
            }
        }

        #endregion Properties
    }
}
