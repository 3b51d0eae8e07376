namespace Zenrovio.Hia.HardwareProgrammer
{
	/// <summary>
	/// Interface to be implemented by all SSI Slave Commands.
	/// </summary>
	public interface ISlaveCommand
	{
		/// <summary>
		/// Set the Command ID for this Command.
		/// </summary>
		/// <param name="commandID">The ID to set.</param>
		void SetCommandID(int commandID);
		/// <summary>
		/// Set the Capabilities Byte used to determine if Slave Command is supported.
		/// </summary>
		/// <param name="capabilitiesByte">The Capability Byte Number.</param>
		void SetCapabilitiesByte(int capabilitiesByte);
		/// <summary>
		/// Set the Bit Within The Byte used to determine if Slave Command is supported.
		/// </summary>
		/// <param name="bitWithinTheByte">The Bit Within The Byte.</param>
		void SetBitWithinTheByte(int bitWithinTheByte);
		/// <summary>
		/// Get the Capabilities Byte used to determine if Slave Command is supported.
		/// </summary>
		/// <returns>Integer value of the Capabilities Byte.</returns>
		int GetCapabilitiesByte();
		/// <summary>
		/// Get the Bit Within The Byte used to determine if Slave Command is supported.
		/// </summary>
		/// <returns>Integer value of the Bit Within The Byte.</returns>
		int GetBitWithinTheByte();
		/// <summary>
		/// Execute Binary based Slave Commands.
		/// Used in the Virtual Instrument.
		/// </summary>
		/// <param name="vInst">Type of instrument being emulated.</param>
		/// <param name="command">Array of Command ID and Parameters passed with the command being executed.</param>
		void Execute(VirtualInstrument vInst, byte[] command);
}
}
