using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Basic Procom stack exception
    /// </summary>
    public class ProcomException : WirelessProtocolException
    {
        public ProcomException(string message)
            :base (message) 
        {
        }

        public ProcomException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

	/// <summary>
	/// Catching ProcomException also catches this and every other Procom subtype below, and
	/// WirelessProtocolException catches them along with the Starcom ones.
	/// </summary>
	public class AppResponseTimeoutProcomException : ProcomException
	{
		public AppResponseTimeoutProcomException(string message)
			: base(message)
		{
		}

		public AppResponseTimeoutProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Kept as its own type so callers can tell a missing link-layer ACK apart from a missing
	/// application response.
	/// </summary>
	public class LinkLayerAckTimeoutProcomException : ProcomException
	{
		public LinkLayerAckTimeoutProcomException(string message)
			: base(message)
		{
		}

		public LinkLayerAckTimeoutProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	public class SurfXmitFailureProcomException : ProcomException
	{
		public SurfXmitFailureProcomException(string message)
			: base(message)
		{
		}

		public SurfXmitFailureProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Denotes that the target didn't have a valid logned in symbol.
	/// </summary> 
	public class SurfTuneFailureProcomException : ProcomException
	{
		public SurfTuneFailureProcomException(string message)
			: base(message)
		{
		}

		public SurfTuneFailureProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Raised to denote that the requested channel id is not allowed.
	/// </summary>
	public class ProtocolConfigErrorProcomException : ProcomException
	{
		public ProtocolConfigErrorProcomException(string message)
			: base(message)
		{
		}

		public ProtocolConfigErrorProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Raised when the comms link needs to be reset.
	/// </summary>
	public class NeedLinkResetProcomException : ProcomException
	{
		public NeedLinkResetProcomException(string message)
			: base(message)
		{
		}

		public NeedLinkResetProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Raised when the comms link has been lost.
	/// </summary>
	public class BrokenConnectionProcomException : ProcomException
	{
		public BrokenConnectionProcomException(string message)
			: base(message)
		{
		}

		public BrokenConnectionProcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
