using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with device Protocol
    /// </summary>
    [Serializable]
    public class ProtocolException : ProgrammerException
    {
        /// <summary>
        /// This is 0 unless it is set. The subclasses overwrite it with their fixed codes.
        /// </summary>
        private Int32 _ProtocolError;

        /// <summary>
        /// Default constructor of the ProtocolException Exception
        /// </summary>
        public ProtocolException()
            : base()
        { }

        /// <summary>
        /// Constructor of the ProtocolException Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public ProtocolException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the ProtocolException Exception that sets the inner exception.
        /// </summary>
	///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProtocolException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Constructor of the ProtocolException Exception that sets the message.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        public ProtocolException(UInt64 activeChannel, String message)
            : base(activeChannel, message)
        { }

        /// <summary>
        /// Constructor of the ProtocolException Exception that sets the inner exception.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProtocolException(UInt64 activeChannel, String message, Exception inner)
            : base(activeChannel, message, inner)
        { }

        /// <summary>
        /// The following are deprecated. Singlesense passes IActiveChannel in its constructors.
        /// Update the code that calls this library for Instrument level EGs
        /// to use the new Constructors with channel.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error"></param>
        [Obsolete("Update to use constructor that includes activeChannel")]
        public ProtocolException(String message, Int32 error)
            : base(message)
        {
            // The error code is stored without any channel, which leaves ActiveChannel at 0.
            _ProtocolError = error;
        }

        /// <summary>
        /// Depricated.. Singlesense passes IActiveChannel in its constructors.
        /// Update the code that calls this library for Instrument level EGs
        /// to use the new Constructors with channel.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error"></param>
        /// <param name="inner"></param>
        [Obsolete("Update to use constructor that includes activeChannel")]
        public ProtocolException(String message, Int32 error, Exception inner)
            : base(message, inner)
        {
            _ProtocolError = error;
        }

        /// <summary>
        /// protected constructor of the ProtocolException Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProtocolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #region Properties

        /// <summary>
        /// Gets or sets the Protocol error
        /// </summary>
        public Int32 ProtocolError
        {
            // The code keeps whatever value the constructor or the subclass assigned. The channel
            // constructors in the subclasses leave it at 0.
            get
            {
                return _ProtocolError;
            }
            set
            {
                _ProtocolError = value;
            }
        }

        #endregion Properties
    }
}
