using System;
using System.Globalization;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// This exception is thrown when attempting to access a disconnected host channel.
	/// </summary>
	[Serializable]
	public class HostNotConnectedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the HostNotConnectedException class.
		/// </summary>
		public HostNotConnectedException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the HostNotConnectedException class.
		/// </summary>
		/// <param name="hostName">The name of the host.</param>
		public HostNotConnectedException(string hostName)
			: base(BuildMessage(hostName))
		{
			// HostName is set only by these constructors; after serialization or the parameterless
			// one it stays null.
			this.HostName = hostName;
		}

		/// <summary>
		/// Initializes a new instance of the HostNotConnectedException class.
		/// </summary>
		/// <param name="hostName">The name of the host.</param>
		/// <param name="innerException">The inner exception that caused the exception to be thrown.</param>
		public HostNotConnectedException(string hostName, Exception innerException)
			: base(BuildMessage(hostName), innerException)
		{
			// The message is built from the host name before this body runs, so the two always
			// agree here.
			this.HostName = hostName;
		}

		/// <summary>
		/// Initializes a new instance of the HostNotConnectedException class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected HostNotConnectedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Gets the HostName.
		/// </summary>
		public string HostName
		{
			get; private set;
		}

		/// <summary>
		/// Builds a message.
		/// </summary>
		/// <param name="hostName">The name of the host.</param>
		/// <returns>The error message.</returns>
		private static string BuildMessage(string hostName)
		{
			// Invariant culture keeps the message text the same on every machine; a null host name
			// formats as empty quotes.
			return string.Format(CultureInfo.InvariantCulture, "The host '{0}' is not connected at this time.", hostName);
		}
	}
}
