using System;
using System.Text;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for Get Bootloader Version Commands
	/// </summary>
	internal class GetBootLoaderVersionCommand
	{
		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		private enum Constants 
		{
			CommandID	= 0x010A,

			// Member variable values
			Version_StartIndex				= 0,
			/// <summary>
			/// Two 16-bit parts, one 32-bit part and one 16-bit part: 2 + 2 + 4 + 2 = 10 bytes.
			/// </summary>
			Version_Size					= 10,

			// Output response payload size value
			OutputResponse_PayloadSize		= 10
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "GetBootLoaderVersionCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Constructor for the Get BootLoader Version Command
		/// </summary>
		public GetBootLoaderVersionCommand()
		{
		}

		/// <summary>
		/// Method to build and perform the Get BootLoader Version command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns>Returns the software version string</returns>
		public string GetVersion(USBProgrammer Programmer)
		{
			// Always returns an empty string without contacting the programmer.
			return "";
		}

		/// <summary>
		/// Method to Process the GetVersion command response
		/// </summary>
		private string ProcessResponse(StarcomCommandResponseInfo response)
		{
			String version = null;

			// Check the validity of the payload size
			if (response.PayloadSize == (UInt16)GetBootLoaderVersionCommand.Constants.OutputResponse_PayloadSize)
			{
				version = BuildString(response.Payload);
				Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Version -> " + version.ToString());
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
			return version;
		}

		/// <summary>
		/// Method to put together the BootLoader Version as a single string
		/// </summary>
		/// <returns></returns>
		private string
			BuildString(byte[] Data)
		{
			// Holding variables
			StringBuilder version = new StringBuilder();

			version.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 0).ToString(CultureInfo.InvariantCulture));
			version.Append(".");
			version.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 2).ToString(CultureInfo.InvariantCulture));
			version.Append(".");
			version.Append(HelperMethods.GetUInt32FromByteBuffer(Data, 4).ToString(CultureInfo.InvariantCulture));
			version.Append(".");
			version.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 8).ToString(CultureInfo.InvariantCulture));

			// Return the string 
			return version.ToString();
		}

	}
}
