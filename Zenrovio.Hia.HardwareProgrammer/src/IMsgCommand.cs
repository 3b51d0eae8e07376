namespace Zenrovio.Hia.HardwareProgrammer
{
	/// <summary>
	/// This interface defines the API to process Message Passing Based Commands.
	/// </summary>
	public interface IMsgCommand
	{
		/// <summary>
		/// Set the Command ID for this Command.
		/// </summary>
		/// <param name="commandID">The ID to set.</param>
		void SetCommandID(int commandID);
		/// <summary>
		/// This method is invoked on an IMsgCommand instance to Execute that command.
		/// </summary>
		/// <param name="virtualInstrument">The Virtual Instrument we are operating on.</param>
		/// <param name="command">An array of bytes representing the message passing based command (MSG Command + CMD ID).</param>
		void Execute( VirtualInstrument virtualInstrument, byte[] command );
	}
}
