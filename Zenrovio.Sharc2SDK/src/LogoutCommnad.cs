/*
 * Ends the programmer session. Logout sends command 0x0201 with the current login handle and no
 * payload, and ignores the reply, so any failure shows only as an exception from PerformCommand.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class LogoutCommnad
    {
        private const String m_myClassName = "LogoutCommnad";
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
            CommandID = 0x0201,
        }
        #endregion
        public LogoutCommnad()
        {
        }

        public void Logout(USBProgrammer Programmer)
        {
            Logger.Instance.Log(LogoutCommnad.ClassName, "Logout", Logger.SF.Enter);
 
            // The handle is read from Programmer at call time. This code does not clear the handle
            // afterwards.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(LogoutCommnad.ClassName, "Logout", "Performed a logout command");

            Logger.Instance.Log(LogoutCommnad.ClassName, "Logout", Logger.SF.Exit);
        }
    }  // <<== end class LogoutCommnad
}
