using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the i2c write command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the  response 
    /// data to allow a user to query the i2c status, etc., etc...
    /// </summary>
    internal class I2CWriteCommand
    {

        private enum Constants 
        { 
            CommandID = 0x0031,

            OutputResponse_PayloadSize = 0x08,

            OutputResponse_ResultCodeIndex = 0x06,
        }

        private const string m_myClassName = "I2CWriteCommand";

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        private I2CWriteCommand()
        {
        }

        /// <summary>
        /// This function takes in the hid device and performs an i2c write.
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns>if the i2c operation succeeded.</returns>
        public static bool I2CWrite(USBProgrammer programmer, byte channel, byte slaveAddress, byte[] data)
        {
            Logging.Logger.Instance.Log(ClassName, "I2CWrite", "ENTER");
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(programmer, 
                (UInt16) Constants.CommandID, programmer.GetLoginHandle(), slaveAddress, (UInt16)data.Length, channel, data);
            Logging.Logger.Instance.Log(ClassName, "I2CWrite", "Performed an I2C Write command");
            bool ret = ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, "I2CWrite", "EXIT");
            return ret;
        }

        /// <summary>
        /// This function takes a waits for a response from the device, then 
        /// processes the response.
        /// </summary>
        private static bool ProcessResponse(CommandResponseInfo response)
        {
            bool retval = false;
            // A result code at offset 6 needs 8 payload bytes in total.
            if(response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                // Check for a true in the offset[6]
                retval = !(BitConverter.ToBoolean(response.Payload, 6));
                // The method either returns true or throws, so callers never receive false from a
                // parsed response.
                if(!retval)
                {
                    throw response.CreateException(response.Payload[6], ClassName);
                }
            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
            return retval;
        }
    }
}
