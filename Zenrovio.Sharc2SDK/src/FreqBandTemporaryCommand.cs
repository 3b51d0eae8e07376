using System;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Set and Get Temporary Frequency Band commands
	/// </summary>
	internal class FreqBandTemporaryCommand
	{
		/// <summary>
		/// Structure to hold set Temp. Frequencey Band request data
		/// </summary>
		/// 
		private struct SetTemporaryRFProfileRequestInfo
		{
			/// <summary>
			/// One byte, the temporary profile; ToByteArray relies on this size.
			/// </summary>
			private int GetSizeOf { get { return sizeof(byte); } }

			public byte		m_TempProfile;	

            /// <summary>
            /// Cross platorm structure constructor
            /// </summary>
            /// <param name="TempProfile"></param>

			public SetTemporaryRFProfileRequestInfo(byte TempProfile)
			{
				m_TempProfile = TempProfile;
			}

			/// <summary>
			/// Convert to byte array
			/// </summary>
			/// <returns>byte array</returns>
			public byte[] ToByteArray()
			{
				// Create the byte array
				byte[] requestBuffer = new byte[ GetSizeOf ]; 
				// Copy the temporary profile value to the request
				requestBuffer[0] = m_TempProfile;

				// return the array
				return requestBuffer;
			}
		}

		/// <summary>
		/// Structure to hold the Temp Freq Band response data
		/// </summary>
		private struct GetTemporaryRFProfileResponseInfo
		{
			/// <summary>
			/// The response must be exactly this one byte or ProcessGetResponse throws.
			/// </summary>
			public static int GetSizeOf { get { return sizeof(byte);} }

            public byte m_TempProfile;

			/// <summary>
			/// Cross platform structure constructor
			/// </summary>
			/// <param name="data">A byte array</param>
			public GetTemporaryRFProfileResponseInfo(byte[]	data, int dataIndex)
			{
                // The caller must ensure dataIndex is inside data.
                m_TempProfile = data[dataIndex];
			}
		}

		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		private enum Constants 
		{
			SetTemporaryFreqBand_CommandID = 0x210A,

			GetTemporaryFreqBand_CommandID = 0x210B
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "FreqBandTemporaryCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		static string ClassName {get{return m_myClassName;}}

		/// <summary>
		/// Constructor for the Frequency Temporary Band Command
		/// </summary>
		public FreqBandTemporaryCommand()
		{
		}

		/// <summary>
		/// Method to to build and perform a set temporary frequency band command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <param name="TempFrequencyBandID">Temporary frequency band</param>
		public void SetTemporaryFrequencyBand(USBProgrammer Programmer, byte TempFrequencyBandID)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "ENTER");

			// Holding variables
			SetTemporaryRFProfileRequestInfo	setTmpFrequencyBandRequest	=  new SetTemporaryRFProfileRequestInfo(TempFrequencyBandID);
			// The one-byte array holds only the temporary profile.
			byte[]								requestBuffer				=  setTmpFrequencyBandRequest.ToByteArray();

			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FreqBandTemporaryCommand.Constants.SetTemporaryFreqBand_CommandID, Programmer.GetLoginHandle(), (UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "Performed a set temporary frequency band command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "EXIT");
		}
		
		/// <summary>
		/// Method to to build and perform a get temporary frequency band command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns>The value of the frequency band</returns>
		public byte GetTemporaryFrequencyBand(USBProgrammer Programmer)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "ENTER");

			// Holding variables
			byte value = 0;
			// Unlike FreqBandCommand, the get request here carries no payload.
			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)FreqBandTemporaryCommand.Constants.GetTemporaryFreqBand_CommandID, Programmer.GetLoginHandle());

			// Write out to the log
			Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "Performed a get frequency band command");

			// Process the response
			value = ProcessGetResponse(response);

			// Exiting the method
			Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "EXIT");

			return value;
		}

		/// <summary>
		/// Method to process the GetFrequencyBand command response
		/// </summary>
		private byte ProcessGetResponse(StarcomCommandResponseInfo response)
		{
			byte value = 0;

			// Check the validity of the payload size
			if (response.PayloadSize == FreqBandTemporaryCommand.GetTemporaryRFProfileResponseInfo.GetSizeOf)
			{
				// Holding variables
				GetTemporaryRFProfileResponseInfo info  =  new GetTemporaryRFProfileResponseInfo(response.Payload,0);
			
				// Take the temporary profile from the response
				value		= info.m_TempProfile;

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
