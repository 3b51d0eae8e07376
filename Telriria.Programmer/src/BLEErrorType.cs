namespace Telriria.Programmer
{
	/// <summary>
	/// All error types that can be thrown by the underlying SDK.
	/// </summary>
	public enum BLEErrorType
	{
		/// <summary>
		/// Internal error of the remote or the local unit.
		/// </summary>
		UnknownInternalError,
		/// <summary>
		/// The BLE manager is not yet initialized.
		/// </summary>
		ManagerNotInitialized,
		/// <summary>
		/// The scan procedure that is attempted to stop is not running.
		/// </summary>
		ScanIsNotRunning,
		/// <summary>
		/// The scan procedure that is attempted to start is already running.
		/// </summary>
		ScanAlreadyRunning,
		/// <summary>
		/// A critical error occured when initializing the BLE Manager.
		/// </summary>
		CannotInitializeCentral,
		/// <summary>
		/// The peripheral is not available in the device.
		/// </summary>
		PeerNotAvailable,
		/// <summary>
		/// The peripheral is not available in the device.
		/// </summary>
		InvalidPeripheral,
		/// <summary>
		/// The remote device did not give its permission.
		/// </summary>
		PermissionNotGranted,
		/// <summary>
		/// The BLE manager is not in the right state.
		/// </summary>
		WrongCentralState,
		/// <summary>
		/// The peripheral cannot be found.
		/// </summary>
		PeripheralNotFound,
		/// <summary>
		/// The peripheral is not connected, thus the operation cannot be performed.
		/// </summary>
		PeripheralNotConnected,
		/// <summary>
		/// The service specified is not valid or still not discovered.
		/// </summary>
		InvalidService,
		/// <summary>
		/// The characteristic specified is not valid or still not discovered.
		/// </summary>
		InvalidCharacteristic,
		/// <summary>
		/// The descriptor specified is not valid or still not discovered.
		/// </summary>
		InvalidDescriptor,
		/// <summary>
		/// The characteristic write operation cannot be completed.
		/// </summary>
		CannotWriteCharacteristic,
		/// <summary>
		/// The descriptor write operation cannot be completed.
		/// </summary>
		CannotWriteDescriptor,
		/// <summary>
		/// The characteristic does not have write capability.
		/// </summary>
		NoWriteProperty,
		/// <summary>
		/// The characteristic read operation cannot be completed
		/// </summary>
		NoReadProperty,
		/// <summary>
		/// The characteristic subscribe operation cannot be completed.
		/// </summary>
		NoNotifyProperty,
	}
}
