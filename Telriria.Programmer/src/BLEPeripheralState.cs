namespace Telriria.Programmer
{
	/// <summary>
	/// Represents the state of a peripheral device.
	/// </summary>
	public enum BLEPeripheralState
	{
		/// <summary>
		/// The local peripheral is disconnected from the remote peer.
		/// </summary>
		PeripheralStateDisconnected,
		/// <summary>
		/// The local peripheral is in connecting phase.
		/// </summary>
		PeripheralStateConnecting,
		/// <summary>
		/// The local peripheral is connected to the remote peer.
		/// </summary>
		PeripheralStateConnected,
		/// <summary>
		/// The local peripheral is disconnecting from the remote peer.
		/// </summary>
		PeripheralStateDisconnecting
	}
}
