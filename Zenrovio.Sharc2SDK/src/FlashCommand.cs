using System;
using System.Globalization;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Flash Commands
	/// </summary>
	internal class FlashCommand
	{
		/// <summary>
		/// Member constants
		/// </summary>
		private enum CommandIDs 
		{
			/// <summary>
			/// Flash command IDs; the request layouts differ per command, as set out below.
			/// </summary>
			EraseFlash_CommandID = 0xF100,

			ProgramFlashWord_CommandID = 0xF101,

			ReadFlashWord_CommandID = 0xF102
		}

		/// <summary>
		/// Member sizing
		/// </summary>
		private enum InputRequest 
		{
			Offset_StartIndex	= 0,
			Offset_Size			= sizeof(UInt32),

			/// <summary>
			/// The value follows the four-byte offset, so it starts at byte 4.
			/// </summary>
			Value_StartIndex	= Offset_StartIndex + Offset_Size,
			Value_Size			= sizeof(UInt16),

			/// <summary>
			/// Erase carries only the offset here; the size byte is added separately when the
			/// buffer is built.
			/// </summary>
			Erase_PayloadSize	= Offset_Size,
			Read_PayloadSize	= sizeof(UInt32),
			/// <summary>
			/// 4 + 2 = 6 bytes for a program word request.
			/// </summary>
			Program_PayloadSize	= Offset_Size + Value_Size
		}

		private enum OutputRequest 
		{
			Value_StartIndex	= 0,
			Value_Size			= sizeof(UInt16),

			/// <summary>
			/// A read returns exactly one 16-bit word.
			/// </summary>
			Read_PayloadSize	= sizeof(UInt16)
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "FlashCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		static string ClassName {get{return m_myClassName;}}

		/// <summary>
		/// Constructor for the Flash Command
		/// </summary>
		public FlashCommand()
		{
		}

		/// <summary>
		/// Method to build and perform a erase flash command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="Offset">Offset in flash to write to</param>
		/// <param name="Size">Size of the data</param>
		public  void EraseFlash(USBProgrammer Programmer, UInt32 Offset, FLASH_SIZE Size)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "EraseFlash", "ENTER");

			// Holding variables
			byte[]						requestBuffer	= new byte[sizeof(byte) + (int)FlashCommand.InputRequest.Erase_PayloadSize];
			// Buffer is 1 + 4 = 5 bytes: the FLASH_SIZE byte at index 0, then the offset at 1 to
			// 4.
			StarcomCommandResponseInfo	response;

			// The size byte leads, the offset follows it
			requestBuffer[0] = (byte)Size;
			// The offset index is shifted by one because the size byte comes first, unlike the
			// program and read layouts.
			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, sizeof(byte) + (int)FlashCommand.InputRequest.Offset_StartIndex, Offset);

			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FlashCommand.CommandIDs.EraseFlash_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "EraseFlash", "Performed an erase flash command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "EraseFlash", "EXIT");
		}

		/// <summary>
		/// Method to build and perform a program flash word command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="Offset">Offset in flash to write to</param>
		/// <param name="Value">Word to write to flash</param>
		public void ProgramWord(USBProgrammer Programmer, UInt32 Offset, UInt16 Value)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "ProgramWord", "ENTER");

			// Holding variables
			byte[]						requestBuffer = new byte[(int)FlashCommand.InputRequest.Program_PayloadSize];
			StarcomCommandResponseInfo	response;

			// Offset at bytes 0 to 3 and value at 4 to 5, with no leading size byte.
			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, (int)FlashCommand.InputRequest.Offset_StartIndex, Offset);
			HelperMethods.CopyUInt16ToByteBuffer(requestBuffer, (int)FlashCommand.InputRequest.Value_StartIndex, Value);


			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FlashCommand.CommandIDs.ProgramFlashWord_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "ProgramWord", "Performed a program flash word command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "ProgramWord", "EXIT");
		}

		/// <summary>
		/// Method to build and perform a read flash word command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="Offset">Offset in flash to read from</param>
		/// <returns>Value read from flash</returns>
		public UInt16 ReadWord(USBProgrammer Programmer, UInt32 Offset)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "ReadWord", "ENTER");

			// Holding variables
			byte[] requestBuffer = new byte[(int)FlashCommand.InputRequest.Read_PayloadSize];
			StarcomCommandResponseInfo response;
			UInt16 value = 0;

			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, (int)FlashCommand.InputRequest.Offset_StartIndex, Offset);

			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FlashCommand.CommandIDs.ReadFlashWord_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "ReadWord", "Performed a read word command");

			// Process the response
			value = ProcessResponse(response);

			// Exiting the method
			Logger.Instance.Log(ClassName, "ReadWord", "EXIT");

			return value;
		}

		/// <summary>
		/// Member method to process the response
		/// </summary>
		/// <param name="response">Response object</param>
		private UInt16 ProcessResponse(StarcomCommandResponseInfo response)
		{
			UInt16 value = 0;

			// Check the validity of the payload size
			if (response.PayloadSize == (UInt16)OutputRequest.Read_PayloadSize)
			{
				// Only reached when the payload is exactly 2 bytes, so reading at index 0 stays in
				// range.
				value = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (int)OutputRequest.Value_StartIndex);

				Logger.Instance.Log(ClassName, "ProcessResponse", "Value Read -> " + value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Log out a message regarding the invalid response
				Logger.Instance.Log(ClassName, "ProcessResponse", 
					"Invalid response data (payload size)-> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));

				// Throw an exception
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}

			return value;
		}
	}
}
