using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the get maximum message size command report.
    /// It sends it to the Speed Port Programmer, and parses the
    /// response.  It exposes the response data to allow a user 
    /// to query the the firmware for Maximum Size of the message.
    /// </summary>
    internal class GetMaxMsgSizeCommand
    {
        /// <summary>
        /// Public unlike the other command enums; the payload is one UInt16 at offset 0, so a valid
        /// response needs at least 2 bytes.
        /// </summary>
        public enum Constants
        {
            CommandID = 0x0006,

            MaxMessageSize_StartIndex = 0, // UInt16
            MaxMessageSize_Size = 2,

            OutputResponse_PayloadSize = (MaxMessageSize_StartIndex + MaxMessageSize_Size),
        }

        private const string m_myClassName = "GetMaxMsgSizeCommand";

        private UInt32 m_maxMsgSize;

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }


        /// <summary>
        /// Holds the maximum number of bytes per command report
        /// </summary>
        private UInt32 MaxMessageSize
        {
            get
            {
                return m_maxMsgSize;
            }
            set
            {
                m_maxMsgSize = value;
            }
        }


        /// <summary>
        /// Constructor does nothing now.
        /// </summary>
        public GetMaxMsgSizeCommand()
        {

        }

        /// <summary>
        /// This function takes in the hid device and performs the get max message size.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns>the result of the get max command operation</returns>
        public UInt32 GetMaxMsgSize(USBProgrammer Programmer)
        {
            Logging.Logger.Instance.Log(ClassName, "GetMaxMsgSize", "ENTER");

            // create the command object, perform the command and evaluate the response
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(Programmer, 
            (UInt16) Constants.CommandID);
            Logging.Logger.Instance.Log(ClassName, "GetMaxMsgSize", "Performed a get max message size");
            ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, "GetMaxMsgSize", "EXIT");

            // Returns the value parsed by ProcessResponse; an invalid response throws before this
            // line is reached.
            return MaxMessageSize;
        }

        /// <summary>
        /// This function takes a waits for a response from the device, then 
        /// processes the response.
        /// </summary>
        private void ProcessResponse(CommandResponseInfo response)
        {
            // Bytes past the first two are ignored, so a longer payload is accepted.
            if (response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                // The value read is 16 bits wide and widened into the UInt32 property, so it never
                // exceeds 65535.
                MaxMessageSize = CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload, (Int32) Constants.MaxMessageSize_StartIndex);
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Max Message Size -> " + MaxMessageSize.ToString(CultureInfo.InvariantCulture));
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
