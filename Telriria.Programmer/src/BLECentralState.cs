namespace Telriria.Programmer
{
	/// <summary>
	/// Programmer central state
	/// <para>Represents the capabilites of the underlying platform's native manager to interface with the underlying platform's native BLE interface</para>
	/// </summary>
	public enum BLECentralState
	{
		/// <summary>
		/// Unknown State
		/// </summary>
		UnknownState,
		/// <summary>
		/// Unavailable
		/// </summary>
		Unavailable,
		/// <summary>
		/// Not supported
		/// </summary>
		Unsupported,
		/// <summary>
		/// Unauthorized
		/// </summary>
		Unauthorized,
		/// <summary>
		/// The ble manager is powered off
		/// </summary> 
        PoweredOff,
		/// <summary>
		/// The ble manager is powered on and is initialized
		/// </summary>
		PoweredOn
	}
}
