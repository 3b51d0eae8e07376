/*
 * Asks the USB programmer whether any session is logged in and turns the reply into a bool.
 * AnyLoggedIn sends command 0x0203 through StarcomCommandRequestInfo.PerformCommand with no
 * request payload. Unlike the other commands in these files, it also passes no login handle. The
 * response then goes to ProcessResponse, which checks for a one-byte payload and maps that byte to
 * true or false, or throws InvalidDataException.
 */
using Zenrovio.Sharc2SDK.Interop;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
namespace Zenrovio.Sharc2SDK
{
    internal class AnyLoggedInCommand
    {
        #region Constants
        /// <summary>
        /// The reply is a single result byte at index 0, where 1 means someone is logged in and 0
        /// means no one is.
        /// </summary>
        private enum Constants
        {
            CommandID = 0x0203,

            CmdResult_StartIndex = 0,
            CmdResult_Size = 1,

            CmdResult_TRUE = 1,
            CmdResult_FALSE = 0,

            OutputResponse_PayloadSize = 1
        }
        #endregion

        #region Class Name
        private const string m_myClassName = "AnyLoggedInCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public AnyLoggedInCommand() { }
        #endregion

        /// <summary>
        /// No handle from Programmer.GetLoginHandle is sent. Exceptions from ProcessResponse reach
        /// the caller without the EXIT log line being written.
        /// </summary>
        public bool AnyLoggedIn(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "AnyLoggedIn", "ENTER");
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID);
            Logger.Instance.Log(ClassName, "AnyLoggedIn", "Performed a any logged in command");
            bool ReturnResult = ProcessResponse(response);
            Logger.Instance.Log(ClassName, "AnyLoggedIn", "EXIT");
            return ReturnResult;
        }

        private bool ProcessResponse(StarcomCommandResponseInfo response)
        {
            bool ResponseResult = false;
            // The payload must be exactly one byte. A size of 0 or 2 throws here, before the
            // payload is indexed.
            if (response.PayloadSize == (byte)Constants.OutputResponse_PayloadSize)
            {
                if (response.Payload[(int)Constants.CmdResult_StartIndex] == (int)Constants.CmdResult_TRUE)
                {
                    ResponseResult = true;
                    Logger.Instance.Log(ClassName, "ProcessResponse", "Someone is currently logged in");
                }
                else if (response.Payload[(int)Constants.CmdResult_StartIndex] == (int)Constants.CmdResult_FALSE)
                {
                    ResponseResult = false;
                    Logger.Instance.Log(ClassName, "ProcessResponse", "No one is currently logged in");
                }
                else
                {
                    // Any result byte other than 0 or 1, for example 2, is treated as corrupt data
                    // rather than read as false.
                    ResponseResult = false;
                    Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response -> " + response.Payload[0].ToString(CultureInfo.InvariantCulture));
                    throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response -> " + response.Payload[0].ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return ResponseResult;
        }
    }
}
