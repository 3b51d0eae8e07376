/*
 * Error data shared by peripheral events: an optional BLEErrorType plus an internal message and
 * code, built either from an RPC ErrorMessage or from values passed in directly.
 */
using System;
namespace Telriria.Programmer.Events
{
	public class BLEPeripheralErrorEventArgs : EventArgs
	{
		#region Public API

		public BLEErrorType? Error { get; private set; }
		public string InternalErrorMessage { get; private set; }
		public string InternalErrorCode { get; private set; }

		#endregion

		/// <summary>
		/// A null ErrorMessage leaves all three properties null.
		/// </summary>
		internal BLEPeripheralErrorEventArgs(Core.RPC.Model.ErrorMessage error)
		{
			Error = error?.ToBLEError();
			InternalErrorMessage = error?.InternalMessage;
			InternalErrorCode = error?.InternalCode;
		}

		public BLEPeripheralErrorEventArgs(BLEErrorType? error, string internalMessage, string internalCode)
		{
			Error = error;
			InternalErrorMessage = internalMessage;
			InternalErrorCode = internalCode;
		}

		/// <summary>
		/// A null Error prints as the enum's default value through GetValueOrDefault, so the text
		/// alone cannot tell a missing error from that value.
		/// </summary>
		public override string ToString() => $"[Error if any: {Error.GetValueOrDefault()}; Internal error message: {InternalErrorMessage}; Error code: {InternalErrorCode}]";
	}
}
