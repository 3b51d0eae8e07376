/*
 * Opens a session with the programmer and yields its login handle. Both Login overloads build a
 * one-byte override flag and send it under command 0x0200 without a login handle, since none
 * exists yet. Each then calls ProcessResponse, which stores the handle in the LoginHandle field,
 * and returns that field. The reply must be exactly four bytes, and any other size is raised as
 * InvalidDataException.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class LoginCommand
    {
        /// <summary>
        /// Holds the last handle received by this instance. It starts at 0 and is overwritten only
        /// by a successful ProcessResponse.
        /// </summary>
        private uint LoginHandle; 
        private const String m_myClassName = "LoginCommand";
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
            CommandID = 0x0200,

            AllowOverride_StartIndex = 0,
            AllowOverride_Size = 1,

            InputRequest_PayloadSize = 1,

            LoginHandle_StartIndex = 0,
            LoginHandle_Size = 4,

            OutputResponse_PayloadSize = 4,
        }
        #endregion
        public LoginCommand()
        {
            LoginHandle = 0;
        }

        /// <summary>
        /// Login command with a fixed override flag
        /// </summary>
        public UInt32 Login(USBProgrammer Programmer)
        {
            byte[] InputData = new byte[(int)Constants.InputRequest_PayloadSize];

            Logger.Instance.Log(LoginCommand.ClassName, "Login", Logger.SF.Enter);

	        // The fixed-flag overload always sends override value 1.
	        InputData[(Int32)Constants.AllowOverride_StartIndex] = 1;

            // This PerformCommand overload takes no login handle, unlike the session commands that
            // follow a login.
            StarcomCommandResponseInfo StarcomResponse = 
                    StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID, (UInt16)Constants.InputRequest_PayloadSize, InputData);
            
            Logger.Instance.Log(LoginCommand.ClassName, "Login", "Performed a login command");

            ProcessResponse(StarcomResponse);

            Logger.Instance.Log(LoginCommand.ClassName, "Login", Logger.SF.Exit);
            return LoginHandle;
        }

        /// <summary>
        /// Basis login command
        /// </summary>
        /// <param name="OverrideFlag"> - Whether override is on or off for the login command </param>
        public UInt32 Login(USBProgrammer Programmer, LOGIN_OVERRIDE OverrideFlag)
        {
            byte[] InputData = new byte[(int)Constants.InputRequest_PayloadSize];

            Logger.Instance.Log(LoginCommand.ClassName, "Login", Logger.SF.Enter);

	        // The caller's LOGIN_OVERRIDE value is narrowed to a byte and sent as the single
	        // payload byte.
	        InputData[(Int32)Constants.AllowOverride_StartIndex] = (byte)OverrideFlag;

            StarcomCommandResponseInfo StarcomResponse =
                    StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID, (UInt16)Constants.InputRequest_PayloadSize, InputData);

            Logger.Instance.Log(LoginCommand.ClassName, "Login", "Performed a login command");

            ProcessResponse(StarcomResponse);

            Logger.Instance.Log(LoginCommand.ClassName, "Login", Logger.SF.Exit);
            return LoginHandle;
        }

        private void ProcessResponse(StarcomCommandResponseInfo response)
        {
            // The handle is decoded from bytes 0 to 3 only when the reply is exactly 4 bytes long.
            // If it throws, LoginHandle keeps its previous value, but Login does not return it.
            if (response.PayloadSize == (Int32)Constants.OutputResponse_PayloadSize)
            {
                LoginHandle = HelperMethods.GetUInt32FromByteBuffer(response.Payload, (Int32)Constants.LoginHandle_StartIndex);
                Logger.Instance.Log(LoginCommand.ClassName, "Login", "Login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Logger.Instance.Log(LoginCommand.ClassName, "Login", "Invalid response data (payload size)-> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
        }
    }  // <<== end class LoginCommand
}
