/*
 * Wraps a Bluetooth failure as an exception that carries a BLEErrorType plus an optional internal
 * message and code. Every constructor chains down to the four-argument one, and the serialization
 * pair saves and restores the three extra fields.
 */
using System;
using System.Runtime.Serialization;
using Telriria.Programmer.Core.RPC.Model;

namespace Telriria.Programmer.Core
{
	[Serializable]
	public sealed class TelririaProgrammerBluetoothException : TelririaProgrammerException
	{
		public BLEErrorType Error { get; }

		public string InternalErrorMessage { get; }
		public string InternalErrorCode { get; }

		/// <summary>
		/// The RPC error code is mapped to a BLEErrorType through .Value, so the mapping must
		/// return a value for this code or the nullable access throws InvalidOperationException.
		/// </summary>
		internal TelririaProgrammerBluetoothException(ErrorMessage errorMessage)
			: this(RPCModelsConversionUtilities.GetErrorTypeFromErrorCode(errorMessage.ErrorCode).Value,
				   errorMessage.InternalMessage, errorMessage.InternalCode)
		{ }

		internal TelririaProgrammerBluetoothException(BLEErrorType error) :
			this(error, null, null, null)
		{ }

		internal TelririaProgrammerBluetoothException(BLEErrorType error, string message) :
			this(error, null, null, message)
		{ }

		/// <summary>
		/// When no message is given, the base message is built from the enum name, as in "Exception
		/// generated an error of type: X".
		/// </summary>
		internal TelririaProgrammerBluetoothException(BLEErrorType error, string errorMessage, string errorCode) :
			this(error, errorMessage, errorCode, $"Exception generated an error of type: {error}")
		{ }

		internal TelririaProgrammerBluetoothException(BLEErrorType error, string errorMessage, string errorCode, string message) : base(message)
		{
			Error = error;
			InternalErrorCode = errorCode;
			InternalErrorMessage = errorMessage;
		}

		/// <summary>
		/// The keys "error", "error_code" and "error_message" must match the ones the private
		/// serialization constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("error", Error);
			info.AddValue("error_code", InternalErrorCode);
			info.AddValue("error_message", InternalErrorMessage);
		}

		private TelririaProgrammerBluetoothException(SerializationInfo info, StreamingContext ctx) : base(info, ctx)
		{
			Error = (BLEErrorType)info.GetValue("error", typeof(BLEErrorType));
			InternalErrorCode = info.GetString("error_code");
			InternalErrorMessage = info.GetString("error_message");
		}
	}
}
