using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// exception thrown when an operation has been aborted
	/// </summary>
	[Serializable]
	public class OperationAbortedException : Zenrovio.Hia.Audiology.AudiologyException
	{
		/// <summary>
		/// Both constructors only forward to AudiologyException, so message and inner exception
		/// handling follow the base class.
		/// </summary>
		public OperationAbortedException(String message) : base (message) { }
		public OperationAbortedException(String message, System.Exception inner) : base (message, inner) { }
	}
}
