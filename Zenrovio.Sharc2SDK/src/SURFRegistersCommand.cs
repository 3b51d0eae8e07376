using System;
using System.IO;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;


namespace Zenrovio.Sharc2SDK
{
	#region Class: SURFRegistersCommand
	/// <summary>
	/// This class is a wrapper for the surf register read and write commands
	/// </summary>
	class SURFRegistersCommand
	{
		#region Constants
		/// <summary>
		/// Command constants
		/// </summary>
		private enum Constants
        {
            /// <summary>
            /// Read and write share one request layout: SURF ID at byte 0, register number at byte
            /// 1 and register count at byte 2. Write data follows from byte 3.
            /// </summary>
            Read_CommandID = 0xF001,
            Write_CommandID = 0xF000,
            SURF_ID_StartIndex = 0,
            SURF_ID_Size = 1,
            Reg_Num_StartIndex = SURF_ID_StartIndex + SURF_ID_Size,
            Reg_Num_Size = 1,
            Reg_Count_StartIndex = Reg_Num_StartIndex + Reg_Num_Size,
            Reg_Count_Size = 1,
            InputRequest_PayloadSize = SURF_ID_Size + Reg_Num_Size + Reg_Count_Size
        }
		#endregion

		#region Private Constants
		private const string m_myClassName = "SURFRegistersCommand";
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
		#region Private Members
		/// <summary>
		/// Carries the count requested by the latest ReadRegisters call on this instance into
		/// ProcessReadResponse, where the reply size is checked against it.
		/// </summary>
		private byte m_RegCountToRead;
		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public SURFRegistersCommand()
		{
			m_RegCountToRead = 0;
		}

		#region Public Methods

		/// <summary>
		/// This method is used to read the registers from the SURFchip. 
		/// </summary>
		/// <param name="Programmer"></param>
		/// <param name="SURF_Id"></param>
		/// <param name="Reg_Number"></param>
		/// <param name="Reg_Count"></param>
		/// <returns>The register values read will be stored in the payload. </returns>
		public byte[] ReadRegisters(USBProgrammer Programmer, byte SURF_Id, byte Reg_Number, byte Reg_Count)
		{
			// This is stored before the request is sent, so the reply check compares against this
			// call's count.
			m_RegCountToRead = Reg_Count;
			Byte[] inputDataBuffer = new byte[(UInt16)Constants.InputRequest_PayloadSize];
			Logger.Instance.Log(ClassName, "ReadRegisters", "ENTER");
			inputDataBuffer[(UInt16)Constants.SURF_ID_StartIndex] = SURF_Id;
			inputDataBuffer[(UInt16)Constants.Reg_Num_StartIndex] = Reg_Number;
			inputDataBuffer[(UInt16)Constants.Reg_Count_StartIndex] = Reg_Count;

			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.Read_CommandID, Programmer.GetLoginHandle(),(ushort)inputDataBuffer.Length,inputDataBuffer);
			Logger.Instance.Log(ClassName, "ReadRegisters", "Performed a SURF register read command");
			ProcessReadResponse(response);
			Logger.Instance.Log(ClassName, "ReadRegisters", "EXIT");
			// With a count of zero the reply has no payload bytes, so this returns null.
			return response.Payload;
		}

		/// <summary>
		/// This method is used to write to the registers of the SURFchip.
		/// </summary>
		/// <param name="Programmer"></param>
		/// <param name="SURF_Id"></param>
		/// <param name="Reg_Number"></param>
		/// <param name="Reg_Count"></param>
		/// <param name="data"></param>
		public void WriteRegisters(USBProgrammer Programmer, byte SURF_Id, byte Reg_Number, byte Reg_Count, byte[] data)
		{
			// Frame payload is 3 + Reg_Count bytes. For example, writing 4 registers sends 7
			// bytes, and data must hold at least Reg_Count bytes or Array.Copy throws.
			Byte[] inputDataBuffer = new byte[(UInt16)Constants.InputRequest_PayloadSize + Reg_Count];
			Logger.Instance.Log(ClassName, "WriteRegisters", "ENTER");
			inputDataBuffer[(UInt16)Constants.SURF_ID_StartIndex] = SURF_Id;
			inputDataBuffer[(UInt16)Constants.Reg_Num_StartIndex] = Reg_Number;
			inputDataBuffer[(UInt16)Constants.Reg_Count_StartIndex] = Reg_Count;
			Array.Copy(data, 0, inputDataBuffer, (UInt16)Constants.InputRequest_PayloadSize, Reg_Count);
			StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.Write_CommandID, Programmer.GetLoginHandle(), (ushort)inputDataBuffer.Length, inputDataBuffer);
			Logger.Instance.Log(ClassName, "WriteRegisters", "Performed a SURF register write command");
			Logger.Instance.Log(ClassName, "WriteRegisters", "EXIT");
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// This method is used to process the response of the surf register read command
		/// </summary>
		/// <param name="response"></param>
		private void ProcessReadResponse(StarcomCommandResponseInfo response)
		{

            // Only the low byte of the reply size is compared, which matches the one-byte register
            // count.
            if ((byte)response.PayloadSize != m_RegCountToRead)
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture)
					+ " Expected data size -> " + m_RegCountToRead.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer");
            }

            Logger.Instance.LogArray(ClassName, "ProcessReadResponse: Response Data", response.PayloadSize, response.Payload);
        }


		#endregion
	}
	#endregion
}
