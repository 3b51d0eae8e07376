using System;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// This exception is thrown when a host does not respond to a request in the expected time.
	/// </summary>
	[Serializable]
	public class HostTimeoutException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the HostTimeoutException class.
		/// </summary>
		public HostTimeoutException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the HostTimeoutException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public HostTimeoutException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the HostTimeoutException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public HostTimeoutException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the HostTimeoutException class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected HostTimeoutException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
