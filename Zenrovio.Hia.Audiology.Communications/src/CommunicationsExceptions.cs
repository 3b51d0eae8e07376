/*
 * Defines the exception types of the communications layer and the event data for programmer
 * failures. CommunicationsException extends AudiologyException with an optional Side, and each
 * subclass forwards its constructors to it. Side-only constructors fill in a fixed message. The
 * two null-handle exceptions put their fixed message in front of any caller text through the
 * inherited MessageAppend.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Event data describing a programmer failure
    /// </summary>
    public class ProgrammerFailureEventArgs : EventArgs
    {
        /// <summary>
        /// Stores all four values as given; no argument is checked, and the properties have private
        /// setters, so the values cannot change after construction.
        /// </summary>
        public ProgrammerFailureEventArgs(string message, ProgrammerFailureType failureType, RemoteProgrammerError remoteProgrammerError,
                                          Exception ex)
        {
            Message = message;
            FailureType = failureType;
            RemoteProgrammerError = remoteProgrammerError;
            Ex = ex;
        }

        /// <summary>
        /// Message info about the failure
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The type of failure
        /// </summary>
        public ProgrammerFailureType FailureType { get; private set; }

        /// <summary>
        /// The remote programmer error, if any
        /// </summary>
        public RemoteProgrammerError RemoteProgrammerError { get; private set; }

        /// <summary>
        /// The actual exception, if any
        /// </summary>
        public Exception Ex { get; private set; }
    }

    /// <summary>
    /// A general communications exception
    /// </summary>
    public class CommunicationsException : AudiologyException
    {
        /// <summary>
        /// Keeps the default value of Side when a constructor without a side is used; the public
        /// setter can change it after construction.
        /// </summary>
        private Side _side;

        public Side Side
        {
            get { return _side; }
            set { _side = value; }
        }

        /// <summary>
        /// A general communications exception
        /// </summary>
        public CommunicationsException() : base()
        {
        }

        /// <summary>
        /// A general communications exception
        /// </summary>
        /// <param name="message">Error information</param>
        public CommunicationsException( string message )
            : base( message )
        {
        }

        /// <summary>
        /// A general communications exception
        /// </summary>
        /// <param name="message">Error information</param>
        /// <param name="inner">Inner exception</param>
        public CommunicationsException( string message, Exception inner )
            : base( message, inner )
        {
        }

        /// <summary>
        /// These two constructors record which side failed, so handlers can act on that side alone.
        /// </summary>
        public CommunicationsException( Side side, string message )
            : base( message )
        {
            this._side = side;
        }

        public CommunicationsException( Side side, string message, Exception inner )
            : base( message, inner )
        {
            this._side = side;
        }
    }

    /// <summary>
    /// Aid communication failures at the programmer level; it can be caught as a
    /// CommunicationsException.
    /// </summary>
    public class ProgrammerException : CommunicationsException
    {
        /// <summary>
        /// Used only by the constructor that takes just a side.
        /// </summary>
        private const string _baseMessage = "Could not communicate with the aid. Very likely a HiPro_NoAck error.";

        public ProgrammerException( string message )
            : base( message )
        {
        }

        public ProgrammerException( string message, Exception inner )
            : base( message, inner )
        {
        }

        /// <summary>
        /// Lets callers report the side without writing a message.
        /// </summary>
        public ProgrammerException( Side side)
            : base( side, _baseMessage )
        {
        }

        public ProgrammerException( Side side, string message )
            : base( side, message )
        {
        }

        public ProgrammerException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Derives from ProgrammerException, so a handler for ProgrammerException or
    /// CommunicationsException also catches it.
    /// </summary>
    public class ProtocolException : ProgrammerException
    {
        private const string _baseMessage = "Could not communicate with the aid. Very likely a protocol error.";

        public ProtocolException( string message )
            : base( message )
        {
        }

        public ProtocolException( string message, Exception inner )
            : base( message, inner )
        {
        }

        /// <summary>
        /// A side-only ProtocolException gets this class's own message, not the one from
        /// ProgrammerException.
        /// </summary>
        public ProtocolException( Side side ) : base( side, _baseMessage )
        {
        }

        public ProtocolException( Side side, string message )
            : base( side, message )
        {
        }

        public ProtocolException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Like the other CommunicationsException subclasses below, it forwards message, inner
    /// exception and side unchanged and adds no message of its own.
    /// </summary>
    public class InstrumentException : CommunicationsException
    {
        public InstrumentException( string message )
            : base( message )
        {
        }

        public InstrumentException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public InstrumentException( Side side, string message )
            : base( side, message )
        {
        }

        public InstrumentException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// A plain subclass of CommunicationsException with pass-through constructors.
    /// </summary>
    public class MemoryException : CommunicationsException
    {
        public MemoryException( string message )
            : base( message )
        {
        }


        public MemoryException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public MemoryException( Side side, string message )
            : base( side, message )
        {
        }

        public MemoryException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Another plain subclass with pass-through constructors.
    /// </summary>
    public class RealTimeDataException : CommunicationsException
    {
        public RealTimeDataException( string message )
            : base( message )
        {
        }


        public RealTimeDataException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public RealTimeDataException( Side side, string message )
            : base( side, message )
        {
        }

        public RealTimeDataException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Another plain subclass with pass-through constructors.
    /// </summary>
    public class MeasurementException : CommunicationsException
    {
        public MeasurementException( string message )
            : base( message )
        {
        }


        public MeasurementException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public MeasurementException( Side side, string message )
            : base( side, message )
        {
        }

        public MeasurementException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Another plain subclass with pass-through constructors.
    /// </summary>
    public class FBCInitializationException : CommunicationsException
    {
        public FBCInitializationException( string message )
            : base( message )
        {
        }


        public FBCInitializationException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public FBCInitializationException( Side side, string message )
            : base( side, message )
        {
        }

        public FBCInitializationException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// Has no side constructors, so Side stays at its default. Every message starts with the fixed
    /// base text.
    /// </summary>
    public class ProtocolDriverHandleException : CommunicationsException
    {
        private const string _baseMessage = "A null protocol driver handle has been detected.";

        public ProtocolDriverHandleException()
            : base( _baseMessage )
        {
        }

        /// <summary>
        /// The base text goes first and the caller's message is joined to it by MessageAppend.
        /// </summary>
        public ProtocolDriverHandleException( string message )
            : base( MessageAppend( _baseMessage, message ) )
        {
        }

        public ProtocolDriverHandleException( string message, Exception inner )
            : base( MessageAppend( _baseMessage, message ), inner )

        {
        }
    }

    /// <summary>
    /// Built the same way as ProtocolDriverHandleException, with its own base text and no side
    /// constructors.
    /// </summary>
    public class ProgrammerHandleException : CommunicationsException
    {
        private const string _baseMessage = "A null programmer handle has been detected.";

        public ProgrammerHandleException()
            : base( _baseMessage )
        {
        }

        /// <summary>
        /// The base text goes first and the caller's message is joined to it by MessageAppend.
        /// </summary>
        public ProgrammerHandleException( string message )
            : base( MessageAppend( _baseMessage, message ) )
        {
        }

        public ProgrammerHandleException( string message, Exception inner )
            : base( MessageAppend( _baseMessage, message ), inner )

        {
        }
    }
}
