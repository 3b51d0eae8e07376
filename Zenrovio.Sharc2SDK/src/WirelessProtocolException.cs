using System;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Basic exception for communications with the wireless programmer.
	/// </summary>
	public class Sharc2WirelessProgrammerSDKException : Exception
	{
        /// <summary>
        /// Only this root type has a parameterless constructor; the derived types all require a
        /// message.
        /// </summary>
        public Sharc2WirelessProgrammerSDKException()
            : base("WirelessProgrammerSDKException")
        {
        }

		public Sharc2WirelessProgrammerSDKException(string message)
			: base(message) 
		{
		}

		public Sharc2WirelessProgrammerSDKException(string message, Exception inner)
			: base(message, inner)
		{
		}
    }

    /// <summary>
	/// Basic exception for communications with the wireless programmer.
	/// </summary>
	public class WirelessProtocolException : Sharc2WirelessProgrammerSDKException
	{
		public WirelessProtocolException(string message)
			: base(message) 
		{
		}

		public WirelessProtocolException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
