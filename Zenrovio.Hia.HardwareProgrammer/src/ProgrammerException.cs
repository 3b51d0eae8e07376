using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Base exception for all Programmer exceptions.
    /// </summary>
    [Serializable]
    public class ProgrammerException : Zenrovio.Hia.Engineering.EngineeringException
    {
        /// <summary>
        /// This stays 0 unless one of the channel constructors sets it. It is not written by
        /// GetObjectData, so it is lost on serialization.
        /// </summary>
        private UInt64 _activeChannel;

        /// <summary>
        /// Default constructor of the Programmer Exception
        /// </summary>
        public ProgrammerException()
            : base()
        { }

        /// <summary>
        /// Constructor of the Programmer Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public ProgrammerException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the Programmer Exception that sets the inner exception.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerException(String message, Exception inner)
            : base(message, inner)
        { }


        /// <summary>
        /// Constructor of the Programmer Exception that sets the message.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        public ProgrammerException(UInt64 activeChannel, String message)
            : base(message)
        {
            // This records which channel the failure occurred on, so that callers can tell
            // channels apart.
            _activeChannel = activeChannel;
        }

        /// <summary>
        /// Constructor of the Programmer Exception that sets the inner exception.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerException(UInt64 activeChannel, String message, Exception inner)
            : base(message, inner)
        {
            _activeChannel = activeChannel;
        }

        /// <summary>
        /// protected constructor of the Programmer Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProgrammerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #region Properties

        /// <summary>
        /// Gets the Active Channel
        /// </summary>
        public UInt64 ActiveChannel
        {
            // This returns 0 when no channel was supplied. Channel 0 and "not supplied" cannot be
            // told apart.
            get
            {
                return _activeChannel;
            }
        }

        #endregion Properties

    }
}
