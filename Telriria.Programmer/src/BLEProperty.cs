namespace Telriria.Programmer
{
	/// <summary>
	/// Properties of a characteristic.
	/// </summary>
	public enum BLEProperty
	{
		/// <summary>
		/// Allows broadcasts of the characteristic.
		/// </summary>
		BLEPropertyBroadcast,
		/// <summary>
		/// Permits reads of the characteristic.
		/// </summary>
		BLEPropertyRead,
		/// <summary>
		/// Permits write of the characteristic, without response.
		/// </summary>
		BLEPropertyWriteNoResponse,
		/// <summary>
		/// Permits write of the characteritic.
		/// </summary>
		BLEPropertyWrite,
		/// <summary>
		/// Permits notifications of the characteristic value, without response.
		/// </summary>
		BLEPropertyNotify,
		/// <summary>
		/// Permits indications of the characteristic.
		/// </summary>
		BLEPropertyIndicate,
		/// <summary>
		/// Permits signed writes to the characteristic.
		/// </summary>
		BLEPropertyAuthenticatedSignedWrites,
		/// <summary>
		/// Send writes include to the characteristic's extended properties descriptor.
		/// </summary>
		BLEPropertyExtendedProperties
	}
}
