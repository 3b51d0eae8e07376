using System.Collections;

namespace Zenrovio.SpeedPortProgrammerSDK
{
	/// <summary>
	/// Maps command ids to the index of their status byte in a response.
	/// </summary>
	class CommandAndStatusHashtable
	{
		private CommandAndStatusHashtable()
		{}

		/// <summary>
		/// Keys are boxed ints and values are status byte indices into the raw response, counted
		/// from its first byte including the command id and result bytes.
		/// </summary>
		public static Hashtable m_StatusByte;

		static CommandAndStatusHashtable()
		{
			m_StatusByte = new Hashtable();
			// Command 20 is answered with its status flag at index 4; command 21 keeps it at index
			// 2.
			m_StatusByte.Add(20, 4);
			m_StatusByte.Add(21, 2);
			m_StatusByte.Add(23, 4);
			m_StatusByte.Add(24, 4);
			m_StatusByte.Add(240, 4);
			m_StatusByte.Add(28, 4);
		}
	}
}
