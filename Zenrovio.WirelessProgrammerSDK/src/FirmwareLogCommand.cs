using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Linq;
using System.Text;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get and Clear Firmware Log commands.
    /// </summary>
    internal class FirmwareLogCommand
    {
        private const string m_myClassName = "FirmwareLogCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        public enum Constants : int
        {
            CommandID = 0x0104                  // Command ID of get firmware log command
        }


        // Member variables
        private byte[] m_logData;
        private int m_logDataSize;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareLogCommand()
        {
            // LogData stays null and LogDataSize stays 0 until GetLog succeeds.
            m_logData = null;
            m_logDataSize = 0;
        }

        /// <summary>
        /// This method gets the firmware log from the USB wireless programmer.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public void GetLog(USBProgrammer Programmer)
        {
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "GetLog", "ENTER");

            Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                  (UInt16)Constants.CommandID,
                                                                  Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetLog", "Performed a get firmware log command");

            // The size and the buffer are stored together, because WriteDataToLog needs both to
            // decide whether there is data.
            m_logDataSize = Response.PayloadSize;
            // The response payload array is stored by reference, so LogData exposes that array.
            m_logData = Response.Payload;

            Logger.Instance.Log(ClassName, "GetLog", "EXIT");
        }

        /// <summary>
        /// This method (delimiter not defined in communication protocol) writes the log data into the SDK log.
        /// It is the responsibility of the upper layer to store or display the firmware log data
        /// in the application logs, if required.
        /// </summary>
        public void WriteDataToLog()
        {
            // A null buffer or a zero size writes a placeholder line instead of throwing.
            if (LogData != null && LogDataSize > 0)
            {
                // The whole payload is decoded as ASCII into a single log entry. Under .NET ASCII
                // decoding, bytes above 0x7F become '?'.
                Logger.Instance.Log(ClassName, "WriteDataToLog", System.Text.Encoding.ASCII.GetString(LogData));
            }
            else
            {
                Logger.Instance.Log(ClassName, "WriteDataToLog", "NO DATA IN THE FIRMWARE LOG");
            }
        }

        /// <summary>
        /// Firmware log data property.
        /// </summary>
        public byte[] LogData
        {
            get
            {
                return m_logData;
            }
        }

        public int LogDataSize
        {
            get
            {
                return m_logDataSize;
            }
        }
    }
}
