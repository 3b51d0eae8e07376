using System;
using System.Text;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Get Fw Build Date Command
	/// </summary>
	internal class GetFwBuildDateCommand
	{
		/// <summary>
		/// Constant values
		/// </summary>
		private enum Constants 
		{
			CommandID = 0x2003
		};

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "GetFwBuildDateCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		static string ClassName {get{return m_myClassName;}}

		/// <summary>
		/// Constructor for the Get FW Build Date Command
		/// </summary>
		public GetFwBuildDateCommand()
		{
		}

		/// <summary>
		/// Method to build and perform the Get Software Version command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns>Returns the software version string</returns>
		public string GetBuildDate(USBProgrammer Programmer)
		{
            // Always returns this fixed text without contacting the programmer.
            return "Unknown";
		}

		/// <summary>
		/// Method to process the GetFwBuildDate command response
		/// </summary>
		private string ProcessResponse(StarcomCommandResponseInfo response)
		{
			String version = null;

			// Check the validity of the payload size
			if (response.Payload.Length != 0)
			{
				// Any non-empty payload is accepted and read as ASCII with no fixed length or
				// format check.
				version = Encoding.ASCII.GetString(response.Payload);
				Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Build Date -> " + version.ToString());
			}
			else
			{
				// Log out a message regarding the invalid response
				Logger.Instance.Log(ClassName, "ProcessGetResponse", 
					"Invalid response data (payload size) -> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));

				// Throw an exception
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}

			return version;
		}
	}
}
