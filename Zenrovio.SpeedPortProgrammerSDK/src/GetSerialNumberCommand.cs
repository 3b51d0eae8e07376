using System;
using System.Globalization;
using System.Text;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the get serial number command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the  response 
    /// data to allow a user to query the serial number.
    /// </summary>
    internal class GetSerialNumberCommand
    {
        private enum Constants 
        { 
            CommandID = 0x0015,

            /// <summary>
            /// Offset 2 holds the string length and the ASCII text starts at offset 3.
            /// </summary>
            OutputResponse_StartIndex = 0x03,

            OutputResponse_PayloadSize = (OutputResponse_StartIndex),

        }

        private const string m_myClassName = "GetSerialNumberCommand";

        private string m_SerialNumber;

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Holds serial number read from programmer
        /// </summary>
        private string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
            set
            {
                m_SerialNumber = value;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        public GetSerialNumberCommand(){}

        /// <summary>
        /// This function takes in the hid device and reads the serial number.
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns>the serial number of the programmer</returns>
        public string GetSerialNumber(USBProgrammer programmer)
        {
            Logging.Logger.Instance.Log(ClassName, "GetSerialNumber", "ENTER");
            // create the command object, perform the command and evaluate the response
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(programmer, 
                (UInt16) Constants.CommandID);
            Logging.Logger.Instance.Log(ClassName, "GetSerialNumber", "Performed a Get Serial Number command");
            ProcessResponse(responseInfo);

            Logging.Logger.Instance.Log(ClassName, "GetSerialNumber", "EXIT");
            return SerialNumber;
        }

        /// <summary>
        /// This function takes a waits for a response from the device, then 
        /// processes the response.
        /// </summary>
        private void ProcessResponse(CommandResponseInfo response)
        {
            // The check only ensures the length byte at offset 2 exists; the length it states is
            // not checked against the payload size.
            if(response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                // Reads Payload[2] characters from offset 3, and Trim('\0') drops padding NULs.
                // For example, a length byte of 8 reads payload bytes 3 to 10.
                SerialNumber = Encoding.ASCII.GetString(response.Payload, 
                    (Byte)Constants.OutputResponse_StartIndex, 
                    (Int32)response.Payload[2]).Trim('\0');
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Data read -> " + SerialNumber);
            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
        }
    }
}
