using System;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// This exception is thrown when calling an unhandled operation.
	/// </summary>
	[Serializable]
	public class OperationNotSupportedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the OperationNotSupportedException class.
		/// </summary>
		public OperationNotSupportedException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the OperationNotSupportedException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public OperationNotSupportedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the OperationNotSupportedException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public OperationNotSupportedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the OperationNotSupportedException class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected OperationNotSupportedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
