using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the firmware record command.
    /// </summary>
    internal class FirmwareRecordCommand
    {
        private const string m_myClassName = "FirmwareRecordCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            Write_CommandID  = 0x2001                     // Command ID of firmware record
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FirmwareRecordCommand()
        {
        }

        /// <summary>
        /// This method writes the firmware record to the slot that is available.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="RecordData">The S Record data.</param>
        public void WriteRecord(USBProgrammer Programmer, byte [] RecordData)
        {
            Logger.Instance.Log(ClassName, "WriteRecord", "ENTER");

            // RecordData must not be null. Its length is cast to UInt16, so only lengths up to
            // 65535 are kept whole.
            StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                          (UInt16)Constants.Write_CommandID,
                                                          Programmer.GetLoginHandle(), 
                                                          (UInt16)RecordData.Length,
                                                          RecordData);

            Logger.Instance.Log(ClassName, "WriteRecord", "Performed a write record command");

            Logger.Instance.Log(ClassName, "WriteRecord", "EXIT");
        }
    }

}
