using System;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Set and Get Frequency Band commands
	/// </summary>
	internal class FreqBandCommand
	{
		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		private enum Constants 
		{
			/// <summary>
			/// Set and get use neighbouring IDs; 0x210A and 0x210B are the temporary band commands.
			/// </summary>
			SetFreqBand_CommandID = 0x2103,

			GetFreqBand_CommandID = 0x2104,

			/// <summary>
			/// Band and flag share index 0, so each request holds a single byte.
			/// </summary>
			FreqBand_StartIndex = 0,
			FreqBand_Size		= sizeof(byte),

			FreqBandFlag_StartIndex = 0,
			FreqBandFlag_Size = sizeof(byte),

			Set_InputRequest_PayloadSize	= FreqBand_Size,
			Get_InputRequest_PayloadSize	= FreqBand_Size,
			/// <summary>
			/// Set request, get request and response are all one byte.
			/// </summary>
			OutputResponse_PayloadSize		= FreqBand_Size
		}
		
		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "FreqBandCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		static string ClassName {get{return m_myClassName;}}

		/// <summary>
		/// Constructor for Frequency Band Command
		/// </summary>
		public FreqBandCommand()
		{
		}

		/// <summary>
		/// Method to to build and perform a set frequency band command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="FrequencyBandID">The frequency band ID to be set</param>
		public void SetFrequencyBand(USBProgrammer Programmer, byte FrequencyBandID)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "SetFrequencyBand", "ENTER");

			// Holding variables
			byte[] requestBuffer;

			requestBuffer = new byte[(int)FreqBandCommand.Constants.Set_InputRequest_PayloadSize];
			// The band ID is sent as is, without any range check here.
			requestBuffer[(int)FreqBandCommand.Constants.FreqBand_StartIndex] = FrequencyBandID;

			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FreqBandCommand.Constants.SetFreqBand_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "SetFrequencyBand", "Performed a set frequency band command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "SetFrequencyBand", "EXIT");
		}
		
		/// <summary>
		/// Method to to build and perform a get frequency band command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns>The value of the frequency band</returns>
		public byte GetFrequencyBand(USBProgrammer Programmer)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "ENTER");

			// Holding variables
			byte[] requestBuffer;
			byte value;

			requestBuffer = new byte[(int)FreqBandCommand.Constants.Get_InputRequest_PayloadSize];
			// This overload sends a zero byte, while the profile overload sends the profile value
			// in the same position.
			requestBuffer[(int)FreqBandCommand.Constants.FreqBand_StartIndex] = 0;

			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FreqBandCommand.Constants.GetFreqBand_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "Performed a get frequency band command");

			// Process the response
			value = ProcessGetResponse(response);

			// Exiting the method
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "EXIT");

			return value;
		}

		/// <summary>
		/// Method to to build and perform a get profile frequency band command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="profile">profile for which to get the frequency band</param>
		/// <returns>The value of the frequency band</returns>
		public byte GetFrequencyBand(USBProgrammer Programmer, RF_PROFILE profile)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "ENTER");

			// Holding variables
			byte[] requestBuffer;
			byte value;

			requestBuffer = new byte[(int)FreqBandCommand.Constants.Get_InputRequest_PayloadSize];
			// The RF_PROFILE value is cast to a byte, so profile values must fit in 0 to 255.
			requestBuffer[(int)FreqBandCommand.Constants.FreqBand_StartIndex] = (byte)profile;

			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FreqBandCommand.Constants.GetFreqBand_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "Performed a get frequency band command");

			// Process the response
			value = ProcessGetResponse(response);

			// Exiting the method
			Logger.Instance.Log(ClassName, "GetFrequencyBand", "EXIT");

			return value;
		}

		/// <summary>
		/// Method to process the GetFrequencyBand command response
		/// </summary>
		private byte ProcessGetResponse(StarcomCommandResponseInfo response)
		{
			byte value = 0;

			// Check the validity of the payload size
			if (response.PayloadSize == (UInt16)FreqBandCommand.Constants.OutputResponse_PayloadSize)
			{
				// The payload size has already been checked to be exactly one byte.
				value = response.Payload[(int)FreqBandCommand.Constants.FreqBand_StartIndex];
			}
			else
			{
				// Log out a message regarding the invalid response
				Logger.Instance.Log(ClassName, "ProcessGetResponse", 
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
