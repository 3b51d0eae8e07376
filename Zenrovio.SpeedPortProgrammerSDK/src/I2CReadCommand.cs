using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the i2c read command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the  response 
    /// data to allow a user to query the i2c status, etc., etc...
    /// </summary>
    internal class I2CReadCommand
    {
        private enum Constants 
        { 
            CommandID = 0x0032,

            /// <summary>
            /// Read data starts at offset 9; offset 6 is the result code and offsets 7 and 8 hold
            /// the count of bytes read.
            /// </summary>
            OutputResponse_StartIndex = 0x09,

            OutputResponse_PayloadSize = (OutputResponse_StartIndex),

            OutputResponse_ResultCodeIndex = 0x06,

            OutputResponse_BytesReadStartIndex = 0x07,
        }

        private const string m_myClassName = "I2CReadCommand";

        private Byte[] m_DataRead;

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Returns the data read in the i2c read
        /// </summary>
        private Byte[] DataRead
        {
            get
            {
                return m_DataRead;
            }
            set
            {
                m_DataRead = value;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        public I2CReadCommand()
        {
        }

        /// <summary>
        /// This function takes in the hid device and performs a i2c read.
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns>the result of the i2c read operation</returns>
        public Byte[] I2CRead(USBProgrammer programmer, Byte channel, Byte slaveAddress, UInt16 numberOfBytesToRead)
        {
            Logging.Logger.Instance.Log(ClassName, "I2CRead", "ENTER");
            // create the command object, perform the command and evaluate the response
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(programmer, 
                (UInt16) Constants.CommandID, 
                programmer.GetLoginHandle(),
                slaveAddress, 
                numberOfBytesToRead,
                channel,
                null);
            Logging.Logger.Instance.Log(ClassName, "I2CRead", "Performed an I2C Read command");
            ProcessResponse(responseInfo, numberOfBytesToRead);

            Logging.Logger.Instance.Log(ClassName, "I2CRead", "EXIT");
            return DataRead;
        }

        /// <summary>
        /// This function takes a waits for a response from the device, then 
        /// processes the response.
        /// </summary>
        private void ProcessResponse(CommandResponseInfo response, UInt16 numberOfBytesToRead)
        {
            Byte[] data;
            if(response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                // Check for a true in the offset[6]
                if(!(BitConverter.ToBoolean(response.Payload, (Int32) Constants.OutputResponse_ResultCodeIndex)))
                {
                    // The buffer is sized by the count the device reports, while the copy below
                    // uses the count requested, so the two must agree.
                    data = new Byte[CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (Int32) Constants.OutputResponse_BytesReadStartIndex)];
                    System.Array.Copy(response.Payload, (Int32) Constants.OutputResponse_PayloadSize, data, 0, numberOfBytesToRead);
                    Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Data read -> " + data.ToString());
                }
                else
                {
                    // The non-zero result code is turned into an exception by the response object.
                    throw response.CreateException(response.Payload[(Int32) Constants.OutputResponse_ResultCodeIndex], ClassName);
                }

            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
            DataRead = data;
        }
    }
}
