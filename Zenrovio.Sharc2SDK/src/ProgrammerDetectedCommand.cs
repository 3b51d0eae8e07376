/*
 * Queries and clears the programmer's record of whether another programmer was detected. Both
 * methods use command 0x110A with the login handle. Their one-byte request tells the device
 * whether to only report (0) or to clear (1). For a query, the reply must be exactly five bytes: a
 * status byte followed by a four-byte time since detection. The method returns true and passes
 * that time out only when the status is 0x01, and any other reply size throws
 * InvalidDataException.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class ProgrammerDetectedCommand
    {
        private const String m_myClassName = "ProgrammerDetectedCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        /// <summary>
        /// Payload of the response from getting a SHARC USB command
        /// </summary>
        private struct ProgrammerDetectedResponseInfo
        {
            /// <summary>
            /// Byte 0 of the reply. Only 0x01 counts as detected, and every other value is treated
            /// as not detected without error.
            /// </summary>
            public byte m_DetectedStatus;
            public UInt32 m_TimeSinceDetected;

            public static Int32 GetSizeOf
            {
                get { return 5; }
            }

            public ProgrammerDetectedResponseInfo(byte[] data)
            {
                this.m_DetectedStatus = data[0];
                this.m_TimeSinceDetected = HelperMethods.GetUInt32FromByteBuffer(data, 1);
            }
        }

        /// <summary>
        /// CLEAR_DETECTED_DATA and PROGRAMMER_DETECTED share the value 0x01, but they apply to
        /// opposite directions: the request byte and the reply status.
        /// </summary>
        private enum Constants
        {
            AnotherSharcDetected_CommandID = 0x110A,

            PROGRAMMER_DETECTED = 0x01,

            CLEAR_DETECTED_DATA = 0x01,
            DONTCLEAR_DETECTED_DATA = 0x00,
        }
        #endregion
        public ProgrammerDetectedCommand()
        {
        }

        public Boolean GetProgrammerDetected(USBProgrammer Programmer, out UInt32 TimeSinceDetected)
        {
            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "GetProgrammerDetected", Logger.SF.Enter);

            // This literal zero is the request byte that means do not clear, so the query leaves
            // the device's detection record in place.
            byte[] PayloadData = new byte[] {0};
                                            
            StarcomCommandResponseInfo StarcomResponse = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.AnotherSharcDetected_CommandID
                                                                , Programmer.GetLoginHandle(), (UInt16)PayloadData.Length, PayloadData);

            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "GetProgrammerDetected", "Performed a get another programmer detected command");

            Boolean RetVal = ParseGetProgrammerDetectedResponse(StarcomResponse, out TimeSinceDetected);

            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "GetProgrammerDetected", Logger.SF.Exit);

            return RetVal;
        }

        public void ClearProgrammerDetected(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "ClearProgrammerDetected", Logger.SF.Enter);

            // The same command with request byte 1 clears the record. The reply is not examined.
            byte[] PayloadData = new byte[]{ (byte)Constants.CLEAR_DETECTED_DATA };

            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.AnotherSharcDetected_CommandID
                , Programmer.GetLoginHandle(), (UInt16)PayloadData.Length, PayloadData);

            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "ClearProgrammerDetected", "Performed a clear another programmer detected command");

            Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "ClearProgrammerDetected", Logger.SF.Exit);
        }

        private Boolean ParseGetProgrammerDetectedResponse(StarcomCommandResponseInfo response, out UInt32 TimeSinceDetected)
        {
            Boolean RetVal = false;
            // The out value is zeroed first, so callers see 0 whenever the result is false,
            // including when the status byte is not 0x01.
            TimeSinceDetected = 0;
            // The reply length must equal GetSizeOf exactly, so a six-byte reply is rejected just
            // like a four-byte one.
            if (response.PayloadSize == ProgrammerDetectedResponseInfo.GetSizeOf)
            {
                ProgrammerDetectedResponseInfo ProgrammerInfo = new ProgrammerDetectedResponseInfo(response.Payload);
                // The time is read only in this branch, so a stale or nonzero time from an
                // undetected status is not passed out.
                if (ProgrammerInfo.m_DetectedStatus == (UInt32)Constants.PROGRAMMER_DETECTED)
                {
                    RetVal = true;
                    TimeSinceDetected = ProgrammerInfo.m_TimeSinceDetected;
                }
            }
            else
            {
                Logger.Instance.Log(ProgrammerDetectedCommand.ClassName, "ParseGetProgrammerDetectedResponse", "Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return RetVal;
        }
    }  // <<== end class ProgrammerDetectedCommand
}
