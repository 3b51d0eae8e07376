/*
 * Exception ThrowSilentException raises with an error code; the inner-exception constructor leaves
 * ErrorCode at 0.
 */
using System;
namespace Inspire.Setup
{
	internal class SilentException : ApplicationException
	{
		public int ErrorCode { get; private set; }

		public SilentException(string s, int errorCode) : base(s)
		{
			this.ErrorCode = errorCode;
		}

		public SilentException(string s, Exception innerException) : base(s, innerException)
		{
		}
	}
}
