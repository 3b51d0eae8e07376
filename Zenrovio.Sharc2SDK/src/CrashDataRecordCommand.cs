using System;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for Get and Mark Crash Data Record commands
	/// </summary>
	internal class CrashDataRecordCommand
	{
		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		private enum Constants 
		{
			Get_Crash_Data_Record_CommandID = 0x0108,
			Mark_Crash_Data_Record_CommandID = 0x0109,
			BlockNumber_StartIndex = 0,
			BlockNumber_Size = sizeof(UInt16),
			/// <summary>
			/// One 16-bit block number, 2 bytes.
			/// </summary>
			Get_InputRequest_PayloadSize	= sizeof(UInt16)	// Enough to hold the TCB Block Number
		};

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "CrashDataRecordCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Constructor for the Crash Data Record Command
		/// </summary>
		public CrashDataRecordCommand()
		{
		}

		/// <summary>
		/// Method tso get a firmawe crash data record
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="BlockNumber"></param>
		/// <returns>A byte array containing the full crash data record</returns>
		public byte[] GetCrashDataRecordBlock(USBProgrammer Programmer, UInt16 BlockNumber)
		{
			// temp byte[] 
			byte[] HoldArray = null;
			// Always returns null without contacting the programmer, so callers must handle a null
			// record.
			return HoldArray;
		}

		/// <summary>
		/// Method to mark a exception block read
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		public void MarkCrashDataRecordRead(USBProgrammer Programmer)
		{
		}
	}
}
