namespace Zenrovio.Framework
{
	/// <summary>
	/// This enum defines how a firmware definition is given.
	/// </summary>
	public enum FirmwareDefinitionType
	{
		/// <summary>
		/// This value indicates that a single firmware definition is given.
		/// </summary>
		FirmwareDefinition = 0,

		/// <summary>
		/// This value indicates that a raw definition is given.
		/// </summary>
		FirmwareData = 1,
		Streaming = 2,
		// Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
		Default = 3,
		FromInstrumentFirmwareData = 4,
		Reduced = 5,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        FromSerializationHeader = 9
    }
}
