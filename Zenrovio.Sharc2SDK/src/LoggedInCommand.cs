/*
 * Asks the programmer whether the current login handle is still valid. LoggedIn sends command
 * 0x0202 with the handle and no payload. ProcessResponse then requires a reply of exactly one
 * byte, reading 0x01 as true and 0x00 as false. Any other byte value or reply length is logged and
 * raised as InvalidDataException, so the method returns only true or false.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class LoggedInCommand
    {
        private const String m_myClassName = "LoggedInCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        private enum Constants
        {
            CommandID = 0x0202,

            CmdResult_StartIndex = 0,
            CmdResult_Size = 1,

            CmdResult_TRUE = 0x01,
            CmdResult_FALSE = 0x00,

            OutputResponse_PayloadSize = 1,
        }
        #endregion
        public LoggedInCommand()
        {
        }

        public Boolean LoggedIn(USBProgrammer Programmer)
        {
            Logger.Instance.Log(LoggedInCommand.ClassName, "LoggedIn", Logger.SF.Enter);

            // The handle being checked is whatever Programmer.GetLoginHandle returns at call time.
            StarcomCommandResponseInfo StarcomResponse = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(LoggedInCommand.ClassName, "LoggedIn", "Performed a logged in command");

            Boolean RetVal = ProcessResponse(StarcomResponse);

            Logger.Instance.Log(LoggedInCommand.ClassName, "LoggedIn", Logger.SF.Exit);

            return RetVal;
        }

        private Boolean ProcessResponse(StarcomCommandResponseInfo response)
        {
            Boolean RetVal = false;

            // The length must match exactly, so a two-byte reply is rejected even if its first
            // byte is valid.
            if (response.PayloadSize == (Int32)Constants.OutputResponse_PayloadSize)
            {
                // Only the first payload byte is read, and it is compared against the TRUE and
                // FALSE codes in turn.
                if (response.Payload[(Int32)Constants.CmdResult_StartIndex]
                    == (byte)Constants.CmdResult_TRUE)
                {
                    RetVal = true;
                    Logger.Instance.Log(LoggedInCommand.ClassName, "ProcessResponse", "Login handle is valid");
                }
                else if (response.Payload[(Int32)Constants.CmdResult_StartIndex]
                    == (byte)Constants.CmdResult_FALSE)
                {
                    RetVal = false;
                    Logger.Instance.Log(LoggedInCommand.ClassName, "ProcessResponse", "Login handle is not valid");
                }
                else
                {
                    // Setting RetVal here has no effect on the caller, because the throw that
                    // follows ends the method.
                    RetVal = false;
                    Logger.Instance.Log(LoggedInCommand.ClassName, "ProcessResponse", "Invalid response data -> "
                        + response.Payload[(Int32)Constants.CmdResult_StartIndex].ToString(CultureInfo.InvariantCulture));
                    throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data -> "
                        + response.Payload[(Int32)Constants.CmdResult_StartIndex].ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                Logger.Instance.Log(LoggedInCommand.ClassName, "ProcessResponse", "Invalid response data (payload size)-> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return RetVal;
        }
    }  // <<== end class LoggedInCommand
}
