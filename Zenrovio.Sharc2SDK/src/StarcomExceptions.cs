using System;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Basic Starcom stack exception
	/// </summary>
	public class StarcomException : WirelessProtocolException
	{
		public StarcomException(string message)
			: base(message) 
		{
		}

		public StarcomException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Typically raised from a timeout when Transmitting.
	/// </summary>
	public class XACT_XMIT_FAILException : StarcomException
	{
		public XACT_XMIT_FAILException(string message)
			: base(message) 
		{
		}

		public XACT_XMIT_FAILException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Typically raised from a timeout when receiving.
	/// </summary>
	public class XACT_RECV_FAILException : StarcomException
	{
		public XACT_RECV_FAILException(string message)
			: base(message) 
		{
		}

		public XACT_RECV_FAILException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// This should NOT happen, but it does, and is not documented in 
	/// 	the specification.  Seems to occur always after programming when
	///		the programmer is sending STAR_AC_CC_REQ_NVM_PROG_COMPLETE_STATUS.  
	///		It always seems ot be in the 3rd packet request.
	///		
	///		The process step right before this occurs is STAR_AC_CC_CONNECTION_REQ.
	///		This leads me to believe that this is the command providing the lost contact.
	/// </summary>
	public class LostContactException : StarcomException
	{
		public LostContactException(string message)
			: base(message) 
		{
		}

		public LostContactException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Raised when Starcom returns that the target has been Resyncd.  Currently the
	///		only way that I understand how to deal with this situation is to disconnect
	///		and reconnect to the device.
	///		A reset will occur if the basic reset stream is NOT received in 20 seconds 
	///		of the downloadcore.
	/// </summary>
	public class ResyncdException : StarcomException
	{
		public ResyncdException(string message)
			: base(message) 
		{
		}

		public ResyncdException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}



}
