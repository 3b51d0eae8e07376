using System;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Firmare Image Slot Commands
	/// </summary>
	internal class FirmwareImageSlotCommand
	{
		/// <summary>
		/// Member constants
		/// </summary>
		private enum Constants 
		{
			// Command ID Codes
			GetAvailableSlot_CommandID = 0x2000,
			/// <summary>
			/// 0x2001 is used by the write firmware record command, which is why this block skips
			/// it.
			/// </summary>
			CommitSlot_CommandID = 0x2002,

			// Member variable values
			// Each image slot have a single byte identifier
			SlotID_StartIndex				= 0,
			/// <summary>
			/// One byte identifies the slot, so the response payload must be exactly one byte.
			/// </summary>
			SlotID_Size						= sizeof(byte),

			// Output response payload size value
			OutputResponse_PayloadSize		= sizeof(byte)
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string m_myClassName = "FirmwareImageSlotCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Firmware Image Slot ID
		/// </summary>
		private IMAGE_SLOT_IDENTIFIER SlotID;

		/// <summary>
		/// Constructor for the Firmware Image Slot Command
		/// </summary>
		public FirmwareImageSlotCommand()
		{
			// INVALID stays until a get available slot response is parsed, so a fresh instance
			// reports no slot.
			SlotID = IMAGE_SLOT_IDENTIFIER.INVALID;
		}

		/// <summary>
		/// Method to build and perform th Get Firmware Slot Image command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns></returns>
		public IMAGE_SLOT_IDENTIFIER GetAvailableSlot(USBProgrammer Programmer)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "GetAvailableSlot", "ENTER");

			// Holding variables
			StarcomCommandResponseInfo	response		= null;

			// The request has no payload; the slot is chosen by the programmer.
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FirmwareImageSlotCommand.Constants.GetAvailableSlot_CommandID,  Programmer.GetLoginHandle());

			// Write out to the log
			Logger.Instance.Log(ClassName, "GetAvailableSlot", "Performed a get available firmware image slot command");

            // Throws on a bad size or an identifier other than 0 or 1, leaving SlotID unchanged.
            ProcessResponse(response);
			// Exiting the method
			Logger.Instance.Log(ClassName, "GetAvailableSlot", "EXIT");

			// Returns the slot stored on this instance, so a later call overwrites what an earlier
			// one returned.
			return SlotID;
		}

		/// <summary>
		/// Method to build and perform th Commit Firmware Slot Image command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns></returns>
		public void CommitSlot(USBProgrammer Programmer)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "CommitSlot", "ENTER");

			// Holding variables
			StarcomCommandResponseInfo	response		= null;

			// Commit sends no slot ID; the programmer commits whichever slot it chose.
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FirmwareImageSlotCommand.Constants.CommitSlot_CommandID,  Programmer.GetLoginHandle());

			// Write out to the log
			Logger.Instance.Log(ClassName, "CommitSlot", "Performed a commit firmware image slot command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "CommitSlot", "EXIT");
		}

		/// <summary>
		/// Method to process the response
		/// </summary>
		/// <param name="response">Response object</param>
		private void ProcessResponse(StarcomCommandResponseInfo response)
		{
			// Check the validity of the payload size
			if (response.PayloadSize == (UInt16)FirmwareImageSlotCommand.Constants.OutputResponse_PayloadSize)
			{
				// Check the actual image slot identifier
				if(response.Payload[(int)FirmwareImageSlotCommand.Constants.SlotID_StartIndex] == 0)
					SlotID = IMAGE_SLOT_IDENTIFIER.ZERO;
				else if(response.Payload[(int)FirmwareImageSlotCommand.Constants.SlotID_StartIndex] == 1)
					SlotID = IMAGE_SLOT_IDENTIFIER.ONE;
				else
				{
					// Log out a message regarding the invalid response
					Logger.Instance.Log(ClassName, "ProcessResponse", 
						"Invalid response data (image slot identifier)-> " + 
						response.Payload[(int)FirmwareImageSlotCommand.Constants.SlotID_StartIndex].ToString(CultureInfo.InvariantCulture));

					// Throw an exception
					throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid image slot identifier -> " + 
						response.Payload[(int)FirmwareImageSlotCommand.Constants.SlotID_StartIndex].ToString(CultureInfo.InvariantCulture));
				}

				// Only reached when the byte was 0 or 1, so SlotID is ZERO or ONE here.
				Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Image Slot ID -> " + SlotID.ToString());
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
		}
	}
}
