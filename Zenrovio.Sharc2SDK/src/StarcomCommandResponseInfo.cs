/*
 * Parses one programmer reply laid out as a big-endian command ID (bytes 0–1), a big-endian
 * payload size (2–3), a result byte (4) and the payload from byte 5. Missing fields get fallback
 * values: command ID 0xFFFF, size 0, result USB_CMD_FAILURE. For example, F0 01 00 02 00 AA BB
 * gives command 0xF001, size 2 and payload AA BB.
 */
using System;

namespace Zenrovio.Sharc2SDK
{
	#region Class: StarcomCommandResponseInfo
	/// <summary>
	/// This class represents the starcom response data
	/// </summary>
	internal class StarcomCommandResponseInfo
	{
		internal enum StarcomCommandResponseIndex
		{
			CommandIDUpperByte = 0,
			CommandIDLowerByte = 1,
			PayloadSizeUpperByte = 2,
			PayloadSizeLowerByte = 3,
			ResultByte = 4,
			Payload = 5,
		}

		private UInt16 m_CommandID;
		private CommandResult m_CommandResult;
		private Int32 m_PayloadSize;
		private Byte[] m_Payload;

		#region Constructors

		internal StarcomCommandResponseInfo(Byte[] responseData)
		{
			if (responseData.Length >= 2)
				m_CommandID = (UInt16)((responseData[0] << 8) + responseData[1]);
			else
				m_CommandID = UInt16.MaxValue;

			if (responseData.Length >= 4)
				m_PayloadSize = ((responseData[2] << 8) + responseData[3]);
			else
				m_PayloadSize = 0;

			if (responseData.Length >= 5)
				m_CommandResult = (CommandResult)responseData[4];
			else
				m_CommandResult = CommandResult.USB_CMD_FAILURE;

			// The payload is copied only when the size is nonzero and enough bytes follow the
			// 5-byte header. Otherwise Payload is null while PayloadSize may still be nonzero.
			if ((m_PayloadSize != 0) && ((responseData.Length - 5) >= m_PayloadSize))
			{
				m_Payload = new Byte[m_PayloadSize];
				Array.Copy(responseData, 5, m_Payload, 0, m_PayloadSize);
			}
			else
				m_Payload = null;
		}

		/// <summary>
		/// numberOfBytes, not responseData.Length, bounds the parse, so a buffer larger than the
		/// reply can be passed in.
		/// </summary>
		internal StarcomCommandResponseInfo(Byte[] responseData, UInt32 numberOfBytes)
		{
			if (numberOfBytes >= 2)
				m_CommandID = (UInt16)((responseData[0] << 8) + responseData[1]);
			else
				m_CommandID = UInt16.MaxValue;

			if (numberOfBytes >= 4)
				m_PayloadSize = ((responseData[2] << 8) + responseData[3]);
			else
				m_PayloadSize = 0;

			if (numberOfBytes >= 5)
				m_CommandResult = (CommandResult)responseData[4];
			else
				m_CommandResult = CommandResult.USB_CMD_FAILURE;

			if ((m_PayloadSize != 0) && ((numberOfBytes - 5) >= m_PayloadSize))
			{
				m_Payload = new Byte[m_PayloadSize];
				Array.Copy(responseData, 5, m_Payload, 0, m_PayloadSize);
			}
			else
				m_Payload = null;
		}
		#endregion
		#region Public Properties

		public UInt16 CommandID
		{
			get { return m_CommandID; }
		}

		public CommandResult Result
		{
			get { return m_CommandResult; }
		}

		public Int32 PayloadSize
		{
			get { return m_PayloadSize; }
		}

		public Byte[] Payload
		{
			get { return m_Payload; }
		}
		#endregion
	}
	#endregion
}
