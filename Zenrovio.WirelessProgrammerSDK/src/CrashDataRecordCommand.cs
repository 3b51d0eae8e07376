using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get Crash Data Record and Mark Crash data Record commands.
    /// </summary>
    internal class CrashDataRecordCommand
    {
        private const string m_myClassName = "CrashDataRecordCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            Get_Crash_Data_Record_CommandID = 0x0108,       // Command ID of get crash data record block command

            Mark_Crash_Data_Record_CommandID = 0x0109,      // Command ID of mark crash data record read command

            BlockNumber_StartIndex = 0,                     // Input request start index in message for data block number
            BlockNumber_Size = 2,                           // Size in bytes for data block number

            Get_InputRequest_PayloadSize = 2               // Payload Size of the get crash data
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CrashDataRecordCommand()
        {

        }

        /// <summary>
        /// Returns the crash data record block data.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="BlockNumber">The block number of crash data record block to read</param>
        public byte[] GetCrashDataRecordBlock(USBProgrammer Programmer, UInt16 BlockNumber)
        {
            // The request payload is exactly two bytes, and they hold only the block number.
            byte[] reqInputData = new byte[(int)Constants.Get_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "GetCrashDataRecordBlock", "ENTER");

            // Form command request.
            HelperMethods.CopyUInt16ToByteBuffer(reqInputData, (int)Constants.BlockNumber_StartIndex, BlockNumber);

            // The block number travels in the request payload, and the login handle goes with the
            // command.
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.Get_Crash_Data_Record_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)reqInputData.Length,
                                                                          reqInputData);

            Logger.Instance.Log(ClassName, "GetCrashDataRecordBlock", "Performed a get crash data record block state command");

            Logger.Instance.Log(ClassName, "GetCrashDataRecordBlock", "EXIT");

            // The payload is returned as received, with no length check. The caller must handle an
            // empty or short block.
            return Response.Payload;
        }

        /// <summary>
        /// Sets the mark crash data record read flag in the hardware.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public void MarkCrashDataRecordRead(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "MarkCrashDataRecordRead", "ENTER");

            // The mark command carries no payload, only the command ID and the login handle.
            StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                      (UInt16)Constants.Mark_Crash_Data_Record_CommandID,
                                                      Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "MarkCrashDataRecordRead", "Performed a mark crash data record read state command");

            Logger.Instance.Log(ClassName, "MarkCrashDataRecordRead", "EXIT");
        }
    }
}
