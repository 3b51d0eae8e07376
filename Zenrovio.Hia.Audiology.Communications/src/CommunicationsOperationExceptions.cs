using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The instrument did not answer the programmer.
    /// </summary>
    public class InstrumentNotRespondingException : InstrumentException
    {
        private const string _baseMessage = "The instrument is not responding.";

        public InstrumentNotRespondingException()
            : base( _baseMessage )
        {
        }

        public InstrumentNotRespondingException( string message )
            : base( message )
        {
        }

        public InstrumentNotRespondingException( string message, Exception inner )
            : base( message, inner )
        {
        }

        public InstrumentNotRespondingException( Side side )
            : base( side, _baseMessage )
        {
        }
    }

    /// <summary>
    /// An operation needs data that has not yet been read from the instrument.
    /// </summary>
    public class InstrumentNotReadException : InstrumentException
    {
        public InstrumentNotReadException()
            : base( "The instrument has not been read." )
        {
        }
    }

    /// <summary>
    /// The handle given for an instrument operation is null or holds no instrument.
    /// </summary>
    public class InstrumentHandleNullException : InstrumentException
    {
        public InstrumentHandleNullException( string message )
            : base( message )
        {
        }

        public InstrumentHandleNullException( Side side, string message )
            : base( side, message )
        {
        }

        public InstrumentHandleNullException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Resetting a wired aid's side did not finish in time.
    /// </summary>
    public class ResetAidSideTimeoutException : InstrumentException
    {
        public ResetAidSideTimeoutException()
            : base( "Resetting the aid side timed out." )
        {
        }
    }

    /// <summary>
    /// Connecting to and creating an instrument from the discovery results did not finish in time.
    /// </summary>
    public class ConnectAndCreateInstrumentFromDiscoveryTimeoutException : InstrumentException
    {
        public ConnectAndCreateInstrumentFromDiscoveryTimeoutException()
            : base( "Connecting to and creating the instrument from discovery timed out." )
        {
        }
    }

    /// <summary>
    /// A wireless connection to an aid could not be started in time.
    /// </summary>
    public class InitiateWirelessConnectionTimeoutException : InstrumentException
    {
        public InitiateWirelessConnectionTimeoutException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// The aid's wireless address cannot be used with the programmer.
    /// </summary>
    public class InitiateWirelessConnectionAddressException : InstrumentException
    {
        public InitiateWirelessConnectionAddressException( Side side, string message )
            : base( side, message )
        {
        }
    }

    /// <summary>
    /// A tone presentation was cancelled before it ran.
    /// </summary>
    public class PresentToneCancelled : CommunicationsException
    {
        public PresentToneCancelled()
            : base( "The tone presentation was cancelled." )
        {
        }
    }

    /// <summary>
    /// A tone presentation did not finish in time.
    /// </summary>
    public class PresentToneTimeoutException : CommunicationsException
    {
        public PresentToneTimeoutException( string message )
            : base( message )
        {
        }
    }

    /// <summary>
    /// Self diagnostics were cancelled.
    /// </summary>
    public class SelfDiagnosticsCancelException : SelfDiagnosticsException
    {
        public SelfDiagnosticsCancelException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }

    /// <summary>
    /// The feedback canceller initialization was cancelled.
    /// </summary>
    public class FBCInitCancelException : FBCInitializationException
    {
        public FBCInitCancelException( Side side, string message )
            : base( side, message )
        {
        }

        public FBCInitCancelException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The measured real ear response of a side failed the quality test.
    /// </summary>
    public class REMResponseQualityException : MeasurementException
    {
        private const string _baseMessage = "The real ear measurement response failed the quality test.";

        public REMResponseQualityException( Side side )
            : base( side, _baseMessage )
        {
        }

        public REMResponseQualityException( Side side, string message )
            : base( side, message ?? _baseMessage )
        {
        }
    }

    /// <summary>
    /// A real ear measurement failed on one or both sides; each side's failure (or null) is kept.
    /// </summary>
    public class DualRealEarMeasurementException : MeasurementException
    {
        public DualRealEarMeasurementException( string message, AudiologyException leftException, AudiologyException rightException )
            : base( message )
        {
            LeftException = leftException;
            RightException = rightException;
        }

        public AudiologyException LeftException { get; private set; }

        public AudiologyException RightException { get; private set; }
    }
}
