/*
 * Root exception for the library; its message, inner-exception and serialization constructors pass
 * straight through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Telriria.Programmer.Core
{
	[Serializable]
	public class TelririaProgrammerException : Exception
	{
		public TelririaProgrammerException(string message) : base(message)
		{
		}

		public TelririaProgrammerException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected TelririaProgrammerException(SerializationInfo info, StreamingContext ctx) : base(info, ctx)
		{
		}
	}
}
