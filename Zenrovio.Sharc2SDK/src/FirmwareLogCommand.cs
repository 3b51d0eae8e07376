using System.Text;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Get Log command
	/// </summary>

	internal class FirmwareLogCommand
	{
		#region Member Variables
		
		/// <summary>
		/// Member constants
		/// </summary>
		public enum Constants
		{
			/// <summary>
			/// This ID is never sent because GetLog does nothing.
			/// </summary>
			CommandID = 0x0104
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "FirmwareLogCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		static string ClassName {get{return m_myClassName;}}

		/// <summary>
		/// Member variable definitions
		/// </summary>
		private byte[] m_logData;
		private int m_logDataSize;

		#endregion
		
		#region Constructors
		/// <summary>
		/// Constructor of the Firmware Log Command
		/// </summary>
		public FirmwareLogCommand() 
		{
			// Nothing in this class fills these fields, so WriteDataToLog always takes the no data
			// branch.
			m_logData = null;
			m_logDataSize = 0;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Method to build and perform the Get Log command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		public void GetLog(USBProgrammer Programmer)
		{
		}

		/// <summary>
		/// Method to write the firmware log data in the log file
		/// </summary>
		public void WriteDataToLog()
		{
			if((LogData != null) && (LogDataSize > 0))
			{
				// Bytes are decoded as ASCII; any byte above 127 becomes a question mark in the
				// log.
				Logger.Instance.Log(ClassName, "WriteDataToLog", Encoding.ASCII.GetString(LogData));
			}
			else
			{
				Logger.Instance.Log(ClassName, "WriteDataToLog", "NO DATA IN THE FIRMWARE LOG");
			}
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Property to get the log data buffer
		/// </summary>
		public byte[] LogData
		{
			get
			{
				return m_logData;
			}
		}

		/// <summary>
		/// Property to get the log data size
		/// </summary>
		public int LogDataSize
		{
			get
			{
				return m_logDataSize;
			}
		}

		#endregion
	}
}
