using System;
using System.IO;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;


namespace Zenrovio.Sharc2SDK
{
	#region Class: StarcomParameterCommand
	/// <summary>
	/// This class is a wrapper for the setstarcomparameter and getstarcomparameter commands
	/// </summary>
	partial class StarcomParameterCommand
	{
		#region Constants
		/// <summary>
		/// Command constants
		/// </summary>
		private const ushort SetStarcomParameterCommand = 0x1003;
		/// <summary>
		/// Set takes 0x1003 and Get takes 0x1004. Both send the login handle followed by a payload.
		/// </summary>
		private const ushort GetStarcomParameterCommand = 0x1004;

		#endregion

		#region Private Constants
		private const string m_myClassName = "StarcomParameterCommand";
		#endregion

		#region Public Properties
		/// <summary>
		/// This property returns our class name
		/// </summary>
		private static string ClassName
		{
			get { return m_myClassName; }
		}
		#endregion

		#region Public Methods

		public StarcomParameterCommand()
		{
		}

		/// <summary>
		/// This method is used to set a starcom parameter using the set starcom parameter command
		/// </summary>
		/// <param name="Programmer"></param>
		/// <param name="Code"></param>
		/// <param name="Value"></param>
		public void SetStarcomParameter(USBProgrammer Programmer, UInt16 Code, UInt32 Value)
		{
			Logger.Instance.Log(ClassName, "SetStarcomParameter", "ENTER");
			try
			{
				Byte[] dataBuffer = new byte[6];
				dataBuffer[0] = (byte)(Code>> 8);
				dataBuffer[1] = (byte)Code;

				dataBuffer[2] = (byte)(Value>> 24);
				dataBuffer[3] = (byte)(Value >> 16);
				dataBuffer[4] = (byte)(Value >> 8);
				dataBuffer[5] = (byte)Value;

				// The response is not read. A failure result still surfaces as an exception thrown
				// from ExecuteCommand.
				StarcomCommandRequestInfo.PerformCommand(Programmer,SetStarcomParameterCommand,Programmer.GetLoginHandle(),(ushort)dataBuffer.Length,dataBuffer);
				Logger.Instance.Log(ClassName, "SetStarcomParameter", "Performed a SetStarcomParameter command");
			}
			finally
			{
				Logger.Instance.Log(ClassName, "SetStarcomParameter", "EXIT");
			}
		}

		/// <summary>
		/// This method is used to read the value of a starcom parameter using the get starcom parameter command
		/// </summary>
		/// <param name="Programmer"></param>
		/// <param name="Code"></param>
		public UInt32 GetStarcomParameter(USBProgrammer Programmer, UInt16 Code)
		{
			Logger.Instance.Log(ClassName, "GetStarcomParameter", "ENTER");
			try
			{
				// A read request carries only the two-byte parameter code, high byte first.
				Byte[] dataBuffer = new byte[2];
				dataBuffer[0] = (byte)(Code>> 8);
				dataBuffer[1] = (byte)Code;
				StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, GetStarcomParameterCommand, Programmer.GetLoginHandle(),(ushort)dataBuffer.Length,dataBuffer);
				return ProcessReadResponse(response);
			}
			finally
			{
				Logger.Instance.Log(ClassName, "GetStarcomParameter", "EXIT");
			}
		}

        /// <summary>
        /// This method is used to process the response of the starcom parameter command
        /// </summary>
        /// <param name="response"></param>
        private uint ProcessReadResponse(StarcomCommandResponseInfo response)
        {
			// The reply must carry exactly four bytes. Any other size is rejected with
			// InvalidDataException before the bytes are converted.
			if (response.PayloadSize != sizeof(UInt32))
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture)
					+ " Expected data size -> " + sizeof(UInt32).ToString(CultureInfo.InvariantCulture));

                throw new InvalidDataException("Invalid data from the USB wireless programmer");
            }

            Logger.Instance.LogArray(ClassName, "ProcessReadResponse: Response Data", response.PayloadSize, response.Payload);
            return HelperMethods.GetUInt32FromByteBuffer(response.Payload, 0);
        }

		#endregion

 

	}
	#endregion
}
