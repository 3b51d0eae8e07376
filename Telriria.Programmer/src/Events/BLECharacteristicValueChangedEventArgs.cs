/*
 * Event data for a characteristic value change, with a flag that marks whether it came from a
 * write response.
 */
using Telriria.Programmer.Core.RPC.Model;

namespace Telriria.Programmer.Events
{
	public class BLECharacteristicValueChangedEventArgs : BLEPeripheralErrorEventArgs
	{
		public bool IsWriteResponse { get; internal set; }

		internal BLECharacteristicValueChangedEventArgs(ErrorMessage error) : base(error)
		{
		}

		/// <summary>
		/// Builds an explicit ErrorMessage with code NoError instead of passing null, so Error is
		/// whatever that code maps to.
		/// </summary>
		public BLECharacteristicValueChangedEventArgs(bool isWriteResponse) 
			: base(new ErrorMessage { ErrorCode = BLEErrorCode.NoError })
		{
			IsWriteResponse = isWriteResponse;
		}
	}
}
