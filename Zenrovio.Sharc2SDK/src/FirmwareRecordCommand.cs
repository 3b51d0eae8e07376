using System;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Firmware Record Commands
	/// </summary>
	internal class FirmwareRecordCommand
	{
		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		private enum Constants {
			Write_CommandID = 0x2001
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string m_myClassName = "FirmwareRecordCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Constructor for the Firmware Record Command
		/// </summary>
		public FirmwareRecordCommand()
		{
		}

		/// <summary>
		/// Method to build and perform the Write Firmware Record command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="RecordData">data to be passed to the firmware</param>
		public void WriteRecord(USBProgrammer Programmer, byte[] RecordData)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "WriteRecord", "ENTER");

			// Holding variables

			StarcomCommandResponseInfo	response		= null;

			// The cast to UInt16 truncates a record longer than 65535 bytes, so records must stay
			// under that size; a null RecordData throws here.
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FirmwareRecordCommand.Constants.Write_CommandID, Programmer.GetLoginHandle(), (UInt16)RecordData.Length, RecordData);

			// Write out to the log
			Logger.Instance.Log(ClassName, "WriteRecord", "Performed a write record command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "WriteRecord", "EXIT");
		}
	}
}
